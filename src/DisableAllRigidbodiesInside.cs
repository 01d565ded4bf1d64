/*
 * Hands this transform to SystemFunctions.DesactivateAllChildsRigidBody once, when the object
 * awakes.
 */
using UnityEngine;


namespace MelsaVex.VRSystem {
	public class DisableAllRigidbodiesInside : MonoBehaviour {

		public DisableAllRigidbodiesInside() {
		}
	
		void Awake () {
			SystemFunctions.DesactivateAllChildsRigidBody (transform);
		}
	}
}
