/*
 * Every frame, applies the inherited fade value as the alpha of this renderer's material; objects
 * without a renderer keep a null material and are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVex.VRSystem {
	public class NormalMaterial : GuiGeneric {

		private Material material;
	
		public NormalMaterial() {
		}

		protected override void StartExtended () {
			if (GetComponent<Renderer>()) {
				material = GetComponent<Renderer> ().material;
			}
		}

		private void UpdateFading() {
			if (material) {
				Color newColor = material.color;
				newColor.a = Fading;
				material.color = newColor;
			}
		}
		
		protected override void UpdateExtended () {
			UpdateFading ();
		}
	}
}
