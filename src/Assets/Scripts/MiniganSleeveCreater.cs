/*
 * Forwards a sleeve-spawn request to the minigun component on the grandparent object, preferring
 * MiniganFake over HM_Minigun; Start must run before Create.
 */
using UnityEngine;

public class MiniganSleeveCreater : MonoBehaviour
{
	private MiniganFake minigan;
	private HM_Minigun m_hmMinigun;

	private void Start()
	{
		minigan = transform.parent.parent.gameObject.GetComponent<MiniganFake>();
		m_hmMinigun = transform.parent.parent.gameObject.GetComponent<HM_Minigun>();
	}

	public void Create()
	{
		if (minigan)
		{
			minigan.CreateSleeve();
		}
		else if (m_hmMinigun)
		{
			m_hmMinigun.CreateSleeve();
		}
	}
}
