/*
 * Makes sure one copy of the MainScene prefab exists, unless MainSceneSingletoner already reports
 * one, and keeps the first MainSceneHandler alive across scene loads as the static Singleton.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
	public class MainSceneHandler : MonoBehaviour {

		public static MainSceneHandler Singleton = null;
		public GameObject MainScene;

		void Awake() {

			if (MainSceneSingletoner.Singleton) {
				Debug.Log ("WARNING: There is already an MainScene loaded");
			} else {
				GameObject.Instantiate (MainScene);
			}

			if (Singleton) {
				Debug.LogError ("WARNING: There is already an MainSceneHandler");
				// A later instance only logs; it neither registers itself nor calls
				// DontDestroyOnLoad.
				return;
			}

			DontDestroyOnLoad (this.gameObject);
			Singleton = this;
		}
	}
}
