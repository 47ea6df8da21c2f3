/*
 * Makes a civilian flee once delay seconds have passed: on foot toward DestinationPoint, or toward
 * its vehicle, which gets hasPassenger set on arrival; from then on the civilian is moved to the
 * vehicle's position each frame.
 */
using UnityEngine;

public class Civilian : MonoBehaviour {
	public bool EscapeOnVehicle;
	public VehicleControl _releventVehicle;
	public Transform DestinationPoint;
	public float delay;
	float runSpeed = 3f;
	bool escaping;

	void Start() {
		Invoke("escape", delay);
	}

	void escape() {
		escaping = true;
	}

	void Update() {
		if (EscapeOnVehicle && _releventVehicle.hasPassenger) {
			transform.position = _releventVehicle.transform.position;
		} else if (escaping) {
			Vector3 target = EscapeOnVehicle ? _releventVehicle.transform.position : DestinationPoint.position;
			transform.position = Vector3.MoveTowards(transform.position, target, runSpeed * Time.deltaTime);
			if (EscapeOnVehicle && transform.position.Equals(target)) {
				_releventVehicle.hasPassenger = true;
			}
		}
	}
}
