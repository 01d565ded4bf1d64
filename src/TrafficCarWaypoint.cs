/*
 * Each waypoint links to its next sibling, wrapping, so with three children index 2 links to index
 * 0.
 */
using UnityEngine;

public class TrafficCarWaypoint : MonoBehaviour {
    private TrafficCarWaypoint next;
	private void Start () {
        next = transform.parent.GetChild ((transform.GetSiblingIndex () + 1) % transform.parent.childCount).GetComponent<TrafficCarWaypoint> ();
	}
    public TrafficCarWaypoint Next { get { return next; } set { next = value; } }
    private void Update () {
	
	}
}
