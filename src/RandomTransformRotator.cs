/*
 * Restores the local rotation captured in Awake each time the object is enabled.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class RandomTransformRotator : MonoBehaviour 
	{
		private Quaternion originalRotation;

		void Awake()
		{
			originalRotation = transform.localRotation;
		}

		void OnEnable()
		{
			transform.localRotation = originalRotation;
		}
	}
}
