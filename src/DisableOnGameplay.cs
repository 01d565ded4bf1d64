/*
 * Deactivates its own game object the moment it awakes, every time.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class DisableOnGameplay : MonoBehaviour {

		public DisableOnGameplay() {
		}

		// Use this for initialization
		void Awake () {
			this.gameObject.SetActive (false);
		}
	}
}
