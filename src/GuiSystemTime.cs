/*
 * Every frame, writes the device's current local time into this object's Text, in the culture's
 * short time format.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVex.VRSystem {
	public class GuiSystemTime : MonoBehaviour {
		
		private Text text;

		public GuiSystemTime() {
		}

		// Use this for initialization
		void Start () {
			text = GetComponent<Text> ();
		}
	
		// Update is called once per frame
		void Update () {
			text.text = System.DateTime.Now.ToShortTimeString ();
		}
	}
}
