/*
 * Each Progress call adds one to a counter; Update copies it and completes at eight.
 */
using UnityEngine;

public class Achievement169 : BaseAchievement
{
	private static int m_bolts = 0;

	public Achievement169()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 8;
		m_bolts = 0;
	}

	public override void Update()
	{
		m_curProgress = m_bolts;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress()
	{
		m_bolts++;
	}
}
