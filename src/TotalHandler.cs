/*
 * Runs the per-frame loop of a scene singleton that tracks which actor the player controls,
 * swapping between the one human and a drivable when the enter/exit input fires or, in VR, after
 * looking up long enough. Each Update runs advertising, actor switching, time scale, gyro debug
 * output and a one-time analytics event in that order, then decays the action-button window. It
 * shares static state in SystemDefines and GeneralConfig and skips all actor logic until the
 * VehicleHandler and HumanType singletons exist.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
	//----------------------------------------------------------------------------
	//  class <<TotalHandler>>
	//----------------------------------------------------------------------------
	public class TotalHandler : MonoBehaviour
	{
		public static TotalHandler Singleton = null;

		public bool fogEnabled;
		public bool sceneIn2D;
		
		bool action_EnterOrExitVehicleButton;
		float VRExitDrivableCounter;
		ActorTypeExpanded mainActor;
		/// <summary>
		/// Seconds of scaled time the action button stays available: EnableActionButton sets 0.5
		/// and Update subtracts Time.deltaTime, so at time scale 0.2 it lasts 2.5 real seconds and
		/// at scale 0 it never runs out.
		/// </summary>
		float actionButtonPosibleCounter;

		DrivableType lastRealVehicle;

		bool informAboutLoading = true;
		
		//----------------------
        void Awake ()
        {
			Singleton = this;

			CheckImpossibles ();

			CheckOptions ();
        }
		//----------------------
		void Start ()
		{
			SavegamesHandler.LoadIfNotExists ();
		}
		//----------------------
		void CheckOptions ()
		{
			RenderSettings.fog = fogEnabled;
		}
		//----------------------
		void CheckImpossibles ()
		{
			// VRInputHandler opens the VR menu on the same look-up gesture, so this turns off the
			// look-up vehicle exit to keep one gesture from triggering both.
			if (GeneralConfig.VR_MENU_ENABLED) GeneralConfig.VR_LEAVE_DRIVABLE_LOOKING_UP = false;
		}
		//----------------------
		public ActorTypeExpanded MainActor {
			get { return mainActor; }
		}
		//----------------------
		public void IncreasePlayerMoney (int value)
		{
			// Writes into the shared save parameters and saves at once; a negative value
			// subtracts.
			SavegamesHandler.Singleton.parameters.playerMoney += value;
			SavegamesHandler.Singleton.SaveConfig ();
		}
		//----------------------
		public bool GetEnterOrExitVehicleButtonButtonPosible ()
		{
			if (MainActor.WeCanEnterOrExit ()) 
			{
				// Expects MainActor to be set already, as UpdateMain does; a drivable may exit
				// whenever WeCanEnterOrExit allows it, while the human also needs a registered
				// vehicle nearby.
				if (MainActor.controllableType != SystemEnums.cControllableType.human) return true;
				else
				{
					if(VehicleHandler.Singleton && VehicleHandler.Singleton.GetVehicleNearMainHumanType ()) return true;
				}
			}

			return false;
		}
		//----------------------
		public bool GetActionButtoButtonPosible ()
		{
			return actionButtonPosibleCounter > 0;
		}
		//----------------------
		public void EnableActionButton ()
		{
			actionButtonPosibleCounter = 0.5f;
		}
		//----------------------
		void UpdateDrivingState ()
		{
            if (action_EnterOrExitVehicleButton)
            {
				lastRealVehicle = MainActor.GetComponent<DrivableType> ();
                lastRealVehicle.DrivingEnabled(false);

				// The leaving position is read while MainActor is still the vehicle, so this must
				// come before mainActor is switched to the human.
				HumanType.Singleton.transform.position = MainActor.GetBasicLeavingPosition();
                HumanType.Singleton.gameObject.SetActive(true);

                mainActor = HumanType.Singleton;
            }
        }
		//----------------------
		void UpdateActorState ()
		{
			if (action_EnterOrExitVehicleButton)
			{
				// Null when no registered drivable reports the human near, and EnterADrivable then
				// does nothing.
				DrivableType vehicleNearMainHumanType = VehicleHandler.Singleton.GetVehicleNearMainHumanType ();

				EnterADrivable (vehicleNearMainHumanType);
			}
		}
		//----------------------
		public void EnterADrivable (DrivableType vehicleNearMainActorType)
		{
			if (vehicleNearMainActorType)
			{
				lastRealVehicle = vehicleNearMainActorType;
				lastRealVehicle.DrivingEnabled(true);

				HumanType.Singleton.gameObject.SetActive(false);

				mainActor = lastRealVehicle;
			}
		}
		//----------------------
		void UpdateAdvertisingManager ()
		{
			// On a frame with no singleton it only loads the manager, so its Update starts on a
			// later frame.
			if (AdversitingHandler.Singleton == null) AdversitingHandler.LoadIfNotExists ("UpdateAdvertisingManager");
			else AdversitingHandler.Singleton.Update ();
		}
		//----------------------
		void UpdateVRDrivableExiting ()
		{
			if (GeneralConfig.VR_LEAVE_DRIVABLE_LOOKING_UP)
			{
				if (Singleton.MainActor.GetLookingUp ())
				{
					VRExitDrivableCounter += Time.deltaTime;
					GuiHandler.Singleton.NoticeSomethingInteresting (VRExitDrivableCounter, "LEAVE VEHICLE");

					// Looking up for longer than TIME_FOR_VR_ACTIONS raises the same flag as the
					// exit button, and looking away resets progress to zero; UpdateMain calls this
					// just before UpdateDrivingState, so the flag is consumed in the same frame.
					if (VRExitDrivableCounter > GeneralConfig.TIME_FOR_VR_ACTIONS)
					{
						action_EnterOrExitVehicleButton = true;
						VRExitDrivableCounter = 0f;
					}
				} 
				else VRExitDrivableCounter = 0f;
			}
		}
		//----------------------
		void UpdateMain ()
		{
			if(!CursorHandler.Singleton) gameObject.AddComponent<CursorHandler> ();
			
			if(VehicleHandler.Singleton && HumanType.Singleton)
			{
				// Unity's null check also catches a destroyed actor, so control falls back to the
				// human.
				if(!mainActor) mainActor = HumanType.Singleton;

				// Cleared every frame, so the flag is true only on the frame the button goes down.
				action_EnterOrExitVehicleButton = false;
				if (CrossPlatformInputManager.GetButtonDown ("EnterOrExitVehicleButton")) action_EnterOrExitVehicleButton = true;
				
				// Only the branch for the current actor type reads the flag, so one press either
				// exits or enters.
				switch (MainActor.controllableType)
				{
					case SystemEnums.cControllableType.landDrivable :
					case SystemEnums.cControllableType.airDrivable :
					case SystemEnums.cControllableType.seaDrivable :

						UpdateVRDrivableExiting ();
						UpdateDrivingState ();

					break;

					case SystemEnums.cControllableType.human :
						
						UpdateActorState ();
						
					break;
				}

				if(CameraHandler.Singleton) CameraHandler.Singleton.CameraTarget = Singleton.MainActor.GetMainFocus();
			}
		}
		//----------------------
		void UpdateTimeScale ()
		{
			if (SystemDefines.WE_ARE_ON_GENERAL_LOCK && !SystemDefines.WE_ARE_STARTING) Time.timeScale = 0f;
			else if (SystemDefines.SLOW_MOTION_TIMER > 0f)
			{
				Time.timeScale = 0.2f;
				// Dividing by the 0.2 scale counts real seconds once that scale is in effect: at
				// 60 fps deltaTime is about 0.0033, giving about 0.0167 per frame, so a timer of 1
				// lasts about one real second.
				SystemDefines.SLOW_MOTION_TIMER -= Time.deltaTime / Time.timeScale;
			}
			else Time.timeScale = 1f;

			// WeaponSelectorHandler.Update also writes Time.timeScale, so whichever runs later in
			// a frame decides it.
			if (CameraHandler.Singleton) CameraHandler.Singleton.gameObject.SetActive (SystemDefines.SLOW_MOTION_TIMER <= 0 || !SystemDefines.SLOW_MOTION_CAMERA);
			if (SystemDefines.SLOW_MOTION_CAMERA)
			{
				SystemDefines.SLOW_MOTION_CAMERA.transform.LookAt (Singleton.MainActor.transform);
				SystemDefines.SLOW_MOTION_CAMERA.gameObject.SetActive (SystemDefines.SLOW_MOTION_TIMER > 0f);
			}
		}
		//----------------------
		void UpdateVR ()
		{
			if (GeneralConfig.VR_ENABLED)
			{
				Input.gyro.enabled = true;
				
				DebugHandler.DEBUG_1 = "rotationRateUnbiased: " + Input.gyro.rotationRateUnbiased.ToString ();
				DebugHandler.DEBUG_2 = "rotationRate: " + Input.gyro.rotationRate.ToString ();
				DebugHandler.DEBUG_3 = "gravity: " + Input.gyro.gravity.ToString ();
				DebugHandler.DEBUG_4 = "userAcceleration: " + Input.gyro.userAcceleration.ToString ();
			}
		}
		//----------------------
		void UpdateAnalytics ()
		{
			// Cleared first, so the GameLoaded event is sent once per instance.
			if (informAboutLoading)
			{
				informAboutLoading = false;

				Debug.Log ("Inform about loading");

				string key = "GameLoaded";
				Dictionary<string, object> eventData = new Dictionary<string, object>();
				eventData.Add ("JustLoaded", 0);
				Analytics.CustomEvent (key, eventData);
			}
		}
		//----------------------
		void Update ()
		{
			UpdateAdvertisingManager ();
			UpdateMain ();
			UpdateTimeScale ();
			UpdateVR ();
			UpdateAnalytics ();

			actionButtonPosibleCounter -= Time.deltaTime;
		}
        //-------------------------
	}
}
