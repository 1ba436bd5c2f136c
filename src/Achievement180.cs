/*
 * Adds the damage passed to Progress; Update copies the sum and completes at 300 or more.
 */
using UnityEngine;

public class Achievement180 : BaseAchievement
{
	private static float m_damage = 0;

	public Achievement180()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 300;
		m_damage = 0;
	}

	public override void Update()
	{
		m_curProgress = m_damage;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress(float dmg)
	{
		m_damage += dmg;
	}
}
