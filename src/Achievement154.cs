/*
 * Counts distinct wheels hit in a row, completing at four. Progress appends each wheel, but a
 * wheel already in the list clears it first: wheels A, B, A leave a count of 1. Attacks other than
 * gate or wheel also clear the chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement154 : BaseAchievement
{
	private static List<GameObject> m_wheels = new List<GameObject>();

	public Achievement154()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 4;
		m_wheels.Clear();
	}

	public override void Update()
	{
		m_curProgress = m_wheels.Count;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	public override void OnWeaponAttack(int type, GameObject weapon)
	{
		if (type != GameState.WFT_GATE &&
			type != GameState.WFT_WHEEL)
			m_wheels.Clear();
	}

	static public void Progress(GameObject wheel)
	{
		if (m_wheels.Contains(wheel))
			m_wheels.Clear();
		m_wheels.Add(wheel);
	}
}
