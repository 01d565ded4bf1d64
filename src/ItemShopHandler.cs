/*
 * Drives the non-VR weapon shop overlay: in VR mode the object turns itself off, otherwise it
 * registers as the static Singleton and caches its child UI elements by name once. Each frame
 * Update first yields to any pending advert video, then either hides the main GUI and runs
 * UpdateShooping or restores the GUI. UpdateShooping reads the saved unlock flags and money from
 * SavegamesHandler.Singleton.parameters, which it also changes, and reads the weapon stats from
 * the children of WeaponHandler's weapon container. It also handles the shop buttons, and it keeps
 * the selected index aligned with both the button list and the container's child order.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;
using VacuumShaders.CurvedWorld;
using UnityEngine.UI;

namespace MelsaVex.VRSystem
{
	public class ItemShopHandler : MonoBehaviour {

		public static ItemShopHandler Singleton = null;

		Transform ItemsToBuy;

		/// <summary>
		/// Parallel lists: entry i of each belongs to button "WeaponButton_(i+1)" and to unlock
		/// flag i.
		/// </summary>
		List<RectTransform> weaponButtonList = new List<RectTransform>();
		List<RectTransform> weaponLockedList = new List<RectTransform>();
		int selectedWeaponIndex = 0;
		RectTransform SelectedObject;
		RectTransform UnlockButton;
		Text SeletecWeaponNameText;
		Text SeletecWeaponDescriptionText;
		Text SeletecWeaponPrice;

		Text SpecificStoreInformation;
		/// <summary>
		/// Seconds left before the status line goes back to showing money and health; values above
		/// zero mean a message is being shown.
		/// </summary>
		float specificStoreInformationCounter = 0;
		/// <summary>
		/// Fractional count of description characters revealed so far, for the typewriter effect.
		/// </summary>
		float numberOfDescriptionCharsToShowInPause = 0;

		void Start() {

			if (GeneralConfig.VR_ENABLED) {
				gameObject.SetActive (false);
				return;
			}

			Singleton = this;

			LoadObjects ();
		}

		void LoadObjects() {
			int i = 0;
			// Looks up WeaponButton_1, WeaponButton_2, ... until the first missing number, so a
			// gap in the numbering ends the list early.
			while (true) {
				i = weaponButtonList.Count;
				Transform weaponButton = SystemFunctions.GetTransformInChildsByName (transform, "WeaponButton_" + (i + 1));
				if (weaponButton) {
					weaponButtonList.Add (weaponButton.GetComponent<RectTransform> ());
					// Every button needs a child named "Locked"; if it has none, the GetComponent
					// call has no object to run on.
					weaponLockedList.Add (SystemFunctions.GetTransformInChildsByName (weaponButton, "Locked").GetComponent<RectTransform>());
				} else {
					break;
				}
			}
				
			ItemsToBuy = SystemFunctions.GetTransformInChildsByName (transform, "ItemsToBuy");
			ItemsToBuy.localPosition = Vector3.zero;
			UnlockButton = SystemFunctions.GetTransformInChildsByName (transform, "UnlockButton").GetComponent<RectTransform>();
			SelectedObject = SystemFunctions.GetTransformInChildsByName (transform, "SelectedObject").GetComponent<RectTransform>();

			SeletecWeaponNameText = SystemFunctions.GetTransformInChildsByName (transform, "SeletecWeaponNameText").GetComponent<Text>();
			SeletecWeaponDescriptionText = SystemFunctions.GetTransformInChildsByName (transform, "SeletecWeaponDescriptionText").GetComponent<Text>();
			SeletecWeaponPrice = SystemFunctions.GetTransformInChildsByName (transform, "SeletecWeaponPrice").GetComponent<Text>();
			SpecificStoreInformation = SystemFunctions.GetTransformInChildsByName (transform, "SpecificStoreInformation").GetComponent<Text>();
		}

		/// <summary>
		/// Shows a message for the given seconds; UpdateShooping counts it down with unscaled time
		/// and draws it in red until it reaches zero.
		/// </summary>
		public void ShowSpecificStoreInformation(string text, float time) {
			SpecificStoreInformation.text = text;
			specificStoreInformationCounter = time;
		}

		bool WeCanPay(int price) {
			return price <= SavegamesHandler.Singleton.parameters.playerMoney;
		}

		/// <summary>
		/// Takes the price from the saved money only when it is affordable; otherwise shows a 1.5 s
		/// warning and leaves the money as it was.
		/// </summary>
		bool BuySomething(int price) {

			if (WeCanPay(price)) {
				SavegamesHandler.Singleton.parameters.playerMoney -= price;
				return true;
			} else {
				ShowSpecificStoreInformation("You don't have\nenough money!", 1.5f);
				return false;
			}
		}

		void HandleGetMedKit() {
			Debug.Log ("HandleGetMedKit");
			// The full-health check comes first, so a dead player who still has full health gets
			// the "don't need" message.
			if (HumanType.Singleton.Health >= MainDefines.MAX_HEALTH) {
				ShowSpecificStoreInformation("You don't need\nmedkits!", 1.5f);
			}
			else if (!HumanType.Singleton.Alive) {
				ShowSpecificStoreInformation("Dead man don't\nneed medkits!", 1.5f);
			} else {
				if (BuySomething (500)) {
					HumanType.Singleton.Health = MainDefines.MAX_HEALTH;
				}
			}
		}

		void UpdateShooping() {
			if (!WeaponHandler.Singleton)
				return;

			if (!HumanType.Singleton)
				return;


			GuiImage SelectedImage = SelectedObject.GetComponent<GuiImage> ();
			for(int i = 0; i < weaponButtonList.Count; i ++) {
				// A flag of 0 means locked; this expects listOfItemsToUnlock to have at least as
				// many entries as there are buttons.
				weaponLockedList[i].gameObject.SetActive(SavegamesHandler.Singleton.parameters.listOfItemsToUnlock[i] == 0);
				if (CrossPlatformInputManager.GetButtonDown ("WeaponButton_" + (i + 1))) {
					numberOfDescriptionCharsToShowInPause = 0;
					selectedWeaponIndex = i;
					// Only the first pressed button in the frame counts, and the description
					// reveal starts again from zero.
					break;
				}
			}

			SelectedObject.position = weaponButtonList [selectedWeaponIndex].position;
			SelectedObject.localScale = weaponButtonList [selectedWeaponIndex].localScale;
			SelectedImage.Fading = 1;
			UnlockButton.gameObject.SetActive (SavegamesHandler.Singleton.parameters.listOfItemsToUnlock [selectedWeaponIndex] == 0);

			SeletecWeaponNameText.text = WeaponHandler.Singleton.weaponContainerPrefab.transform.GetChild (selectedWeaponIndex).name;
			WeaponType actualWeapon = WeaponHandler.Singleton.weaponContainerPrefab.transform.GetChild (selectedWeaponIndex).GetComponent<WeaponType>();
			string textDescription = "Dispersion... " + actualWeapon.dispersionFactor + "\n";
			// Shots per second, e.g. timeBetweenShoots 0.25 gives 4.
			textDescription += "Speed... " + (1 / actualWeapon.timeBetweenShoots) + "\n";
			textDescription += "Damage... " + actualWeapon.projectileDamage + "\n";
			textDescription += "Bullet ratio... " + actualWeapon.numberOfProjectilesPerShoot + "\n";
			// Reveals 40 characters per real second even while the game is paused, e.g. 0.5 s
			// shows 20 characters; the cap of Length - 1 keeps the final newline hidden.
			numberOfDescriptionCharsToShowInPause += Time.unscaledDeltaTime * 40;
			if (numberOfDescriptionCharsToShowInPause >= textDescription.Length - 1) {
				numberOfDescriptionCharsToShowInPause = textDescription.Length - 1;
			}

			if (MainDefines.INSTANT_DESCRIPTIONS) {
				numberOfDescriptionCharsToShowInPause = textDescription.Length - 1;
			}

			string newText = textDescription.Substring(0,(int)numberOfDescriptionCharsToShowInPause);
			SeletecWeaponDescriptionText.text = newText;
			SeletecWeaponPrice.text = actualWeapon.buyPrice.ToString() + "$";
			SeletecWeaponPrice.gameObject.SetActive (SavegamesHandler.Singleton.parameters.listOfItemsToUnlock [selectedWeaponIndex] == 0);

			// Once the message timer runs out, the money and health line is rewritten every frame
			// and replaces any earlier text.
			if (specificStoreInformationCounter <= 0) {
				SpecificStoreInformation.color = Color.white;
				SpecificStoreInformation.text = "Money: " + SavegamesHandler.Singleton.parameters.playerMoney.ToString () + "$\n";
				SpecificStoreInformation.text += "Health: " + HumanType.Singleton.Health.ToString () + "\n";
			} else {
				SpecificStoreInformation.color = Color.red;
			}
			specificStoreInformationCounter -= Time.unscaledDeltaTime;



			//Buttons handles
			if (CrossPlatformInputManager.GetButtonDown ("UnlockButton")) {
				Debug.Log ("UnlockButton");
				// A successful purchase sets the flag to 1 (unlocked) and writes the save file at
				// once.
				if (BuySomething (actualWeapon.buyPrice)) {
					SavegamesHandler.Singleton.parameters.listOfItemsToUnlock [selectedWeaponIndex] = 1;
					SavegamesHandler.Singleton.SaveConfig ();
				}
			} else if (CrossPlatformInputManager.GetButtonDown ("GetAmmoButton")) {
				Debug.Log ("GetAmmoButton");
			} else if (CrossPlatformInputManager.GetButtonDown ("GetMedkitButton")) {
				HandleGetMedKit ();
			} else if (CrossPlatformInputManager.GetButtonDown ("WatchVideoButton")) {
				// Queues one more advert; on the next frames Update sees leftVideosToSee > 0 and
				// returns early to show it instead of the shop.
				AdversitingHandler.Singleton.leftVideosToSee++;
				AdversitingHandler.Singleton.PerVideoMoneyIncrease = 2000;
				SavegamesHandler.Singleton.SaveConfig ();				
			}

			if (CrossPlatformInputManager.GetButtonDown ("ContinueButtonFromWE_ARE_ON_SHOPPING")) {
				SystemDefines.WE_ARE_ON_SHOPPING = false;
			}

		}

		// Update is called once per frame
		void Update () {

			if (!TotalHandler.Singleton)
				return;

			if (!TotalHandler.Singleton.MainActor)
				return;

			ItemsToBuy.gameObject.SetActive (SystemDefines.WE_ARE_ON_SHOPPING);

			// While videos are pending, the shop and the GUI positioning are skipped entirely; the
			// first SetActive above has already run.
			if (AdversitingHandler.Singleton.leftVideosToSee > 0) {
				if (AdversitingHandler.Singleton.weCanSeeVideosNow) {
					AdversitingHandler.Singleton.ShowVideo (true, "InputManager:Update");
				}
				return;
			}

			if (SystemDefines.WE_ARE_ON_SHOPPING) {
				SystemFunctions.SetTransformPosition (GuiHandler.Singleton.transform, GeneralDefines.HIDDEN_POSITION);
				UpdateShooping ();
			} else if (!SystemDefines.WE_ARE_ON_SELECTING_WEAPON) {
				SystemFunctions.SetTransformPosition (GuiHandler.Singleton.transform, Vector3.zero);
					
			}
			ItemsToBuy.gameObject.SetActive (SystemDefines.WE_ARE_ON_SHOPPING);
			
		}
	}
}
