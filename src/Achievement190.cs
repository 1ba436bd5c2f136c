/*
 * Update adds Time.deltaTime only while the signed hand counter is positive. IncHands zeroes the
 * timer whenever the counter drops to zero or below, and 10 accumulated seconds complete the
 * achievement.
 */
using UnityEngine;

public class Achievement190 : BaseAchievement
{
	private static float m_time = 0;
	private static int m_hands = 0;

	public Achievement190()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 10;
		m_time = 0;
		m_hands = 0;
	}

	public override void Update()
	{
		if (m_hands > 0)
			m_time += Time.deltaTime;

		m_curProgress = m_time;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void IncHands(int val)
	{
		m_hands += val;
		if (m_hands <= 0)
			m_time = 0;
	}
}
