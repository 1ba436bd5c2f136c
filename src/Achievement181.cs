/*
 * Each Progress call adds one to a counter; Update copies it and completes at four.
 */
using UnityEngine;

public class Achievement181 : BaseAchievement
{
	private static int m_count = 0;

	public Achievement181()
	{
	}

	public override void Init()
	{
		m_count = 0;
		m_curProgress = 0;
		m_maxProgress = 4;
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
