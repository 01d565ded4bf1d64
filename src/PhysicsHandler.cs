/*
 * Exposes two physics materials set in the Inspector through a static Singleton set in Awake.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class PhysicsHandler : MonoBehaviour {

		public static PhysicsHandler Singleton = null;

		[SerializeField] public PhysicMaterial FrictionLessPhyMaterial;	
		[SerializeField] public PhysicMaterial MetalPhyMaterial;	

		// Use this for initialization
		void Awake () {
			Singleton = this;
		}
	}
}
