/*
 * Obstacle that slides along its parent's local -z at a random speed picked in ResetMovable, and
 * stays still while it is frozen, while its lane is frozen in InfiniteSceneHandler, or once it has
 * become a physics body. A vehicle touching it knocks it into the air and strikes the human with
 * damage; the human touching it freezes its whole lane for a second and strikes the human for a
 * fixed 10.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class MovableObject : MonoBehaviour
    {
        public Vector2 speedRange = Vector2.zero;
        public Vector3 fixedRotation = Vector3.zero;

        private float speed = 0;
        private float freezeCounter = 0;

        public float damage = 20;

        /// <summary>
        /// Stays -1 until LaneIndexForMovableObject is set; InfiniteSceneHandler answers false for
        /// -1, so such an object never moves.
        /// </summary>
        int laneIndex = -1;

        private Quaternion baseLocalRotation = Quaternion.identity;
        /// <summary>
        /// Accumulated slide from the local origin; ResetMovable sets it back to zero.
        /// </summary>
        private Vector3 offsetPosition = Vector3.zero;

        // Use this for initialization
        void Start()
        {
            ResetMovable();
        }

        public int LaneIndexForMovableObject
        {
            set
            {
                laneIndex = value;
            }
        }

        /// <summary>
        /// Puts the object back in its scripted state: a new speed from the float range
        /// speedRange.x to speedRange.y, a kinematic trigger with no leftover motion, no freeze,
        /// and back at its local origin.
        /// </summary>
        public void ResetMovable()
        {
            speed = UnityEngine.Random.Range(speedRange.x, speedRange.y);

            GetComponent<Collider>().isTrigger = true;
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            GetComponent<Rigidbody>().velocity = Vector3.zero;

            offsetPosition = Vector3.zero;
            freezeCounter = 0;

            this.transform.localPosition = offsetPosition;
        }

        public void Freeze(float f)
        {
            freezeCounter = f;
        }

        public void OnTriggerEnter(Collider col)
        {
            if (InfiniteSceneHandler.Singleton)
            {
                DrivableType DrivableTypeHandler = SystemFunctions.GetParentDrivableType(col.transform);
                if (DrivableTypeHandler)
                {
                    GetComponent<Collider>().isTrigger = false;
                    GetComponent<Rigidbody>().isKinematic = false;
                    // Int Range gives 10 to 19 upwards and 10 to 39 forwards along world z.
                    GetComponent<Rigidbody>().velocity = UnityEngine.Random.Range(10, 20) * Vector3.up + new Vector3(0, 0, UnityEngine.Random.Range(10, 40));

                    if (HumanType.Singleton)
                    {
                        HumanType.Singleton.Strike(transform.position, 25, damage, false, false, false, true, false, true, true, "MovableObject -> OnTriggerStay");
                    }
                }
                else
                {
                    HumanType HumanControlHandler = SystemFunctions.GetParentHumanType(col.transform);
                    if (HumanControlHandler)
                    {
                        // laneIndex must be a valid lane here, since FreezeObstaclesByALane
                        // indexes the lane list directly.
                        InfiniteSceneHandler.Singleton.FreezeObstaclesByALane(laneIndex, 1);

                        GetComponent<Collider>().isTrigger = false;
                        GetComponent<Rigidbody>().isKinematic = false;

                        if (HumanType.Singleton)
                        {
                            HumanType.Singleton.Strike(transform.position, 20, 10, false, false, true, true, false, true, true, "MovableObject -> OnTriggerStay");
                        }
                    }
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Moves only while kinematic, so once a hit turns it into a physics body it stays
            // under physics until ResetMovable.
            if (InfiniteSceneHandler.Singleton && TotalHandler.Singleton && TotalHandler.Singleton.MainActor && InfiniteSceneHandler.Singleton.ObstaclesCanBeMovedByLane(laneIndex, "MovableObject -> Update") && freezeCounter <= 0 && GetComponent<Rigidbody>().isKinematic)
            {
                float myDistanceFromPlayer = Vector3.Distance(transform.position, TotalHandler.Singleton.MainActor.transform.position);

                // Obstacles more than 400 units from the runner are left where they are.
                if (myDistanceFromPlayer < 400)
                {
                    int forwardIndex = 1;

                    // With a speed of 6 and a frame of 1/60 second, the offset z falls by 0.1.
                    offsetPosition.z -= forwardIndex * speed * Time.deltaTime;

                    this.transform.localPosition = offsetPosition;
                    // World rotation is reset to fixedRotation on every moving frame, which undoes
                    // any tilt.
                    this.transform.rotation = Quaternion.identity;
                    this.transform.Rotate(fixedRotation);
                }
            }

            // The freeze runs down every frame, even when movement is blocked for other reasons.
            freezeCounter -= Time.deltaTime;
        }
    }
}
