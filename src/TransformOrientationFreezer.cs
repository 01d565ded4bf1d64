/*
 * Records the world rotation at start and writes it back every frame, so parent rotation does not
 * show after each Update.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class TransformOrientationFreezer : MonoBehaviour {

		Quaternion baseRotation = new Quaternion();

		public TransformOrientationFreezer() {
		}

		// Use this for initialization
		void Start () {
			baseRotation = transform.rotation;
		}
	
		// Update is called once per frame
		void Update () {
			transform.rotation = baseRotation;
		}
	}
}
