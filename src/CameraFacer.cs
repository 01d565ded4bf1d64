/*
 * Each frame, points this object's forward axis at the main camera, if one exists.
 */
using UnityEngine;
using UnityEngine.UI;


namespace MelsaVex.VRSystem {
	public class CameraFacer : MonoBehaviour {

		public CameraFacer() {
		}

		// In update puts rotation of camera
		void Update() {
			if (Camera.main) {
				transform.LookAt (Camera.main.transform);
			}
		}
	}
}
