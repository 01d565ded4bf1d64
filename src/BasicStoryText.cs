/*
 * Types out a UI Text one character at a time, taking the text from a TextAsset when one is given.
 * Each frame it reveals completitionSpeed characters per second and plays the AudioSource while
 * typing. Return or a click after two seconds reveals everything at once. At the end it stops the
 * audio and activates an optional object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVex.VRSystem
{
	public class BasicStoryText : MonoBehaviour 
	{
		[Header("Text file to load, which will overwrite the initial text in the component")]
		public TextAsset textFile;
		[Header("Specific autocomplete functionality")]
		public bool autocomplete = true;
		public float completitionSpeed = 40.0f;
		[Header("Enable something in the end (must be disabled at first)")]
		public Transform somethingToEnableInTheEnd;

		private Text textComponent;
		private float actualCharacterForAutocomplete;
		//minimum time to be watching this image (up and down) before autocomplete
		private float minimunTimeShowing = 2.0f;
		private string originalText = string.Empty;

		void Start()
		{
			textComponent = GetComponent<Text>();

			if(textFile)
				textComponent.text = textFile.text;
			

			originalText = textComponent.text;
			if(autocomplete)
				textComponent.text = string.Empty;
		}

		void UpdateAutoComplete()
		{
			if(autocomplete)
			{
				// The float counter is truncated, so at speed 40 and 60 frames per second about
				// two characters appear every three frames. The clamp below keeps it within the
				// length before the next Substring.
				textComponent.text = originalText.Substring(0, (int)actualCharacterForAutocomplete);
				actualCharacterForAutocomplete += completitionSpeed * Time.deltaTime;

				if(Input.GetKey(KeyCode.Return) || Input.GetMouseButton(0))
					if(minimunTimeShowing <= 0.0f)
						actualCharacterForAutocomplete = originalText.Length;
				
				if(actualCharacterForAutocomplete >= originalText.Length)
				{
					actualCharacterForAutocomplete = originalText.Length;

					GetComponent<AudioSource>().Stop();

					if(somethingToEnableInTheEnd)
						somethingToEnableInTheEnd.gameObject.SetActive(true);
				}
				else 
				{
					if(!GetComponent<AudioSource>().isPlaying)
						GetComponent<AudioSource>().Play();
				}
			}
					
			minimunTimeShowing -= Time.deltaTime;
		}

		void Update()
		{
			UpdateAutoComplete();
		}
	}
}
