/*
 * Adds each distance passed to Progress; Update copies the total and completes at 60 or more.
 */
using UnityEngine;

public class Achievement164 : BaseAchievement
{
	private static float m_distance = 0;

	public Achievement164()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 60;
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
