using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

//TransitionCanvas

namespace MelsaVex.VRSystem
{
	public class SceneChanger : MonoBehaviour 
	{
		[Header("Defined the scene name to change or leave 'SAME' if you want to use the same, but you must put a name")]
		public string sceneName;
		[Header("Defined the scene name to change or leave 'SAME' if you want to use the same, but you must put a name")]
		public string nameToShow = "SAME";
		[Header("Desired starting index (more than -1)")]
		public int wantedStartingPoint = -1;
		[Header("Volume value")]
		public float volume = 0.5f;
		[Header("Clip to play when teleportation")]
		public AudioClip TransitionSound;
		[Header("Scene changer is opened when start")]
		public bool opened = true;
		private NormalMaterial Icon;

		private float weAreInsideTriggerCounter;
		private bool changeScene;


		void Awake()
		{
			GetComponent<Renderer>().enabled = false;

			finalNameToSow = sceneName;
			if(nameToShow != "SAME")
				finalNameToSow = nameToShow;

			Icon = SystemFunctions.GetTransformInChildsByName(transform, "Icon").GetComponent<NormalMaterial>();
		}

		void OnTriggerStay(Collider col)
		{
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor)	
				if(col.gameObject == TotalHandler.Singleton.MainActor.gameObject)				
				{
					weAreInsideTriggerCounter = 0.5f;
					TotalHandler.Singleton.EnableActionButton();
				}
		}
		#region private
		private string finalNameToSow = string.Empty;
		#endregion

		void Update()
		{
			if(TotalHandler.Singleton && TotalHandler.Singleton.MainActor)	
			{				
				if(weAreInsideTriggerCounter > 0.0f)
				{
					if(NormalInformationHandler.Singleton)
						NormalInformationHandler.Singleton.ShowBasicInformation("Press ACTION to " + finalNameToSow, 0.25f);

					if(opened)
					{
						bool weHaveToChangeScene = false;
						#if UNITY_ANDROID || UNITY_IPHONE || MOBILE_INPUT
						if(CrossPlatformInputManager.GetButton("ActionButton"))
						{
							changeScene = true;
							weHaveToChangeScene = true;		
						}
						#else
						if(CrossPlatformInputManager.GetButton("ActionButton"))
						{
							changeScene = true;
							weHaveToChangeScene = true;		
						}
						#endif

						if(weHaveToChangeScene)
						{							
							if(TransitionSound && SpecialMusicAndEffectsHandler.Singleton)
								SpecialMusicAndEffectsHandler.Singleton.PlayShoot(TransitionSound, volume);
						}
					}
						
					Icon.DecreaseFading(2.0f * Time.deltaTime);
				}
				else
					Icon.IncreaseFading(2.0f * Time.deltaTime);

				weAreInsideTriggerCounter -= Time.deltaTime;

				if(TransitionCanvas.Singleton)
				{
					if(changeScene)
					{
						//fading must be finished
						TransitionCanvas.Singleton.NewTransition();
						if(TransitionCanvas.Singleton.Fading >= 1.0f)
						{
							TransitionCanvas.Singleton.Reset();

							Debug.Log("Change scene to " + sceneName + " with starting point " + wantedStartingPoint);							
							StartingPoint.LAST_WANTED_INDEX = wantedStartingPoint;				

							SavegamesHandler.Singleton.parameters.lastLoadedScene = sceneName;
							SavegamesHandler.Singleton.SaveConfig();

							//simple
							UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);											
						}
					}
				}
				else
				{
					Debug.Log("WARNING -> There is no  TransitionCanvas defined");
				}
			}
		}
	}
}
