/*
 * Holds a static registry of RectTransform buttons for VR: HandleAllPressed hit-tests a pointer's
 * position against each button, sets its Pressing state and records the last hit, which
 * GetButtonPressedByName then queries by name. Update opens the VR menu after the main actor looks
 * up for TIME_FOR_VR_ACTIONS.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
	//----------------------------------------------------------------------------
	//  class <<VRInputHandler>>
	//----------------------------------------------------------------------------
	public class VRInputHandler : MonoBehaviour
	{
		float enableCursorCounter;

		static List<RectTransform> buttonList = new List<RectTransform> ();
		static VRButton lastPressedButton = null;

		//---------------
		void Awake ()
		{
			// Static methods remain callable after the object is deactivated.
			if (!GeneralConfig.VR_ENABLED) gameObject.SetActive (false);
		}
		//---------------
		void OnDestroy ()
		{
			// The static lists outlive this instance, so clearing them drops references to buttons
			// from an unloaded scene.
			buttonList.Clear ();

			lastPressedButton = null;
		}
		//----------------------
		public static void AddNewButton (RectTransform b)
		{
			buttonList.Add (b);
		}
		//----------------------
		public static bool GetButtonPressedByName (string name)
		{
			return lastPressedButton && lastPressedButton.Pressed && lastPressedButton.name == name;
		}
		//----------------------
		public static void HandleAllPressed (RectTransform rt)
		{
			lastPressedButton = null;
			for (int i = 0; i < buttonList.Count; i++) 
			{
				bool pressed = true;
				// Each side extends a full width or height from the position: a button 100 wide at
				// x = 300 spans 200 to 400.
				float left = buttonList[i].position.x - buttonList[i].rect.width;
				float right = buttonList[i].position.x + buttonList[i].rect.width;
				float top = buttonList[i].position.y + buttonList[i].rect.height;
				float bottom = buttonList[i].position.y - buttonList[i].rect.height;

				if (rt.position.x < left) pressed = false;
				if (rt.position.x > right) pressed = false;
				if (rt.position.y > top) pressed = false;
				if (rt.position.y < bottom) pressed = false;

				// With overlapping buttons every hit is marked pressing, and the last one in the
				// list becomes lastPressedButton.
				buttonList[i].GetComponent<VRButton>().Pressing = pressed;
				if (pressed) 
				{
					lastPressedButton = buttonList[i].GetComponent<VRButton>();
					lastPressedButton.Pressing = true;
				}
			}
		}
		//----------------------
        void Update ()
        {
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor && GuiHandler.Singleton)
			{
				if (GeneralConfig.VR_MENU_ENABLED && !SystemDefines.WE_ARE_ON_VR_MENU)
				{
					if (TotalHandler.Singleton.MainActor.GetLookingUp ())
					{
						enableCursorCounter += Time.deltaTime;
						GuiHandler.Singleton.NoticeSomethingInteresting (enableCursorCounter, "GO TO MENU");
					} 
					else enableCursorCounter = 0f;
					
					if (enableCursorCounter >= GeneralConfig.TIME_FOR_VR_ACTIONS)
					{
						SystemDefines.WE_ARE_ON_VR_MENU = true;
						enableCursorCounter = 0f;
					}
				}
			}
		}
        //-------------------------
	}
}
