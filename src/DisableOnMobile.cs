/*
 * Deactivates its own game object as soon as it awakes.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class DisableOnMobile : MonoBehaviour {

		public DisableOnMobile() {
		}

		// Use this for initialization
		void Awake () {
			this.gameObject.SetActive (false);
		}
	}
}
