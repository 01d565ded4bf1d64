/*
 * Turns player input into VehicleParent controls on every physics step. Each FixedUpdate zeroes
 * accelerate, brake and steering. It then fills them from phone tilt and rotation rate when VR is
 * enabled, or from cross-platform buttons, the horizontal axis and the on-screen joystick
 * otherwise. A dead player human forces full brake, and ebrake and boost are always sent as off.
 * Start must have fetched the VehicleParent first, and no input is read until
 * SystemLoader.SCENE_LOADED, so the car gets zeros before that.
 */
using UnityEngine;
using MelsaVex.VRSystem;

namespace MelsaVex.VRSystem
{
    public class VehicleInputCatcher : MonoBehaviour
    {
        /// <summary>
        /// In VR, drives at VR_MAX_CAR_SPEED without tilting, while gyro steering still applies.
        /// </summary>
        public bool automaticAcceleration = false;
        
        float accelerate = 0;
        float brake = 0;
        /// <summary>
        /// Steering reads toLeft first when it is negative, otherwise toRight when it is positive.
        /// </summary>
        float toLeft = 0;
        float toRight = 0;
        VehicleParent vp;
        CarType carType;
        
        void Start()
        {
            vp = this.GetComponent<VehicleParent>();
            carType = this.GetComponent<CarType>();
        }
        
        /// <summary>
        /// Only the sign of the joystick's x is used, giving full lock either way.
        /// </summary>
        void CatchNewJoystickActions()
        {
            if (NewJoystick.Singleton)
            {
                if (NewJoystick.Singleton.JoystickInput.x < 0) { toLeft = -1; }
                if (NewJoystick.Singleton.JoystickInput.x > 0) { toRight = 1; }
            }
        }
        
        void FixedUpdate()
        {
            accelerate = 0;
            brake = 0;
            toLeft = 0;
            toRight = 0;
            
            if (SystemLoader.SCENE_LOADED)
            {
                if (GeneralConfig.VR_ENABLED)
                {
                    if (automaticAcceleration)
                    {
                        accelerate = MainDefines.VR_MAX_CAR_SPEED;
                    }
                    else
                    {
                        // Gravity z has a ±0.25 dead zone, and tilting one way accelerates while
                        // the other brakes. Example: z = -0.6 gives accelerate 0.6, capped at
                        // VR_MAX_CAR_SPEED.
                        if (Input.gyro.gravity.z < -0.25f)
                        {
                            accelerate = -Input.gyro.gravity.z;
                        }

                        if (accelerate > MainDefines.VR_MAX_CAR_SPEED) { accelerate = MainDefines.VR_MAX_CAR_SPEED; }
                        if (accelerate <= 0) { accelerate = 0; }

                        if (Input.gyro.gravity.z > 0.25f)
                        {
                            brake = Input.gyro.gravity.z;
                        }

                        if (brake > MainDefines.VR_MAX_CAR_SPEED) { brake = MainDefines.VR_MAX_CAR_SPEED; }
                        if (brake <= 0) { brake = 0; }
                    }
                    
                    // While braking, the sign of the rotation-rate steering flips. Both fields get
                    // the same value, and the selection at the end picks whichever side its sign
                    // matches.
                    int direction = -1;
                    if (brake > 0) { direction = 1; }
                    toLeft = toLeft + (direction * 4 * MainDefines.MOUSE_LOOK_SPEED * Input.gyro.rotationRateUnbiased.y);
                    toRight = toRight + (direction * 4 * MainDefines.MOUSE_LOOK_SPEED * Input.gyro.rotationRateUnbiased.y);
                    
                    if (toLeft <= -1) { toLeft = -1; }
                    if (toRight >= 1) { toRight = 1; }
                }
                else
                {
                    if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("AccelerationButton"))
                    { accelerate = 1; }
                    if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("BrakeButton"))
                    { brake = 1; }

                    // Any listed source gives full left lock. The else-if chain only avoids
                    // rechecking once one source matches.
                    if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Joystick_Horizontal") < -0.01f)
                    { toLeft = -1; }
                    else if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("LeftButton"))
                    { toLeft = -1; }
                    else if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("Actor2DLeftButton"))
                    { toLeft = -1; }
                    else if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("Actor2DLeftRunButton"))
                    { toLeft = -1; }

                    if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Joystick_Horizontal") > 0.01f)
                    { toRight = 1; }
                    else if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("RightButton"))
                    { toRight = 1; }
                    else if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("Actor2DRightButton"))
                    { toRight = 1; }
                    else if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("Actor2DRightRunButton"))
                    { toRight = 1; }
                    
                    // Runs after the buttons and can only set full lock, never clear it.
                    CatchNewJoystickActions();
                }
            }
            
            if (HumanType.Singleton)
            {
                // Applied last, so a dead player overrides every input source.
                if (!HumanType.Singleton.Alive)
                {
                    accelerate = 0;
                    brake = 1;
                    toLeft = 0;
                    toRight = 0;
                }
            }
            
            if (accelerate > 0)
            { vp.SetAccel(accelerate); }
            else
            { vp.SetAccel(0); }

            if (brake > 0)
            { vp.SetBrake(brake); }
            else
            { vp.SetBrake(0); }

            // When both sides are set, left wins.
            if (toLeft < 0)
            { vp.SetSteer(toLeft); }
            else if (toRight > 0)
            { vp.SetSteer(toRight); }
            else
            { vp.SetSteer(0); }

            vp.SetEbrake(0);
            vp.SetBoost(false);
        }
    }
}
