/*
 * When any drivable enters, repairs that vehicle's VehicleDamage, adds 50 health to the main actor
 * and hides this repairer until something such as BulletTimeZone reactivates it. Needs
 * InfiniteSceneHandler present.
 */
using UnityEngine;

using VacuumShaders.CurvedWorld;


namespace MelsaVex.VRSystem
{
public class CarReparer : MonoBehaviour {



	void OnTriggerEnter (Collider col) {
	
		DrivableType _drivableType = SystemFunctions.GetParentDrivableType(col.transform);

		if (_drivableType != null && InfiniteSceneHandler.Singleton != null && TotalHandler.Singleton != null && TotalHandler.Singleton.MainActor != null)
		{
			VehicleDamage _vehicleDamage = _drivableType.GetComponent<VehicleDamage>();
			if (_vehicleDamage != null)
			{
				// se lo esta reparando
				_vehicleDamage.Repair();
			}
			TotalHandler.Singleton.MainActor.Health += 50.0f;
			this.gameObject.SetActive(false);
		}
	}
}

}
