/*
 * Each Progress call adds one to a counter; Update copies it and completes at three.
 */
using UnityEngine;

public class Achievement192 : BaseAchievement
{
	private static int m_parts = 0;

	public Achievement192()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 3;
		m_parts = 0;
	}

	public override void Update()
	{
		m_curProgress = m_parts;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress()
	{
		++m_parts;
	}
}
