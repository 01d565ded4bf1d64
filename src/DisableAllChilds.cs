/*
 * Deactivates each direct child when this object awakes; grandchildren are not touched directly.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class DisableAllChilds : MonoBehaviour {

		public DisableAllChilds() {
		}

		void Awake () {
			foreach (Transform child in transform) {
				child.gameObject.SetActive (false);
			}
		}
	}
}
