/*
 * Holds one weapon's price and stats, set per menu weapon.
 */
using UnityEngine;

public class weaponDetails : MonoBehaviour {
	public int price;
	public float Damage, Range, ClipSize, ReloadTime;
}
