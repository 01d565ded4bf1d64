/*
 * With VR off, deactivates its object at awake unless that object carries a CameraHandler.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class VRDisabler : MonoBehaviour {

		public VRDisabler() {
		}

		// Use this for initialization
		void Awake () {
			if (!GeneralConfig.VR_ENABLED && !gameObject.GetComponent<CameraHandler>()) {
				gameObject.SetActive (false);
			}
		}
	}
}
