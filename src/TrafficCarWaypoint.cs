using UnityEngine;

public class TrafficCarWaypoint : MonoBehaviour {
    private TrafficCarWaypoint next;
	private void Start () {
	
	}
    public TrafficCarWaypoint Next { get { return next; } set { next = value; } }
    private void Update () {
	
	}
}
