/*
 * Adds the damage passed to Progress; Update copies the running sum and completes when it reaches
 * 750.
 */
using UnityEngine;

public class Achievement168 : BaseAchievement
{
	private static float m_damage = 0;

	public Achievement168()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 750;
		m_damage = 0;
	}

	public override void Update()
	{
		m_curProgress = m_damage;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress(float _damage)
	{
		m_damage += _damage;
	}
}
