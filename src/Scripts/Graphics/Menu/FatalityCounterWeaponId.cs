/*
 * Tags a count label with its weapon id and sets its draw order.
 */
using UnityEngine;

public class FatalityCounterWeaponId : MonoBehaviour
{
	public int m_weaponId;

	private void Awake()
	{
		Renderer component = base.GetComponent<MeshRenderer>();
		component.sortingLayerName = "Back";
		component.sortingOrder = 9;
	}
}
