/*
 * Completes once accumulated distance reaches 10 while a rapier attack has armed the check.
 * Pendulum attacks change nothing. A gate attack starts a 0.5 second grace timer; if it runs out
 * first, distance and the check are reset. Any other attack type resets both at once.
 */
using UnityEngine;

public class Achievement141 : BaseAchievement
{
	private static float m_distance = 0;
	private static bool m_needCheck = false;

	private float m_wallDelay = 0.5f;
	private bool m_inWallDelay = false;
	const float MAX_WALL_DELAY = 0.5f;

	public Achievement141()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 10;
		m_distance = 0;
		m_needCheck = false;
		m_wallDelay = MAX_WALL_DELAY;
	}

	public override void Update()
	{
		m_curProgress = m_distance;
		
		if (m_inWallDelay)
		{
			m_wallDelay -= Time.deltaTime;
			// Once the timer drops below zero, an achievement that is not yet complete loses its
			// distance and check, and the timer is set up for the next gate attack.
			if (m_wallDelay < 0 && !m_completed)
			{
				m_distance = 0;
				m_needCheck = false;
				m_inWallDelay = false;
				m_wallDelay = MAX_WALL_DELAY;
			}
		}
		if (m_needCheck && m_curProgress >= m_maxProgress)
		{
			m_completed = true;
			m_needCheck = false;
		}
	}

	static public void Progress(float dst)
	{
		m_distance += dst;
	}

	public override void OnWeaponAttack(int type, GameObject weapon)
	{
		if (type == GameState.WFT_RAPIER)
			m_needCheck = true;
		else if (type == GameState.WFT_PENDULUM)
		{
		}
		else if (type == GameState.WFT_GATE)
			m_inWallDelay = true;
		else
		{
			m_distance = 0;
			m_needCheck = false;
		}
	}
}
