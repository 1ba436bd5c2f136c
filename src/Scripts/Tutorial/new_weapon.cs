/*
 * Asks the parent NewWeapons to remove its first listed notice.
 */
using UnityEngine;

public class new_weapon : MonoBehaviour
{
	public void HideMe()
	{
		transform.parent.gameObject.GetComponent<NewWeapons>().HideLastWeapon();
	}
}
