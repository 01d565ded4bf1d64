/*
 * Bobs the object up from its start world position by up to 0.1 units and back, one full cycle
 * every 2 seconds of game time.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class WaterOscilationSimulator : MonoBehaviour {

		Vector3 originalPosition = Vector3.zero;

		public WaterOscilationSimulator() {
		}

		// Use this for initialization
		void Start () {
			originalPosition = transform.position;
		}

		// Update is called once per frame
		void Update () {
			transform.position = originalPosition + 0.1f * Mathf.PingPong (Time.time, 1) * Vector3.up;
		}
	}
}
