/*
 * Each Progress call adds one to a counter; Update copies it and completes at 12.
 */
using UnityEngine;

public class Achievement158 : BaseAchievement
{
	private static int m_count = 0;

	public Achievement158()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 12;
		m_count = 0;
	}

	public override void Update()
	{
		m_curProgress = m_count;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress()
	{
		++m_count;
	}
}
