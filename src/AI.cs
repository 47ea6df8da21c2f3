/*
 * Walks a patrolling enemy at 2 units a second through its WaypointGroup's points in order,
 * looping back to the first after the last.
 */
using UnityEngine;

public class AI : MonoBehaviour {
	public bool walkOnPatrol;
	public WaypointGroup waypointGroup;
	float walkSpeed = 2f;
	int waypointIndex;

	void Update() {
		if (walkOnPatrol && waypointGroup) {
			Vector3 target = waypointGroup.waypoints[waypointIndex].position;
			transform.position = Vector3.MoveTowards(transform.position, target, walkSpeed * Time.deltaTime);
			if (transform.position.Equals(target)) {
				waypointIndex = (waypointIndex + 1) % waypointGroup.waypoints.Length;
			}
		}
	}
}
