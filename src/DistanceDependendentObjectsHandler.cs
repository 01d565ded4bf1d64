/*
 * Turns listed objects on or off each frame, depending on whether each is within its own
 * enablingDistance of the main actor. The static list is checked in index order, and it is cleared
 * when this handler is destroyed.
 */
using MelsaVex.VRSystem;

using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
	public class DistanceDependendentObjectsHandler : MonoBehaviour
	{
		public static List<DistanceDependantObject> distanceDependendentObjectList = new List<DistanceDependantObject>();

		void OnDestroy ()
		{
			distanceDependendentObjectList.Clear();
		}

		void Update()
		{
			for (int i = 0; i < distanceDependendentObjectList.Count; i++)
			{
				float distanceToPlayer = Vector3.Distance(TotalHandler.Singleton.MainActor.transform.position, distanceDependendentObjectList[i].transform.position);

				// The test is strict, so an object exactly at enablingDistance is turned off;
				// turned-off objects stay in the list and can be turned on again.
				distanceDependendentObjectList[i].gameObject.SetActive(distanceToPlayer < distanceDependendentObjectList[i].enablingDistance);
			}
		}
	}
}
