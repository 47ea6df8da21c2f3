/*
 * Drives the vehicle at 8 units a second toward DestinationPoint once a passenger has boarded.
 */
using UnityEngine;

public class VehicleControl : MonoBehaviour {
	public Transform DestinationPoint;
	public bool hasPassenger;
	float driveSpeed = 8f;

	void Update() {
		if (hasPassenger && DestinationPoint) {
			transform.position = Vector3.MoveTowards(transform.position, DestinationPoint.position, driveSpeed * Time.deltaTime);
		}
	}
}
