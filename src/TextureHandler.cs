/*
 * Exposes three button and invisible sprites set in the Inspector through a static Singleton set
 * in Awake.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class TextureHandler : MonoBehaviour {

		public static TextureHandler Singleton = null;

		[SerializeField] public Sprite strikeButtonTexture;
		[SerializeField] public Sprite shootWeaponButtonTexture;
		[SerializeField] public Sprite invissibleTexture;

		// Use this for initialization
		void Awake () {
			Singleton = this;
		}
	
	}
}
