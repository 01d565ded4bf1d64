/*
 * Calls DontDestroyOnLoad on its game object at awake, so it survives later scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem {
	public class DontDestroyOnGameplay : MonoBehaviour {

		public List<GameObject>toBeEnabledList = new List<GameObject>();

		public DontDestroyOnGameplay() {
		}

		// Use this for initialization
		void Awake () {
			DontDestroyOnLoad (gameObject);
		}
	}
}
