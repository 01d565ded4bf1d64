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
			Cursor.visible = false;
		}

		void Update()
		{
			HandleCursor();
		}
	}
}
