/*
 * With VR on, the first instance to awake copies its object under the same parent. The static flag
 * keeps the copy from cloning again until an instance is destroyed.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class VRGUICloner : MonoBehaviour {

		GameObject clone = null;
		static bool CREATE_CLONE = true;

		public VRGUICloner() {
		}

		void OnDestroy () {
			CREATE_CLONE = true;
		}

		// Use this for initialization
		void Awake () {
			if (GeneralConfig.VR_ENABLED && CREATE_CLONE) {
				CREATE_CLONE = false;
				clone = Instantiate (gameObject);
				clone.transform.parent = transform.parent;
				clone.name = transform.name + "_VR_Rigth";
			}
		}
	}
}
