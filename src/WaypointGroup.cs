/*
 * Holds the ordered points that an AI patrol loops through.
 */
using UnityEngine;

public class WaypointGroup : MonoBehaviour {
	public Transform[] waypoints;
}
