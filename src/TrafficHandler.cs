/*
 * Builds a closed traffic route from numbered waypoint children of a named scene object, spawns
 * one car per waypoint from random prefabs and spaces them evenly along a spline. Each
 * UpdateCarPositions call, made by VehicleHandler from FixedUpdate, advances every car's
 * SplineCounter at a speed that ramps up to vehicleSpeed, wraps it around the loop and places and
 * turns the car directly.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
	//----------------------------------------------------------------------------
	//  class <<TrafficHandler>>
	//----------------------------------------------------------------------------
	public class TrafficHandler
	{
        public float rotationSpeed = 2000f;
        public float vehicleSpeed = 20f;

		List<Transform> carWaypointList = new List<Transform>();
		List<DrivableType> trafficCarList = new List<DrivableType> ();

		int updateCounter;
		bool reverse;

		GameObject mainWaypointContainer;
		float actualVehicleSpeed;

		BasicSpline mainSplineFunction;

		//--------------------
		public TrafficHandler (Transform waypointContainer, List<CarType> prefabList, bool reverse)
		{
			this.reverse = reverse;

			mainSplineFunction = new BasicSpline ();

			FindCarWaypoints (waypointContainer, prefabList);
		}
		//---------------
		void FindCarWaypoints (Transform waypointContainer, List<CarType> prefabList)
		{
			// GameObject.Find returns only active objects, which is why VehicleHandler hides the
			// container only after building this handler.
			mainWaypointContainer = GameObject.Find(waypointContainer.name);

			if (mainWaypointContainer)
			{
				// Numbering starts at 1 and stops at the first gap: children Waypoint_1,
				// Waypoint_2 and Waypoint_4 yield two waypoints.
				int count = 1;
				bool finished = false;
				while (!finished)
				{
					Transform waypoint = SystemFunctions.GetTransformInChildsByName (mainWaypointContainer.transform, "Waypoint_" + count);
					
					if (waypoint)
					{
						carWaypointList.Add (waypoint);
						waypoint.gameObject.SetActive (false);
						count ++;
					}
					else finished = true;
				}
				
				if (reverse)
				{
					List<Transform> tempList = new List<Transform>();

					for (int i = carWaypointList.Count - 1; i >= 0; i--) 
					{
						tempList.Add (carWaypointList [i]);
					}
					carWaypointList.Clear ();

					for (int i = 0; i < tempList.Count; i++) 
					{
						carWaypointList.Add (tempList [i]);
					}
				}

				GameObject trafficObj = SystemFunctions.GenerateNewRootGameObject ("Traffic");

				for (int i = 0; i < carWaypointList.Count; i++) 
				{
                    mainSplineFunction.AddPoint(carWaypointList[i].position, false);
				}

                // Repeating the first waypoint at the end closes the route into a loop; with no
                // Waypoint_1 the list is empty and this index throws.
                mainSplineFunction.AddPoint(carWaypointList[0].position, true);

				int max = carWaypointList.Count;
				for (int i = 0; i < max; i++) 
				{
					int rand = Random.Range(0, prefabList.Count);
					GameObject carObj = Object.Instantiate (prefabList[rand].gameObject);
					carObj.name = prefabList[rand].name;

                    DrivableType carType = carObj.GetComponent<DrivableType>();
                    // Component.name sets the GameObject name, replacing the prefab name set
                    // above; a container named Route gives Route_traffic_1.
                    carType.name = waypointContainer.name + "_traffic_" + (i + 1);
					carType.TrafficHandler = this;
                    carType.Restore(carWaypointList[i].position);
                    carType.DrivingEnabled(false);
                    // Kinematic so physics does not push the car; UpdateCarPositions places it
                    // directly.
                    carType.GetComponent<Rigidbody>().isKinematic = true;

					trafficCarList.Add (carType);
                }
			}

            // Spreads cars evenly: a 400-unit loop with 8 waypoints gives 50, so cars start at 0,
            // 50, up to 350.
            float vehicleSplineSeparation = mainSplineFunction.TotalLength / carWaypointList.Count;
			for (int i = 0; i < trafficCarList.Count; i++) 
			{
				trafficCarList[i].SplineCounter = vehicleSplineSeparation * i;
			}
		}
		//------------------
		public void UpdateCarPositions ()
		{
            if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
            {
                // Ramps up from zero by vehicleSpeed per second, so with 20 the cars reach full
                // speed after one second and then hold it.
                actualVehicleSpeed += vehicleSpeed * Time.deltaTime;
                if(actualVehicleSpeed >= vehicleSpeed) actualVehicleSpeed = vehicleSpeed;

                for (int i = 0; i < trafficCarList.Count; i++)
                {
                    DrivableType carType = trafficCarList[i];

                    carType.SplineCounter += actualVehicleSpeed * Time.deltaTime;
                    // Wraps by one loop length, so on a 400 loop 401.2 becomes 1.2; the counter
                    // advances even for the car the player is in.
                    if(carType.SplineCounter > mainSplineFunction.TotalLength) carType.SplineCounter = carType.SplineCounter - mainSplineFunction.TotalLength;

                    if (carType && TotalHandler.Singleton.MainActor.gameObject != carType.gameObject)
                    {
                        Vector3 targetPosition = mainSplineFunction.GetPoint(carType.SplineCounter);

                        if (carType.LastFloorYPosition != 9999f) targetPosition.y = carType.LastFloorYPosition;
                        carType.RealPosition = targetPosition;

                        // Only horizontal change is tested, but the facing follows full 3D motion;
                        // Slerp with t = 20 × deltaTime, e.g. 0.4 at a 0.02 s step, closes 40% of
                        // the remaining angle.
                        Vector3 direction = new Vector3(carType.PreviousPosition.x, carType.RealPosition.y, carType.PreviousPosition.z) - carType.RealPosition;

                        if (direction != Vector3.zero)
                        {
                            Vector3 backUpPosition = (carType.RealPosition - carType.PreviousPosition);
                            backUpPosition.Normalize ();

                            Quaternion target = Quaternion.LookRotation(backUpPosition);
                            carType.transform.rotation = Quaternion.Slerp(carType.transform.rotation, target, Time.deltaTime * 20f);
                        }

                        // Stored before moving, so the next step's heading comes from this step's
                        // motion.
                        carType.PreviousPosition = carType.transform.position;

                        carType.transform.position = carType.RealPosition;
                    }
                }
            }
		}	
	}
}
