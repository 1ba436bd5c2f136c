/*
 * Forwards door animation events to the parent WeaponHider's DoorsClosed and DoorsOpened.
 */
using UnityEngine;

public class WeaponHiderDoors : MonoBehaviour {

	public void DoorsClosed () {
		transform.parent.GetComponent<WeaponHider> ().DoorsClosed ();
	}

	public void DoorsOpened () {
		transform.parent.GetComponent<WeaponHider> ().DoorsOpened ();
	}
}
