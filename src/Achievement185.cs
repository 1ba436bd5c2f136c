/*
 * Progress adds the given int, which may be negative, to a counter; Update copies it and completes
 * at eight.
 */
using UnityEngine;

public class Achievement185 : BaseAchievement
{
	private static int m_count = 0;

	public Achievement185()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 8;
		m_count = 0;
	}

	public override void Update()
	{
		m_curProgress = m_count;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress(int val)
	{
		m_count += val;
	}
}
