/*
 * Counts calls to the static Progress in a shared counter; Update copies it into m_curProgress and
 * marks completion once three are reached.
 */
using UnityEngine;

public class Achievement132 : BaseAchievement
{
	private static int m_gravityActivations = 0;

	public Achievement132()
	{
	}

	public override void Init()
	{
		m_gravityActivations = 0;
		m_curProgress = 0;
		m_maxProgress = 3;
	}

	public override void Update()
	{
		m_curProgress = m_gravityActivations;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress()
	{
		++m_gravityActivations;
	}
}
