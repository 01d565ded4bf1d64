/*
 * Adds itself at awake to DistanceDependendentObjectsHandler's static list, carrying an
 * enablingDistance that defaults to 400.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class DistanceDependantObject : MonoBehaviour {
		
		public float enablingDistance = 400.0f;

		public DistanceDependantObject() {
		}

		// Use this for initialization
		void Awake () {
			DistanceDependendentObjectsHandler.distanceDependendentObjectList.Add (this);
		}

		void OnDestroy () {
			DistanceDependendentObjectsHandler.distanceDependendentObjectList.Remove (this);
		}
	}
}
