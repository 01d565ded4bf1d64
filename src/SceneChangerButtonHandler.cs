/*
 * Starts a faded scene load from menu input: GoToNextSceneButton, Return or
 * BeginGameFromMenuButton, or R or RestartGameFromMenuButton for a restart. Once triggered, it
 * keeps requesting the TransitionCanvas fade every frame. At full fade, it sets the starting index
 * and loads a scene chosen through the savegame.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

//TransitionCanvas

namespace MelsaVex.VRSystem
{
	public class SceneChangerButtonHandler : MonoBehaviour 
	{
		[Header("Defined the scene name to change or leave 'SAME' if you want to use the same, but you must put a name")]
		public string sceneName;
		[Header("If you defined justLoadDefinedSceneName, it doesn't care the fact of the act one or not")]
		public bool justLoadDefinedSceneName;
		[Header("Desired starting index (more than -1)")]
		public int wantedStartingPoint = -1;

		private bool restartTheGame;
		private bool changeScene;
		private string finalNameToSow = string.Empty;


		void Awake()
		{
			//ever is activated because we want to be sure to know what savegame is loaded
			SavegamesHandler.LoadIfNotExists();

			if(GetComponent<Renderer>())
				GetComponent<Renderer>().enabled = false;

			finalNameToSow = sceneName;
		}

		void Update()
		{
			// Input is ignored after the first trigger, so a later restart key cannot change a
			// start that is already underway.
			if(!changeScene)
			{
				if(CrossPlatformInputManager.GetButton("GoToNextSceneButton"))
				{
					Debug.Log("Change scene");
					changeScene = true;
				}
				else if(Input.GetKey(KeyCode.Return) || CrossPlatformInputManager.GetButton("BeginGameFromMenuButton"))
				{
					Debug.Log("Change scene");
					changeScene = true;
				}
				else if(Input.GetKey(KeyCode.R) || CrossPlatformInputManager.GetButton("RestartGameFromMenuButton"))
				{
					Debug.Log("Change scene");
					changeScene = true;
					restartTheGame = true;
				}
			}

			if(TransitionCanvas.Singleton)
			{
				if(changeScene)
				{
					//fading must be finished
					TransitionCanvas.Singleton.NewTransition();
					if(TransitionCanvas.Singleton.Fading >= 1.0f)
					{
						// Clearing the request lets the persistent canvas fade back in after the
						// new scene loads.
						TransitionCanvas.Singleton.Reset();

						Debug.Log("Change scene to " + sceneName + " with starting point " + wantedStartingPoint);							
						StartingPoint.LAST_WANTED_INDEX = wantedStartingPoint;

						// This forces sceneName regardless of saved progress and stores it as the
						// last loaded scene.
						if(justLoadDefinedSceneName)
						{
							SavegamesHandler.Singleton.parameters.lastLoadedScene = sceneName;
							SavegamesHandler.Singleton.SaveConfig();

							UnityEngine.SceneManagement.SceneManager.LoadScene(SavegamesHandler.Singleton.parameters.lastLoadedScene);				
						}
						else if(SavegamesHandler.Singleton == null)
						{
								Debug.Log("WARNING -> There is no SavegamesHandler defined");
						}
						else
						{				
							// A first play or a restart overwrites the saved scene with sceneName;
							// otherwise the saved scene is kept. For example, with sceneName A and
							// saved scene C, Continue loads C and Restart loads A.
							if(SavegamesHandler.Singleton.parameters.lastLoadedScene == string.Empty || restartTheGame)
							{
								Debug.Log("First Play");
								SavegamesHandler.Singleton.parameters.lastLoadedScene = sceneName;
								SavegamesHandler.Singleton.SaveConfig();
							}
							else
							{
								Debug.Log("Continuing");
							}
								
							UnityEngine.SceneManagement.SceneManager.LoadScene(SavegamesHandler.Singleton.parameters.lastLoadedScene);
						}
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
