/*
 * GoToURL only raises a flag; the next Update clears it and opens the address fixed at Start, so
 * several presses in one frame open it once.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class URLButton : MonoBehaviour {

		public string url = string.Empty;
		private string finalurl = string.Empty;
		public bool isToRateUs = false;
		public bool showAdsOnPressing = false;
		private bool weHaveToOpenTheUrl = false;

		public URLButton() {
		}

		// Use this for initialization
		void Start () {
			finalurl = url;

			// With isToRateUs set, the inspector url is replaced by a store page address ending in
			// ReleaseConfig.GetFinalBundle().
			if (isToRateUs) {
				finalurl = "https://play.google.com/store/apps/details?id=" + ReleaseConfig.GetFinalBundle ();
			}
		}

		public void GoToURL () {
			weHaveToOpenTheUrl = true;
		}

		public void Update() {
			if (weHaveToOpenTheUrl) {
				weHaveToOpenTheUrl = false;
				Application.OpenURL (finalurl);
			}
		}

	}
}
