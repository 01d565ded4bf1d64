/*
 * Every frame, while TotalHandler.Singleton exists, passes this object's DrivableType component to
 * its EnterADrivable method.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class DrivableForcer : MonoBehaviour {

		public DrivableForcer() {
		}

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
			if (TotalHandler.Singleton) {
				TotalHandler.Singleton.EnterADrivable (this.gameObject.GetComponent<DrivableType> ());
			}
		}
	}
}
