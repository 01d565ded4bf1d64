/*
 * Hold-to-press button: when VR is on, it registers its RectTransform with VRInputHandler. While
 * Pressing is true the counter grows each frame, and Pressed reports true once the counter reaches
 * GeneralConfig.TIME_FOR_VR_ACTIONS.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class VRButton : MonoBehaviour {

		private bool pressing = false;
		private float pressingCounter = 0.0f;

		public VRButton() {
		}

		void Awake() {
			if (GeneralConfig.VR_ENABLED) {
				VRInputHandler.AddNewButton (gameObject.GetComponent<RectTransform> ());
			}
		}

		public bool Pressed {
			get {
				return pressingCounter >= GeneralConfig.TIME_FOR_VR_ACTIONS;
			}
		}

		public float PressingCounter {
			get {
				return pressingCounter;
			}
		}

		public bool Pressing {
			set {
				pressing = value;
			}
		}

		void OnEnable () {
			pressingCounter = 0.0f;
		}

		// Update is called once per frame
		void Update () {
			if (pressing) {
				pressingCounter += Time.unscaledDeltaTime;
			} else {
				// Releasing resets the count, and so does re-enabling, so a press must be one
				// unbroken hold.
				pressingCounter = 0.0f;
			}
		}
	}
}
