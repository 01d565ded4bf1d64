/*
 * Turns this object's yaw smoothly toward a target built from touch drags on the right half of the
 * screen, or from the gyro when VR is enabled. In 2D scenes the yaw follows the main actor's
 * TargetRotation2D instead. Pitch is only clamped here, so input never changes it. Start takes the
 * base yaw from the main camera's world yaw, so Camera.main must exist.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class ViewController : MonoBehaviour
    {
        public float rotationX;
        public float sensitivity = 2f;
        public float minimumX = -360f;
        public float maximumX = 360f;
        public float minimumY = -85f;
        public float maximumY = 85f;
        float sensitivityAmt = 4;
        float rotationY;
        Quaternion originalRotation;
        Transform myTransform;
    
        void Start()
        {
            if (this.GetComponent<Rigidbody>())
            { this.GetComponent<Rigidbody>().freezeRotation = true; }
            myTransform = transform;
            originalRotation = myTransform.localRotation;
            Vector3 newEulerAngles = new Vector3(0, Camera.main.transform.eulerAngles.y, 0);
            // Only the main camera's yaw is kept in the base rotation; its pitch and roll are
            // dropped.
            originalRotation.eulerAngles = newEulerAngles;
        
            // Copied once, so later changes to sensitivity have no effect.
            sensitivityAmt = sensitivity;
        }
    
        void Update()
        {
            if (TotalHandler.Singleton)
            {
                if (TotalHandler.Singleton.MainActor)
                {
                    if (TotalHandler.Singleton.sceneIn2D == true)
                    {
                        // In 2D the rotation is absolute and does not include originalRotation.
                        minimumX = TotalHandler.Singleton.MainActor.TargetRotation2D;
                        maximumX = TotalHandler.Singleton.MainActor.TargetRotation2D;
                        rotationX = TotalHandler.Singleton.MainActor.TargetRotation2D;
                        Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
                        Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, -Vector3.right);
                        // The guard avoids dividing by zero. Dividing by timeScale keeps the
                        // smoothing in real time under slow motion; at 60 fps and timeScale 1 the
                        // factor is about MOUSE_LOOK_SMOOTH_SPEED.
                        if (Time.timeScale > 0)
                            myTransform.rotation = Quaternion.Slerp(myTransform.rotation, xQuaternion * yQuaternion, MainDefines.MOUSE_LOOK_SMOOTH_SPEED * Time.smoothDeltaTime * 60 / Time.timeScale);
                    }
                    else
                    {
                        // Input is ignored during the first second after a level loads and while
                        // the game is paused.
                        if ((Time.timeSinceLevelLoad > 1) && (Time.timeScale > 0))
                        {
                            if (GeneralConfig.VR_ENABLED)
                            {
                                rotationX = rotationX - (4 * MainDefines.MOUSE_LOOK_SPEED * Input.gyro.rotationRateUnbiased.y);
                            }
                            else
                            {
                                for (int i = 0; i < Input.touchCount; ++i)
                                {
                                    if (Input.touchCount > 0)
                                    {
                                        if (Input.GetTouch(i).phase == TouchPhase.Moved)
                                        {
                                            // Screen.width / 2 is integer division, and only
                                            // moving touches on the right half turn the view.
                                            if (Input.GetTouch(i).position.x > (Screen.width / 2))
                                            {
                                                Touch touch = Input.GetTouch(i);
                                                // Scaling by timeScale reduces drag turning in slow
                                                // motion.
                                                rotationX = rotationX + (MainDefines.MOUSE_LOOK_SPEED * (touch.deltaPosition.x * sensitivityAmt * Time.timeScale));
                                            }
                                        }
                                    }
                                }
                            }

                            rotationX = ClampAngle(rotationX, minimumX, maximumX);
                            rotationY = ClampAngle(rotationY, minimumY, maximumY);
                        
                            Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
                            Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, -Vector3.right);
                            myTransform.rotation = Quaternion.Slerp(myTransform.rotation, originalRotation * xQuaternion * yQuaternion, MainDefines.MOUSE_LOOK_SMOOTH_SPEED * Time.smoothDeltaTime * 60 / Time.timeScale);
                        }
                    }
                }
            }
        }
    
        /// <summary>
        /// C#'s % keeps the sign, so the angle lands in (-360, 360) before clamping. Example: -370
        /// becomes -10, and 725 becomes 5.
        /// </summary>
        public static float ClampAngle(float angle, float min, float max)
        {
            angle = angle % 360;
            if ((angle >= -360F) && (angle <= 360F))
            {
                if (angle < -360F) { angle += 360F; }
                if (angle > 360F) { angle -= 360F; }
            }
            
            return Mathf.Clamp(angle, min, max);
        }
    }
}
