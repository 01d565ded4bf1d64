/*
 * Invisible marker with an index; static LAST_WANTED_INDEX carries the requested index across
 * loads.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class StartingPoint : MonoBehaviour 
	{
		public static int LAST_WANTED_INDEX = -1;
		public int index;
		public float targetRotation = 90.0f;


		void Awake()
		{
			GetComponent<Renderer>().enabled = false;
		}
	}
}
