/*
 * Chooses which GenericMission objects in the scene are enabled. Start loads both save handlers
 * and collects all missions sorted by their index. Each frame Update mirrors map visibility onto
 * every MapMarker and enables at most maxMissionsAtTheSameTime missions, and only while no mission
 * is currently working. All other missions are disabled and deactivated, except the one registered
 * through SetActualEnabledMission.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace MelsaVex.VRSystem
{
	public class MissionHandler : MonoBehaviour {

		public static MissionHandler Singleton = null;

		GenericMission actualEnabledMission;
		List<GenericMission> missionList = new List<GenericMission>();

		int maxMissionsAtTheSameTime = 1;

		void Start () {

			Singleton = this; //this is used by the missions
			// Both loads come before mission lookup, and Update does nothing until
			// MissionDiskSaver.Singleton exists.
			SavegamesHandler.LoadIfNotExists ();
			MissionDiskSaver.LoadIfNotExists ();
			missionList = ((GenericMission[])FindObjectsOfType (typeof(GenericMission))).ToList ().OrderBy (x => x.index).ToList ();
		}



		public void PlayMissionStartedSound() {

		}

		public void PlayMissionCompletedSound() {

		}

		public void PlayGetMoneySoundSound() {
			SoundHandler.Singleton.NewMoneyIncrease ();
		}

		/// <summary>
		/// Lets the current mission reset itself, then forgets it, so GetActualMissionWorking
		/// returns false until another is set.
		/// </summary>
		public void Reset() {
			if (actualEnabledMission)
				actualEnabledMission.Reset ();
			
			actualEnabledMission = null;
		}

		public void SetActualEnabledMission(GenericMission m) {
			actualEnabledMission = m;
		}

		public bool GetActualMissionWorking() {
			if (actualEnabledMission) {
				return actualEnabledMission.GetActualMissionWorking ();
			}
			return false;
		}

		void Update () {
			if (MissionDiskSaver.Singleton != null) {
				int enabledMissionCounter = 0;

				bool actualMissionIsWorking = GetActualMissionWorking ();

				for (int i = 0; i < missionList.Count; i++) {
					missionList [i].GetComponent<MapMarker> ().isActive = missionList [i].VisibleInMap;
				}

				bool debugEnabled = false;

				for (int i = 0; i < missionList.Count; i++) {
					GenericMission actualMission = missionList [i];

					if (debugEnabled) {
						Debug.Log ("------------------------------------------------------------------");
						Debug.Log ("actualMission: " + actualMission.index);
						Debug.Log ("actualMissionIsWorking: " + actualMissionIsWorking);
						Debug.Log ("GetToDoMission: " + actualMission.GetToDoMission());
						Debug.Log ("enabledMissionCounter: " + maxMissionsAtTheSameTime);
						Debug.Log ("saveState: " + MissionDiskSaver.Singleton.listOfMissionsToBeDone [actualMission.index]);
					}
					// A mission is enabled only if none is working, it reports something to do,
					// the cap is not reached and its saved state is 1; with the cap of 1 and
					// missions 2 and 5 both eligible, only 2 is enabled because the list is sorted
					// by index.
					if (actualMissionIsWorking == false && missionList [i].GetToDoMission () && enabledMissionCounter < maxMissionsAtTheSameTime 
						&& MissionDiskSaver.Singleton.listOfMissionsToBeDone [actualMission.index] == 1) {
						missionList [i].missionEnabled = true;
						missionList [i].gameObject.SetActive (true);
						enabledMissionCounter++;
					} else {
						missionList [i].missionEnabled = false;
						// The registered mission keeps its object active even while missionEnabled
						// is false.
						if ((actualEnabledMission != null && missionList [i].index == actualEnabledMission.index)) {
							missionList [i].gameObject.SetActive (true);
						} else {
							missionList [i].gameObject.SetActive (false);
						}
					}
				}
			}
		}

	}
}
