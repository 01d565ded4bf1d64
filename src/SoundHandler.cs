/*
 * Finds four named child AudioSources once in Awake and plays them on request, doing nothing for
 * any child that is missing. It also picks random scream clips from Inspector lists by gender.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
	public class SoundHandler : MonoBehaviour {

		public static SoundHandler Singleton = null;

		AudioSource MoneyIncreaseSound;
		AudioSource ExplosionSound;
		AudioSource StrikeSound;
		AudioSource PoliceSiren;

		public List<AudioClip> maleScreamAudioList = new List<AudioClip>();
		public List<AudioClip> femaleScreamAudioList = new List<AudioClip>();

		void Awake() {
			Singleton = this;
			LoadSounds ();
		}

		AudioSource GetAudioSourceChild(string name) {
			// Searches the hierarchy twice: once to check the child exists, once to fetch its
			// AudioSource.
			if (SystemFunctions.GetTransformInChildsByName (transform, name) == false)
				return null;
			return SystemFunctions.GetTransformInChildsByName (transform, name).GetComponent<AudioSource> ();
		}

		void LoadSounds() {
			MoneyIncreaseSound = GetAudioSourceChild ("MoneyIncreaseSound");
			ExplosionSound = GetAudioSourceChild ("ExplosionSound");
			StrikeSound = GetAudioSourceChild ("StrikeSound");
			PoliceSiren = GetAudioSourceChild ("PoliceSiren");
		}

		public void NewMoneyIncrease() {
			if (MoneyIncreaseSound)
				MoneyIncreaseSound.Play ();
		}

		public void NewExplosion() {
			if (ExplosionSound)
				ExplosionSound.Play ();
		}

		public void NewStrike() {
			if (StrikeSound)
				StrikeSound.Play ();
		}

		public void SetPoliceSirenState(bool e) {
			if (PoliceSiren) {
				if (e) {
					// Play is called only if the siren is not already playing, so calling this
					// every frame does not restart the sound.
					if (!PoliceSiren.isPlaying)
						PoliceSiren.Play ();
				} else {
					PoliceSiren.Stop ();
				}
			}
		}

		/// <summary>
		/// Returns null when the matching list is empty or the gender is neither male nor female.
		/// </summary>
		public AudioClip GetRandomScreamAudio(SystemEnums.cGender visualType) {
			switch (visualType) {
			case SystemEnums.cGender.male:
				if (maleScreamAudioList.Count > 0)
					return maleScreamAudioList [Random.Range (0, maleScreamAudioList.Count)] ;
				break;
			case SystemEnums.cGender.female:
				if (femaleScreamAudioList.Count > 0)
					return femaleScreamAudioList [Random.Range (0, femaleScreamAudioList.Count)];
				break;
			}

			return null;

		}
	}
}
