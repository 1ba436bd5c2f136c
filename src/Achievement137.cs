/*
 * Adds the time deltas passed to Progress and completes once the total reaches 20, in whatever
 * unit callers pass.
 */
using UnityEngine;

public class Achievement137 : BaseAchievement
{
	static private float time = 0;

	public Achievement137()
	{
	}

	public override void Init()
	{
		time = 0;
		m_curProgress = 0;
		m_maxProgress = 20;
	}

	public override void Update()
	{
		m_curProgress = time;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress(float dt)
	{
		time += dt;
	}
}
