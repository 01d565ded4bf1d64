/*
 * Loads a fixed scene after a countdown, or sooner on Return or a mouse click once two seconds
 * have passed. When the countdown ends, it asks the shared TransitionCanvas to fade out. It then
 * waits for a full fade and for this object's AudioSource to stop playing. Finally it records the
 * starting index and scene in the savegame and loads the scene.
 */
using UnityEngine;

//TransitionCanvas

namespace MelsaVex.VRSystem
{
	public class AutomaticSceneChanger : MonoBehaviour 
	{
		[Header("Defined the scene name to change")]
		public string sceneName;
		[Header("Desired starting index (more than -1)")]
		public int wantedStartingPoint = -1;
		[Header("Time before going to the next stage")]
		public float timeBeforeEnd;
		private bool changeScene;


		void Awake()
		{
			//ever is activated because we want to be sure to know what savegame is loaded
			SavegamesHandler.LoadIfNotExists();

			if(GetComponent<Renderer>())
				GetComponent<Renderer>().enabled = false;

			finalNameToSow = sceneName;
		}

		#region private
		//minimum time to be watching this image (up and down) before autocomplete
		private float minimunTimeShowing = 2.0f;
		private string finalNameToSow = string.Empty;
		#endregion

		void Update()
		{
			// This is computed before the skip input and the subtraction at the end, so a skip
			// sets timeBeforeEnd to zero and takes effect on the next frame.
			changeScene = (timeBeforeEnd <= 0.0f);

			if(Input.GetKey(KeyCode.Return) || Input.GetMouseButton(0))
				if(minimunTimeShowing <= 0.0f)
				timeBeforeEnd = 0.0f;	

			if(changeScene)
			{
				if(TransitionCanvas.Singleton && changeScene)
				{
					//fading must be finished
					TransitionCanvas.Singleton.NewTransition();
					if(TransitionCanvas.Singleton.Fading >= 1.0f)
					{
						//while the audio is not finished
						GetComponent<AudioSource>().enabled = true;
						if(!GetComponent<AudioSource>().isPlaying)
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
			}

			timeBeforeEnd -= Time.deltaTime;
			minimunTimeShowing -= Time.deltaTime;
		}


	}
}
