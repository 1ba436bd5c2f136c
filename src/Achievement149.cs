/*
 * Adds each distance passed to Progress; Update copies the sum into m_curProgress and completes at
 * 20 or more.
 */
using UnityEngine;

public class Achievement149 : BaseAchievement
{
	private static float m_distance = 0;

	public Achievement149()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 20;
		m_distance = 0;
	}

	public override void Update()
	{
		m_curProgress = m_distance;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}
	
	static public void Progress(float dst)
	{
		m_distance += dst;
	}
}
