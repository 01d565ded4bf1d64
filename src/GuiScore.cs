/*
 * The text sibling of GuiImage: every frame, applies the inherited fade value as the alpha of this
 * object's Text, and SetText changes what that Text shows. StartExtended looks the Text up once,
 * and a missing one is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVex.VRSystem {
	public class GuiScore : GuiGeneric {

		private Text textComponent = null;

		public GuiScore() {
		}

		protected override void StartExtended () {
			GetTextComponent ();
		}

		/// <summary>
		/// Looked up on first use too, so SetText works before this object's Start has run.
		/// </summary>
		private Text GetTextComponent () {
			if (!textComponent) {
				textComponent = GetComponent<Text> ();
			}
			return textComponent;
		}

		public void SetText (string text) {
			if (GetTextComponent ()) {
				textComponent.text = text;
			}
		}

		private void UpdateFading() {
			if (textComponent) {
				Color newColor = textComponent.color;
				newColor.a = Fading;
				textComponent.color = newColor;
			}
		}

		protected override void UpdateExtended () {
			UpdateFading ();
		}
	}
}
