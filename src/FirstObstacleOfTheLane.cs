/*
 * Keeps the obstacles registered for a lane. SecureOneWayToGo activates them all, turns one random
 * obstacle off so that a gap exists, then turns each off with a 50% chance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
	public class FirstObstacleOfTheLane : MonoBehaviour
	{
		List<GameObject> obstacleList = new List<GameObject>();

		public void AddObstacleToTheLane(GameObject obstacle){
			obstacleList.Add(obstacle);
		}

		public void SecureOneWayToGo(){
			for(int i = 0; i < obstacleList.Count; i++){
				obstacleList[i].SetActive(Random.Range(0,100) < 1000);
			}
			// An empty list throws here, since Random.Range(0,0) returns 0 and index 0 is out of
			// range.
			obstacleList[Random.Range(0,obstacleList.Count)].SetActive(false);
			for(int i = 0; i < obstacleList.Count; i++){
				if(Random.Range(0,100) < 50) obstacleList[i].SetActive(false); 
			}
		}

	}
}
