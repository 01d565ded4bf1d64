/*
 * Copies the target's world position onto this object each physics step, leaving rotation
 * untouched.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class ObjectFollower : MonoBehaviour {

		public Transform target = null;

		public ObjectFollower() {

		}

		void FixedUpdate () {
			if (target) {
				transform.position = target.position;
			}
		}
	}
}
