/*
 * One-shot achievement: Complete sets a static flag that Update turns into completion.
 */
using UnityEngine;

public class Achievement152 : BaseAchievement
{
	private static bool m_done = false;

	public Achievement152()
	{
	}

	public override void Init()
	{
		m_done = false;
		m_curProgress = 0;
		m_maxProgress = 1;
	}

	public override void Update()
	{
		if (m_done)
			m_completed = true;
	}

	static public void Complete()
	{
		m_done = true;
	}
}
