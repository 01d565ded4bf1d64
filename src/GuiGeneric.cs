/*
 * Base for fading interface elements: keeps a fade value clamped between minFading and maxFading,
 * and forwards Start and Update to virtual hooks that subclasses override to apply that value.
 * ManualEnabledUpdate gives a timed show: while the counter set through ManualEnabledCounter stays
 * positive, the fade rises by the given step, and afterwards it falls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVex.VRSystem {
	public class GuiGeneric : MonoBehaviour {

		private float fading = 1.0f;
		public float minFading = 0.0f;
		public float maxFading = 1.0f;
		public bool debug = false;
		private float manualEnabledCounter = 0.0f;

		public GuiGeneric() {
		}
	
		void Start () {
			StartExtended ();
		}

		protected virtual void StartExtended () {
		}

		public float Fading {
			get {
				return fading;
			}
			set {
				fading = value;
				if (fading >= maxFading) {
					fading = maxFading;
				}
				if (fading <= minFading) {
					fading = minFading;
				}

				if (debug) {
					Debug.Log ("fading: " + fading);
				}
			}
		}

		public void IncreaseFading(float f) {
			Fading = Fading + f;
		}
		public void DecreaseFading(float f) {
			Fading = Fading - f;
		}

		protected virtual void UpdateExtended () {
		}

		public float ManualEnabledCounter {
			get {
				return manualEnabledCounter;
			}
			set {
				manualEnabledCounter = value;
			}
		}

		public void ManualEnabledUpdate (float speed) {
			if (manualEnabledCounter > 0) {
				IncreaseFading (speed);
			} else {
				DecreaseFading (speed);
			}

			// Once the fade reaches zero the object is deactivated, which also halts its own
			// Update.
			gameObject.SetActive (fading > 0.0f);
			manualEnabledCounter -= Time.deltaTime;
		}

		void Update () {
			UpdateExtended ();
		}
	}
}
