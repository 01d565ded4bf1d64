/*
 * Sets any Animator here to a random speed from 0.5 to 2.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class AnimationDesincronyzer : MonoBehaviour 
	{
		void Awake()
		{
			if(gameObject.GetComponent<Animator>())
				gameObject.GetComponent<Animator>().speed = Random.Range(0.5f, 2.0f);
		}
	}
}
