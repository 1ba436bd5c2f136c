/*
 * Each Progress call adds one to a counter; Update copies it and completes once four are reached.
 */
using UnityEngine;

public class Achievement150 : BaseAchievement
{
	private static int m_hooksCount = 0;

	public Achievement150()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 4;
		m_hooksCount = 0;
	}

	public override void Update()
	{
		m_curProgress = m_hooksCount;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress()
	{
		++m_hooksCount;
	}
}
