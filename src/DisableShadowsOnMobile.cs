/*
 * On awake, sets this object's light to cast no shadows; objects without a light are skipped.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class DisableShadowsOnMobile : MonoBehaviour {

		public DisableShadowsOnMobile() {
		}

		// Use this for initialization
		void Awake () {
			if (gameObject.GetComponent<Light>()) {
				gameObject.GetComponent<Light> ().shadows = LightShadows.None;
			}
		}
	}
}
