/*
 * At awake, activates every object in the list in order, logging a warning with the index for each
 * empty slot.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem {
	public class EnableOnGameplay : MonoBehaviour {

		public List<GameObject>toBeEnabledList = new List<GameObject>();

		public EnableOnGameplay() {
		}

		// Use this for initialization
		void Awake () {
			for (int n = 0; n < toBeEnabledList.Count; n++) {
				if (toBeEnabledList [n]) {
					toBeEnabledList [n].SetActive (true);
				} else {
					Debug.Log ("WARNING: Null gameobject to be enabled on index " + n);
				}
			}
		}
	}
}
