/*
 * Keeps one persistent instance across scene loads; a later copy is destroyed in Awake before it
 * registers or loads sounds. Shot sounds go through a single child source named "EmptySound".
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class SpecialMusicAndEffectsHandler : MonoBehaviour {

		public static SpecialMusicAndEffectsHandler Singleton = null;

		AudioSource MainMusic;
		AudioSource EmptySound;

		// Use this for initialization
		void Awake () {
			if (Singleton) {
				DestroyImmediate (this.gameObject);
			} else {
				Singleton = this;
				DontDestroyOnLoad (this.transform.gameObject);
				LoadSounds ();
			}
		}

		void LoadSounds() {
			MainMusic = GetComponent<AudioSource>();
			EmptySound = SystemFunctions.GetTransformInChildsByName (transform, "EmptySound").GetComponent<AudioSource>();
		}

		public void PlayShoot(AudioClip audio, float volume) {

			// While a clip is still playing, new shot requests are dropped rather than cut in or
			// overlapped.
			if (EmptySound.isPlaying == false) {
				EmptySound.volume = volume;
				EmptySound.clip = audio;
				EmptySound.Play ();
			}
		}
	}
}
