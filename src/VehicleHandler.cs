/*
 * Scene singleton that builds one TrafficHandler per waypoint container when traffic is enabled
 * and steps them in FixedUpdate. It also keeps the drivables registered through AddDrivable,
 * answers which one is near the human, and recounts the active ones each LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
	//----------------------------------------------------------------------------
	//  class <<VehicleHandler>>
	//----------------------------------------------------------------------------
	public class VehicleHandler : MonoBehaviour
	{
		public static VehicleHandler Singleton = null;
		
		public bool trafficCarsEnabled;

		public List<CarType> carPrefabList = new List<CarType>();
		public List<Transform> waypointContainerList = new List<Transform>();

		List<TrafficHandler> trafficHandlerList = new List<TrafficHandler>();
		List<DrivableType> totalDrivableList = new List<DrivableType>();
		int totalEnabledCars;

		//--------------------------
		void Awake ()
		{
			Singleton = this;
		}
		//--------------------------
		void Start ()
		{
			for (int i = 0; i < waypointContainerList.Count; i++) 
			{
				if (trafficCarsEnabled) trafficHandlerList.Add (new TrafficHandler(waypointContainerList[i], carPrefabList, false));
				// Hidden only after its handler is built, because construction finds the container
				// with GameObject.Find.
				waypointContainerList [i].gameObject.SetActive(false);
			}
		}
		//--------------------------
		public DrivableType GetVehicleNearMainHumanType ()
		{
			for (int i = 0; i < totalDrivableList.Count; i++) 
			{
				// Returns the first match in registration order.
				if (totalDrivableList [i].GetMainHumanTypeNear ()) return totalDrivableList [i];
			}
			return null;
		}
		//---------------------
		public void AddDrivable (DrivableType drivable)
		{
			totalDrivableList.Add (drivable);
		}
		//---------------------
		public int TotalEnabledCars {
			get { return totalEnabledCars; }
		}
		//-------------------------------
		void LateUpdate ()
		{
			// Recounted after each CheckActivation, so a read during Update sees the previous
			// frame's count.
			totalEnabledCars = 0;

			for (int i = 0; i < totalDrivableList.Count; i++) 
			{
				totalDrivableList [i].CheckActivation ();
				if(totalDrivableList[i].gameObject.activeSelf) totalEnabledCars ++;
			}
		}
		//-------------------
        void FixedUpdate()
        {
			for (int i = 0; i < trafficHandlerList.Count; i++) 
			{
				trafficHandlerList[i].UpdateCarPositions ();
			}
        }
        //-------------------------
	}
}
