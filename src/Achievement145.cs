/*
 * Each Progress call adds one to a static counter; Update copies the count and completes at 50 or
 * more.
 */
using UnityEngine;

public class Achievement145 : BaseAchievement
{
	private static int m_minesExploded = 0;

	public Achievement145()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 50;
		m_minesExploded = 0;
	}

	public override void Update()
	{
		m_curProgress = m_minesExploded;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress()
	{
		++m_minesExploded;
	}
}
