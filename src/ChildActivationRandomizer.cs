/*
 * Each time it is enabled, switches every child on or off independently, treating
 * activationProbability as a percent: integer Random.Range gives 0 to 99, so 30 means a 30%
 * chance.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class ChildActivationRandomizer : MonoBehaviour
	{
		public float activationProbability;

		void OnEnable(){
			for(int i = 0; i < transform.childCount; i++){
				transform.GetChild(i).gameObject.SetActive(Random.Range(0, 100) < activationProbability);
			}
		}

	}
}
