/*
 * Drives the non-VR weapon selection overlay: it finds its child panels by name, places a
 * highlight on the hands button or the selected weapon's button, and handles selection and menu
 * buttons through CrossPlatformInputManager. Each frame it also decides the time scale and GUI
 * placement, showing a pending advertising video instead when one is due.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
	//----------------------------------------------------------------------------
	//  class <<WeaponSelectorHandler>>
	//----------------------------------------------------------------------------
	public class WeaponSelectorHandler : MonoBehaviour
	{
		public static WeaponSelectorHandler Singleton = null;

		Transform SelectableWeapons;
		Transform Weapons;
		Transform Weapon_selector;

		List<Transform> weaponList = new List<Transform> ();

		//----------------------
		void Start ()
		{
			// In VR the object is deactivated and Singleton stays null.
			if (GeneralConfig.VR_ENABLED) gameObject.SetActive (false);
			else
			{
				Singleton = this;

				LoadObjects ();
			}
		}
		//----------------------
		void LoadObjects ()
		{
			SelectableWeapons = SystemFunctions.GetTransformInChildsByName (transform, "SelectableWeapons");
			SelectableWeapons.localPosition = Vector3.zero;
			
			Weapons = SystemFunctions.GetTransformInChildsByName (SelectableWeapons, "Weapons");
			Weapon_selector = SystemFunctions.GetTransformInChildsByName (SelectableWeapons, "Weapon_selector");
			
			// Index 0 is the hands button and indexes 1 to 5 the weapon buttons, so
			// SelectedWeaponIndex 2 maps to WeaponSelectionButton_3.
			weaponList.Add (SystemFunctions.GetTransformInChildsByName (SelectableWeapons, "HandsSelectionButton")); 
			weaponList.Add (SystemFunctions.GetTransformInChildsByName (SelectableWeapons, "WeaponSelectionButton_1")); 
			weaponList.Add (SystemFunctions.GetTransformInChildsByName (SelectableWeapons, "WeaponSelectionButton_2")); 
			weaponList.Add (SystemFunctions.GetTransformInChildsByName (SelectableWeapons, "WeaponSelectionButton_3")); 
			weaponList.Add (SystemFunctions.GetTransformInChildsByName (SelectableWeapons, "WeaponSelectionButton_4")); 
			weaponList.Add (SystemFunctions.GetTransformInChildsByName (SelectableWeapons, "WeaponSelectionButton_5")); 
		}
		//----------------------
		void UpdateSelection ()
		{
			if (CrossPlatformInputManager.GetButtonDown ("HandsSelectionButton")) 
			{
				HumanType.Singleton.ChangeToHands ();
				SystemDefines.RestartInGameFlags ();
			}
			
			// Buttons named 1 to 5 map to weapon indexes 0 to 4; each choice clears the in-game
			// flags.
			for (int i = 0; i < 5; i++) 
			{
				if (CrossPlatformInputManager.GetButtonDown ("WeaponSelectionButton_" + (i + 1).ToString ()))
				{
					HumanType.Singleton.ChangeToWeaponIndex (i);
					SystemDefines.RestartInGameFlags ();
				}
			}
						
			if (CrossPlatformInputManager.GetButtonDown ("ContinueButtonFromWeaponSelector")) SystemDefines.RestartInGameFlags ();
			else if (CrossPlatformInputManager.GetButtonDown ("GoToMainMenuButtonFromWeaponSelector"))
			{
				SystemDefines.RestartInGameFlags ();
				
				if (SystemLoader.Singleton) SystemLoader.Singleton.GoToMainMenu ();
				else Debug.Log ("WARNING -> There is no SystemLoader defined");
			}
		}
		//----------------------
		void Update ()
		{
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
			{
				SelectableWeapons.gameObject.SetActive (SystemDefines.WE_ARE_ON_SELECTING_WEAPON);
				
				Weapons.gameObject.SetActive (TotalHandler.Singleton.MainActor.GetHasWeapons ());
				Weapon_selector.gameObject.SetActive (TotalHandler.Singleton.MainActor.GetHasWeapons ());
				
				if (TotalHandler.Singleton.MainActor.GetHasWeapons ())
				{
					if(TotalHandler.Singleton.MainActor.GetWeaponInHands ()) Weapon_selector.transform.position = weaponList[TotalHandler.Singleton.MainActor.SelectedWeaponIndex + 1].transform.position;
					else Weapon_selector.transform.position = weaponList[0].transform.position;
				}
				
				// While videos remain, none of the pause or selection logic below runs.
				if (AdversitingHandler.Singleton.leftVideosToSee > 0)
				{
					if (AdversitingHandler.Singleton.weCanSeeVideosNow) AdversitingHandler.Singleton.ShowVideo (true, "InputManager:Update");
				}
				else
				{
					if (SystemDefines.WE_ARE_ON_SELECTING_WEAPON)
					{
						// Time is frozen while selecting; GetButtonDown input still arrives at
						// time scale 0.
						SystemFunctions.SetTransformPosition (GuiHandler.Singleton.transform, GeneralDefines.HIDDEN_POSITION);
						
						Time.timeScale = 0f;
						
						UpdateSelection ();
					}
					else if (!SystemDefines.WE_ARE_ON_SHOPPING)
					{
						SystemFunctions.SetTransformPosition (GuiHandler.Singleton.transform, Vector3.zero);
						
						// Runs only when neither selecting nor shopping; during shopping the GUI
						// position and time scale are left unchanged.
						if (SystemDefines.SLOW_MOTION_TIMER > 0f)
						{
							SystemDefines.SLOW_MOTION_TIMER -= Time.deltaTime;
							Time.timeScale = 0.2f;
						}
						else Time.timeScale = 1f;
					}
					
					// Repeats the earlier SetActive so flags cleared by UpdateSelection hide the
					// panel in the same frame.
					SelectableWeapons.gameObject.SetActive (SystemDefines.WE_ARE_ON_SELECTING_WEAPON);
				}
			}
		}
        //-------------------------
	}
}
