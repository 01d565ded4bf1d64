/*
 * Invisible trigger zone that shows a TextAsset's text as special information while the main actor
 * stands in it. Meanwhile it fades its child Icon out, and fades it back in afterwards. With
 * disableOnceWatching, the zone deactivates itself once the text has been shown and the actor has
 * left.
 */
using UnityEngine;
using MelsaVex.VRSystem;

//TransitionCanvas

namespace MelsaVex.VRSystem
{
	public class SpecialInformation : MonoBehaviour 
	{
		[Header("Defined the text to set")]
		public TextAsset textFile;
		[Header("Disable it once the player see it")]
		public bool disableOnceWatching = false;
		private GuiImage TransitionBackGround;
		private NormalMaterial Icon;

		private string textToShow = "Empty file";
		private float weAreInsideTriggerCounter;
		private bool weHaveWatchedIt;


		void Awake()
		{
			if(GetComponent<Renderer>())
				GetComponent<Renderer>().enabled = false;

			if(textFile)
				textToShow = textFile.text;

			Icon = SystemFunctions.GetTransformInChildsByName(transform, "Icon").GetComponent<NormalMaterial>();
		}

		void OnTriggerStay(Collider col)
		{
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor)	
				if(col.gameObject == TotalHandler.Singleton.MainActor.gameObject)				
					weAreInsideTriggerCounter = 0.5f;
		}



		void Update()
		{
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor)	
			{				
				if(weAreInsideTriggerCounter > 0.0f)
				{
					if(NormalInformationHandler.Singleton)
					{
						NormalInformationHandler.Singleton.ShowSpecialInformation(textToShow, 0.25f);
						weHaveWatchedIt = true;
					}

					Icon.DecreaseFading(2.0f * Time.deltaTime);
				}
				else
				{
					if(disableOnceWatching && weHaveWatchedIt)
						gameObject.SetActive(false);
					else
						Icon.IncreaseFading(2.0f * Time.deltaTime);
				}

				weAreInsideTriggerCounter -= Time.deltaTime;

			}
		}
	}
}
