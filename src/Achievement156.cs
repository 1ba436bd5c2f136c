/*
 * Adds distance only while m_on is set, and completes at 15. Every weapon attack zeroes the
 * distance. A spear attack whose weapon carries a SpearCenter turns m_on on, and any other attack
 * type turns it off.
 */
using UnityEngine;

public class Achievement156 : BaseAchievement
{
	private static float m_distance = 0;
	private static bool m_on = false;

	public Achievement156()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 15;
		m_distance = 0;
		m_on = false;
	}

	public override void Update()
	{
		m_curProgress = m_distance;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress(float dst)
	{
		if (m_on)
			m_distance += dst;
	}

	public override void OnWeaponAttack(int type, GameObject weapon)
	{
		if (type == GameState.WFT_SPEAR &&
			weapon != null)
		{
			SpearCenter spear = weapon.GetComponent<SpearCenter>();
			// A spear attack whose weapon lacks a SpearCenter leaves m_on as it was.
			if (spear != null)
				m_on = true;
		}
		else
			m_on = false;

		m_distance = 0;
	}
}
