/*
 * Runs a single stalker pawn created from slenderPrefab and hidden at start. The pawn appears at
 * scene points named SlenderPoint_1, SlenderPoint_2, ... whose renderers are turned off. While
 * hidden, a timer drawn from timeRange counts down; once it passes zero, the pawn is restored on
 * the NavMesh near the point closest to the main actor. While shown, it plays random clips and
 * hides again after more than 2 seconds spent beyond distanceToDisableSlender, which restarts the
 * timer. The component disables itself when it has no prefab or no points.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
	public class SlenderHandler : MonoBehaviour {

		public static SlenderHandler Singleton = null;

		public GameObject slenderPrefab;
		List<Transform> slenderPoints = new List<Transform>();
		AudioSource actualAudioSource = null;
		HumanType slender;

		float counterBetweenSlenderShowing = 4;
		float counterToDisableSlender = 0;

		public float distanceToEnableSlender = 13;
		public float distanceToDisableSlender = 13;
		public Vector2 timeRange = new Vector2 (2,4); //the time that we are without seeing the slender
		public List<AudioClip> soundList = new List<AudioClip>();

		void Awake() {
			Singleton = this;
			counterBetweenSlenderShowing = Random.Range (timeRange.x, timeRange.y);
		}

		void Start() {
			FindSlenderPoints ();
			actualAudioSource = GetComponent<AudioSource> ();

			for (int i = 0; i < slenderPoints.Count; i++) {
				slenderPoints [i].GetComponent<Renderer> ().enabled = false;
			}

			//We create the slender pawn
			if (slenderPrefab) {
				slender = GameObject.Instantiate (slenderPrefab).GetComponent<HumanType> ();
				slender.gameObject.SetActive (false);
				slender.gameObject.name = slenderPrefab.name;
			} else {
				Debug.Log ("Warning: There is no slender prefab defined");
				gameObject.SetActive (false);
			}
		}

		void FindSlenderPoints() {
			bool next = true;
			while (next) {
				// Searching stops at the first missing number, so points 1, 2 and 4 give only two
				// points.
				string finder = "SlenderPoint_" + (slenderPoints.Count + 1);
				GameObject obj = GameObject.Find (finder);
				if (obj) {
					slenderPoints.Add (obj.transform);
				} else {
					next = false;
				}
			}
			if (slenderPoints.Count <= 0) {
				Debug.Log ("Warning: There is no slender points defined");
				gameObject.SetActive (false);
			}
		}

		void PutSlenderInTheNearPoint() {

			if (slender.gameObject.activeSelf) {
				Vector3 pos = slender.transform.position;
				float dis = Vector3.Distance (TotalHandler.Singleton.MainActor.transform.position, pos);
				if (dis > distanceToDisableSlender) {
					// This time adds up across frames while far away and is not reset when the
					// player comes back near.
					counterToDisableSlender += Time.deltaTime;
					if (counterToDisableSlender > 2) {
						counterToDisableSlender = 0;
						counterBetweenSlenderShowing = Random.Range (timeRange.x, timeRange.y);
						slender.gameObject.SetActive (false);
					}
				}

				// A new clip starts only once the previous one has finished.
				if (!actualAudioSource.isPlaying && soundList.Count > 0) {
					int r = Random.Range (0, soundList.Count);
					actualAudioSource.PlayOneShot (soundList[r]);
				}
			} else {
				// If sampling fails, the attempt repeats every frame, since the counter stays at
				// or below zero.
				if (counterBetweenSlenderShowing <= 0) {
					Vector3 nearestPoint = slenderPoints [0].position;
					foreach (Transform point in slenderPoints) {
						if (Vector3.Distance (TotalHandler.Singleton.MainActor.transform.position, point.position) < Vector3.Distance (TotalHandler.Singleton.MainActor.transform.position, nearestPoint))
							nearestPoint = point.position;
					}
					NavMeshHit hit;

					// Searches within distanceToEnableSlender of the point; the area mask -1
					// covers all NavMesh areas.
					if (NavMesh.SamplePosition(nearestPoint, out hit, distanceToEnableSlender, -1)) {
						slender.Restore (hit.position);
						slender.gameObject.SetActive (true);
					}
				}
			}

			// The timer also runs down while the pawn is visible, but hiding the pawn sets it
			// again.
			counterBetweenSlenderShowing -= Time.deltaTime;
			slender.SetSlenderBehaviour ();
		}

		// Update is called once per frame
		void Update () {
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
				PutSlenderInTheNearPoint ();
		}
	}
}
