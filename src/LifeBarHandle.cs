/*
 * Scales a "LifeBarFull" child horizontally by the player's health share each frame. The child's
 * local position and scale are captured in Start as the full-health baseline, e.g. half of
 * MAX_HEALTH halves the baseline x scale. SetOriginalParameters replaces that baseline; if it is
 * called before Start runs, Start overwrites it.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
	public class LifeBarHandle : MonoBehaviour {

		Transform LifeBarFull;

		Vector3 LifeBarFullOriginalPosition = Vector3.one;
		Vector3 LifeBarFullOriginalScale = Vector3.one;

		// Use this for initialization
		void Start () {
			LifeBarFull = SystemFunctions.GetTransformInChildsByName (transform, "LifeBarFull");
			LifeBarFullOriginalPosition = LifeBarFull.transform.localPosition;
			LifeBarFullOriginalScale = LifeBarFull.transform.localScale;
		}

		public void SetOriginalParameters(Vector3 pos, Vector3 sca) {
			LifeBarFullOriginalPosition = pos;
			LifeBarFullOriginalScale = sca;
		}

		// Update is called once per frame
		void Update () {
			if (HumanType.Singleton) {
				float percen = HumanType.Singleton.Health / MainDefines.MAX_HEALTH;
				Vector3 newScale = LifeBarFullOriginalScale;
				newScale.x *= percen;

				// The position is reset to the baseline every frame, so any other movement of the
				// bar is undone.
				LifeBarFull.transform.localPosition = LifeBarFullOriginalPosition;
				LifeBarFull.transform.localScale = newScale;
			}
		}
	}
}
