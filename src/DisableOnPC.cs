/*
 * Carries an empty awake handler, so adding it changes nothing at run time.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class DisableOnPC : MonoBehaviour {

		public DisableOnPC() {
		}

		void Awake () {
		}
	}
}
