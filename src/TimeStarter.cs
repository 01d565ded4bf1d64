/*
 * Resets the time scale to normal speed, 1, when it starts.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class TimeStarter : MonoBehaviour {

		public TimeStarter() {
		}

		// Use this for initialization
		void Start () {
			Time.timeScale = 1.0f;
		}
	}
}
