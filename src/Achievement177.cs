/*
 * Progress replaces the value rather than adding to it, so progress is the latest value reported;
 * it completes once that reaches 1.
 */
using UnityEngine;

public class Achievement177 : BaseAchievement
{
	private static float m_prc = 0;

	public Achievement177()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 1;
		m_prc = 0;
	}

	public override void Update()
	{
		m_curProgress = m_prc;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress(float _prc)
	{
		m_prc = _prc;
	}
}
