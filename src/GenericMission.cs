/*
 * Base of every mission: sits on a trigger zone that also carries a MapMarker. While the mission
 * is enabled and the main actor stands in the zone, the start-mission button shows, and pressing
 * it starts the mission; from then on DoWorkingThings runs once a tick until the subclass calls
 * Finish, which pays missionPayment, marks the mission as done on disk and lets MissionHandler
 * reset it, so the next mission to do becomes available.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
	public class GenericMission : MonoBehaviour
	{
		[Header("Order of the mission, and its entry in the missions file (0 to MAX_MISSIONS - 1)")]
		public int index = 0;
		// Set by MissionHandler: the mission is available to be started
		[HideInInspector] public bool missionEnabled = false;

		// Set by each mission in LoadGenericSpecifics
		protected bool startingTextOn = true;
		protected bool startingSoundOn = true;
		protected bool endingTextOn = true;
		protected bool endingSoundOn = true;
		protected int missionPayment = 100;

		private bool missionWorking = false;
		private float weAreInsideTriggerCounter;

		void Awake()
		{
			LoadGenericSpecifics();
			Reset();
		}

		protected virtual void LoadGenericSpecifics()
		{
		}

		protected virtual void DoWorkingThings()
		{
		}

		public virtual void Reset()
		{
		}

		// The marker shows while the mission is available and not yet started
		public bool VisibleInMap
		{
			get { return missionEnabled && !missionWorking; }
		}

		// The mission is still to do in the missions file
		public bool GetToDoMission()
		{
			return MissionDiskSaver.Singleton.listOfMissionsToBeDone[index] == 1;
		}

		public bool GetActualMissionWorking()
		{
			return missionWorking;
		}

		void OnTriggerStay(Collider col)
		{
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
				if(col.gameObject == TotalHandler.Singleton.MainActor.gameObject)
					weAreInsideTriggerCounter = 0.5f;
		}

		void StartMission()
		{
			missionWorking = true;
			MissionHandler.Singleton.SetActualEnabledMission(this);

			if(startingTextOn && NormalInformationHandler.Singleton)
				NormalInformationHandler.Singleton.ShowSpecialInformation("MISSION STARTED", 3.0f);
			if(startingSoundOn)
				MissionHandler.Singleton.PlayMissionStartedSound();
		}

		protected void Finish()
		{
			missionWorking = false;

			if(endingTextOn && NormalInformationHandler.Singleton)
				NormalInformationHandler.Singleton.ShowSpecialInformation("MISSION COMPLETED", 3.0f);
			if(endingSoundOn)
				MissionHandler.Singleton.PlayMissionCompletedSound();

			if(missionPayment > 0)
			{
				TotalHandler.Singleton.IncreasePlayerMoney(missionPayment);
				MissionHandler.Singleton.PlayGetMoneySoundSound();
			}

			MissionDiskSaver.Singleton.listOfMissionsToBeDone[index] = 0;
			MissionDiskSaver.Singleton.SaveConfig();

			MissionHandler.Singleton.Reset();
		}

		void Update()
		{
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
			{
				if(missionWorking)
				{
					DoWorkingThings();
				}
				else if(missionEnabled && weAreInsideTriggerCounter > 0.0f)
				{
					if(NormalInformationHandler.Singleton)
						NormalInformationHandler.Singleton.ShowStartMissionButton(0.25f);

					if(CrossPlatformInputManager.GetButtonDown("StartMissionButton"))
						StartMission();
				}

				weAreInsideTriggerCounter -= Time.deltaTime;
			}
		}
	}
}
