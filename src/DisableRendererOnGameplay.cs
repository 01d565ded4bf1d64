/*
 * On awake, turns off this object's renderer if it has one, leaving the object itself active.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class DisableRendererOnGameplay : MonoBehaviour {

		public DisableRendererOnGameplay() {
		}

		// Use this for initialization
		void Awake () {
			if (GetComponent<Renderer>()) {
				GetComponent<Renderer> ().enabled = false;
			}
		}
	}
}
