/*
 * Passes this transform once, at awake, to SystemFunctions.DisableCastShadowsForAllInside.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class DisableCastShadowsForAllInside : MonoBehaviour {

		public DisableCastShadowsForAllInside() {
		}
	
		void Awake () {
			SystemFunctions.DisableCastShadowsForAllInside (transform);
		}
	}
}
