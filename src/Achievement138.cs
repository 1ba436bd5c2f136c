/*
 * Complete sets m_time straight to 2, exactly the maximum, so the next Update copies that value
 * and marks completion.
 */
using UnityEngine;

public class Achievement138 : BaseAchievement
{
	private static float m_time = 0;

	public Achievement138()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 2;
		m_time = 0;
	}

	public override void Update()
	{
		m_curProgress = m_time;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Complete()
	{
		m_time = 2f;
	}
}
