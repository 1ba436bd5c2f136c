/*
 * Adds the damage passed to Progress and completes when the total reaches 3999; negative amounts
 * lower the total.
 */
using UnityEngine;

public class Achievement140 : BaseAchievement
{
	private static float m_damage = 0;

	public Achievement140()
	{
	}

	public override void Init()
	{
		m_damage = 0;
		m_curProgress = 0;
		m_maxProgress = 3999;
	}

	public override void Update()
	{
		m_curProgress = m_damage;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress(float damage)
	{
		m_damage += damage;
	}
}
