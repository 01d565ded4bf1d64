/*
 * Shows either the start option or the continue and restart options, depending on whether the
 * savegame records a last loaded scene.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class MainMenuHandler : MonoBehaviour 
	{
		private Transform StartOption;
		private Transform ContinueOption;
		private Transform RestartOption;

		void Start()
		{
			StartOption	 = SystemFunctions.GetTransformInChildsByName(transform, "StartOption");
			ContinueOption = SystemFunctions.GetTransformInChildsByName(transform, "ContinueOption");
			RestartOption = SystemFunctions.GetTransformInChildsByName(transform, "RestartOption");
		}

		void Update()
		{
			// This is repeated each frame so the savegame exists before its parameters are read;
			// an empty lastLoadedScene means there is no progress yet.
			SavegamesHandler.LoadIfNotExists();

			bool canWeUseContinue = SavegamesHandler.Singleton.parameters.lastLoadedScene != string.Empty;

			StartOption.gameObject.SetActive(!canWeUseContinue);
			ContinueOption.gameObject.SetActive(canWeUseContinue);
			RestartOption.gameObject.SetActive(canWeUseContinue);
		}
	}
}
