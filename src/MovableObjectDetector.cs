/*
 * Freezes any MovableObject whose collider stays inside this trigger, renewing a two-second freeze
 * on every physics step while they overlap.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class MovableObjectDetector : MonoBehaviour
    {

        // Use this for initialization
        void Start() { }

        public void OnTriggerStay(Collider col)
        {
            MovableObject movableObjectOfCollidedObject = SystemFunctions.GetParentMovableObject(col.transform);

            if (movableObjectOfCollidedObject)
            {
                movableObjectOfCollidedObject.Freeze(2);
            }
        }

        // Update is called once per frame
        void Update() { }
    }
}
