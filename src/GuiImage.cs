/*
 * Every frame, applies the inherited fade value as the alpha of this object's Image and RawImage.
 * StartExtended looks both up once, so both can fade together, and a missing one is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVex.VRSystem {
	public class GuiImage : GuiGeneric {
		
		private Image imageComponent = null;
		private RawImage rawImageComponent = null;

		/// <summary>
		/// This is the local scale captured at start; when both image kinds exist, the RawImage's
		/// scale is the one kept.
		/// </summary>
		private Vector3 baseScale = Vector3.zero;

		public GuiImage() {
		}
	
		protected override void StartExtended () {
			imageComponent = GetComponent<Image> ();
			rawImageComponent = GetComponent<RawImage> ();

			if (imageComponent) {
				baseScale = imageComponent.rectTransform.localScale;
			}
			if (rawImageComponent) {
				baseScale = rawImageComponent.rectTransform.localScale;
			}
		}

		public Image GetImageComponent () {
			return imageComponent;
		}

		private void UpdateFading() {
			if (imageComponent) {
				Color newColor = imageComponent.color;
				newColor.a = Fading;
				imageComponent.color = newColor;
			}

			if (rawImageComponent) {
				Color newColor = rawImageComponent.color;
				newColor.a = Fading;
				rawImageComponent.color = newColor;
			}
		}

	
		protected override void UpdateExtended () {
			UpdateFading ();
		}
	}
}
