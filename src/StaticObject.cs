/*
 * Stationary obstacle that hurts the human on trigger contact: a vehicle touching it strikes for
 * damage, and the human touching it strikes for a fixed 10. In both cases its collider stops being
 * a trigger, so later contacts with it are solid.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class StaticObject : MonoBehaviour
    {

        public float damage = 20;
        public Vector3 fixedRotation = Vector3.zero;

        private Quaternion baseLocalRotation = Quaternion.identity;

        // Use this for initialization
        void Start()
        {
            ResetMovable();
        }

        public void ResetMovable()
        {
        }

        public void OnTriggerEnter(Collider col)
        {
            if (InfiniteSceneHandler.Singleton)
            {
                DrivableType DrivableTypeHandler = SystemFunctions.GetParentDrivableType(col.transform);
                // Vehicle contact is checked first, so a collider under both a DrivableType and a
                // HumanType counts as the vehicle.
                if (DrivableTypeHandler)
                {
                    GetComponent<Collider>().isTrigger = false;

                    if (HumanType.Singleton)
                    {
                        HumanType.Singleton.Strike(transform.position, 20, damage, false, false, false, false, false, true, true, "MovableObject -> OnTriggerStay");
                    }
                }
                else
                {
                    HumanType HumanControlHandler = SystemFunctions.GetParentHumanType(col.transform);
                    if (HumanControlHandler)
                    {
                        GetComponent<Collider>().isTrigger = false;

                        if (HumanType.Singleton)
                        {
                            HumanType.Singleton.Strike(transform.position, 20, 10, false, false, false, false, false, true, true, "MovableObject -> OnTriggerStay");
                        }
                    }
                }
            }
        }
    }
}
