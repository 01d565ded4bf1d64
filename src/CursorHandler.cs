/*
 * Keeps one instance across scene loads and hides the system cursor on creation and every frame.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class CursorHandler : MonoBehaviour 
	{
		public static CursorHandler Singleton = null;

		void Awake()
		{			
			// This is called before the duplicate check, so the first instance persists and later
			// copies are destroyed immediately.
			DontDestroyOnLoad(gameObject);
			if(Singleton)
				DestroyImmediate(gameObject);
			else
			{
				Singleton = this;
				HandleCursor();
			}
		}

		void HandleCursor()
		{
			bool weAreInsideShop = SystemDefines.WE_ARE_ON_SHOPPING || SystemDefines.WE_ARE_ON_SELECTING_WEAPON || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu";

			Cursor.visible = false;
		}

		void Update()
		{
			HandleCursor();
		}
	}
}
