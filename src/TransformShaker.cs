/*
 * Shakes an object around its starting local position. It follows a BasicSpline path through the
 * four corners of a unit square in the x-y plane, which starts and ends at zero, scaled by
 * shakeRange and advanced by shakeSpeed times frame time.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class TransformShaker : MonoBehaviour {

		Vector3 basePosition = new Vector3(); 
		public float shakeSpeed = 400.0f;
		public float shakeRange = 0.1f;
		public bool loop = true;

		BasicSpline shakeSpline = null;

		public TransformShaker() {
		}

		// Use this for initialization
		void Start () {
			basePosition = transform.localPosition;

			shakeSpline = new BasicSpline ();
			shakeSpline.AddPoint (Vector3.zero, false);
			shakeSpline.AddPoint (new Vector3 (1.0f, 1.0f, 0.0f), false);
			shakeSpline.AddPoint (new Vector3 (-1.0f, 1.0f, 0.0f), false);
			shakeSpline.AddPoint (new Vector3 (-1.0f, -1.0f, 0.0f), false);
			shakeSpline.AddPoint (new Vector3 (1.0f, -1.0f, 0.0f), false);
			shakeSpline.AddPoint (Vector3.zero, true);
			// Before the first frame, the spline is advanced by a very large step through
			// UpdateUntilEnd.
			shakeSpline.UpdateUntilEnd (999999.0f);
		}

		public void Restart () {
			shakeSpline.Restart ();
		}

		// Update is called once per frame
		void Update () {
			// With shakeRange 0.1, the corner point (1, 1, 0) puts the object 0.1 right of and 0.1
			// above its start.
			transform.localPosition = basePosition + shakeRange * shakeSpline.GetActualPoint ();

			if (loop) {
				shakeSpline.Update (shakeSpeed * Time.deltaTime);
			} else {
				shakeSpline.UpdateUntilEnd (shakeSpeed * Time.deltaTime);
			}
		}
	}
}
