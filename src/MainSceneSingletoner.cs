/*
 * Keeps one instance in the static Singleton: the first to awake claims it, and any later one
 * destroys its whole game object at once.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class MainSceneSingletoner : MonoBehaviour {

		public MainSceneSingletoner() {
		}

		public static MainSceneSingletoner Singleton = null;

		void Awake () {
			if (Singleton) {
				Debug.Log ("WARNING: There is already an MainSceneSingletoner, deleting...");
				DestroyImmediate (this.gameObject);
			} else {
				Singleton = this;
			}
		}
	}
}
