/*
 * Moves a rigidbody car toward the waypoint after its current one, turning it smoothly while
 * keeping its vertical velocity so gravity still acts. The current waypoint is replaced by any
 * other waypoint trigger the car overlaps, or set directly, which also teleports the car. Touching
 * the main actor halts steering until Restore or UpdatePosition(true).
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
public class TrafficCarType : MonoBehaviour {
    private CarType carType;
    private bool updateAllowed = true;
    private TrafficCarWaypoint actualWaypoint;

    public TrafficCarWaypoint ActualWaypoint {
        set {
            actualWaypoint = value;
            transform.position = actualWaypoint.transform.position;
        }
    }

    public CarType CarType { set { carType = value; } }

    private void OnCollisionEnter (Collision col) {
        if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor.gameObject == col.gameObject) {
            NewFakeCollision ();
        }
    }
	public void NewFakeCollision () {
        updateAllowed = false;
    }
    public void Restore () {
        updateAllowed = true;
    }
    private void OnTriggerStay (Collider col) {
        TrafficCarWaypoint wy = col.GetComponent<TrafficCarWaypoint> ();
        // A different waypoint replaces the current one; with none set, any is accepted.
        if (wy && (!actualWaypoint || wy.gameObject != actualWaypoint.gameObject)) {
            actualWaypoint = wy;
        }
    }
    public void UpdatePosition (bool onEnable) {
        if (onEnable) {
            updateAllowed = true;
        }
        if (actualWaypoint && updateAllowed) {
            Rigidbody rb = GetComponent<Rigidbody> ();
            Vector3 destination = actualWaypoint.Next.transform.position;
            // Flattening the target's height keeps the direction horizontal.
            destination.y = transform.position.y;
            Vector3 dir = (destination - transform.position).normalized;

            float origVelocity = rb.velocity.y;
            // With a fixedDeltaTime of 0.02 this gives 40 units per second, regardless of frame
            // rate.
            Vector3 vel = 2000f * dir * Time.fixedDeltaTime;
            vel.y = origVelocity;
            rb.velocity = vel;

            if (onEnable) {
                rb.rotation = Quaternion.LookRotation (dir);
            }
            else if (dir != Vector3.zero) {
                rb.rotation = Quaternion.Lerp (rb.rotation, Quaternion.LookRotation (dir), 4f * Time.deltaTime);
            }
        }
    }
	private void Update () {
        UpdatePosition (false);
    }
}
}
