/*
 * Single persistent fade overlay: while a transition is requested it shows the canvas and raises
 * the background image's fading each frame. Otherwise it lowers the fading and hides the canvas at
 * zero.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class TransitionCanvas : MonoBehaviour 
	{
		public static TransitionCanvas Singleton = null;
		private GuiImage TransitionBackGround;

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			if(Singleton)
				DestroyImmediate(gameObject);
			else
			{
				Singleton = this;
				TransitionBackGround = SystemFunctions.GetTransformInChildsByName(transform, "TransitionBackGround").GetComponent<GuiImage>();
			}
		}

		public float Fading
		{
			get{ return TransitionBackGround.Fading; }
		}

		public void Reset()
		{
			newTransition = false;
		}

		/// <summary>
		/// Scene changers call this every frame while waiting and read Fading until it reaches 1;
		/// Reset then lets the fade reverse.
		/// </summary>
		public void NewTransition()
		{
			newTransition = true;
		}

		private bool newTransition;

		public void Update()
		{
			if(newTransition)
			{
				GetComponent<Canvas>().enabled = true;
				TransitionBackGround.IncreaseFading(Time.deltaTime);
			}
			else
			{
				TransitionBackGround.DecreaseFading(Time.deltaTime);
				if(TransitionBackGround.Fading <= 0.0f)
					GetComponent<Canvas>().enabled = false;
			}
		}
	}
}
