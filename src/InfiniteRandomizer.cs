/*
 * Manages one pooled lane segment of the endless runner. Awake finds each Zone_1 to Zone_N child's
 * RandomObjects holder, hides its children, passes the lane index to any MovableObject and rolls
 * which child shows. UpdatePosition moves the segment ahead by the whole pool length once the
 * actor has passed it by more than one spacing. It then re-rolls the random objects, the lane's
 * obstacle gaps and every MovableObject.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
public class InfiniteRandomizer : MonoBehaviour
{
    int laneIndex = 0;
    List<Transform> RandomObjectZoneList = new List<Transform>();

    /// <summary>
    /// Also hands the lane to the MovableObject children, since Instantiate has already run Awake.
    /// </summary>
    public int LaneIndexForInfiniteRandomizer { set { laneIndex = value; foreach (MovableObject movable in GetComponentsInChildren<MovableObject>(true)) movable.LaneIndexForMovableObject = value; } }

    void Awake()
    {
        if (RandomObjectZoneList.Count <= 0)
        {
            for (int i = 0; i < InfiniteSceneHandler.ZONE_NUMBER; i++)
            {
                string zoneString = "Zone_" + (i + 1);
                Transform zone = SystemFunctions.GetTransformInChildsByName(transform, zoneString);
                if (zone)
                {
                    Transform randomObjectInZone = SystemFunctions.GetTransformInChildsByName(zone, "RandomObjects");
                    if (randomObjectInZone)
                    {
                        RandomObjectZoneList.Add(randomObjectInZone);
                        for (int j = 0; j < randomObjectInZone.childCount; j++)
                        {
                            randomObjectInZone.GetChild(j).gameObject.SetActive(false);
                            if (randomObjectInZone.GetChild(j).GetComponent<MovableObject>())
                            {
                                randomObjectInZone.GetChild(j).GetComponent<MovableObject>().LaneIndexForMovableObject = laneIndex;
                            }
                        }
                        // This runs after each zone is added, so earlier zones are re-rolled, and
                        // only the last call sees every zone.
                        Randomize();
                    }
                    else
                    {
                        Debug.Log("Warning -> there is no RandomObjects in " + zoneString + " in " + gameObject.name);
                    }
                }
                else
                {
                    Debug.Log("Warning -> there is no " + zoneString + " in " + gameObject.name);
                }

            }
        }

    }

    public void UpdatePosition(int poolingSize, float distanceBetweenObjects, bool showDebug)
    {

        Vector3 pos = transform.position;

        float distanceToActor = TotalHandler.Singleton.MainActor.transform.position.z - pos.z;
        // Example: with the segment at z 100, the actor at z 130 and a spacing of 20, this gives
        // 10, so a pool of 5 moves the segment to z 200.
        float distanceToRepositioning = distanceToActor - distanceBetweenObjects;
        if (distanceToRepositioning >= 0)
        {
            if (showDebug) Debug.Log("obstacleLaneReposition A");
            pos.z += (poolingSize * distanceBetweenObjects);
            transform.position = pos;

            if (showDebug) Debug.Log("obstacleLaneReposition B");
            Randomize();
            // The gap pass runs after Randomize and only on segments that carry
            // FirstObstacleOfTheLane.
            if (GetComponent<FirstObstacleOfTheLane>())
            {
                GetComponent<FirstObstacleOfTheLane>().SecureOneWayToGo();
            }
            foreach (MovableObject movable in GetComponentsInChildren<MovableObject>())
            {
                movable.ResetMovable();
            }
        }
    }

    public void Randomize(){
        if(InfiniteSceneHandler.Singleton){
            for (int i = 0; i < RandomObjectZoneList.Count; i++)
            {
                // a is a random child index from 0 to childCount-1, and a zone with no children
                // skips the inner loop.
                int a = Random.Range(0, RandomObjectZoneList[i].childCount);
                for(int j = 0; j < RandomObjectZoneList[i].childCount; j++){
                    // List entry i is zero-based while actualSceneType is one-based, so scene type
                    // 2 shows one random child of the second entry and hides every child in all
                    // other entries.
                    RandomObjectZoneList[i].GetChild(j).gameObject.SetActive(i == InfiniteSceneHandler.Singleton.actualSceneType - 1 &&  j == a);
                }
            }
        }else{
            Debug.Log("Warning: There is no InfiniteSceneHandler defined");
        }
    }

}
}
