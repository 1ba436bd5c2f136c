/*
 * Counts type 17 attacks, each from a weapon different from the last one, and completes at four.
 * After a counted hit, 1.75 seconds must pass before type 1 clears the chain or other types allow
 * counting again.
 */
using UnityEngine;

public class Achievement320 : BaseAchievement
{

	private static int m_hits = 0;

	private static GameObject m_lastStake;

	private bool m_canAdd = true;

	private static float m_delay;

	public Achievement320()
	{
		
	}

	public override void Init()
	{
		m_hits = 0;

		m_lastStake = null;

		m_curProgress = 0f;
		m_maxProgress = 4f;
	}

	public override void Update()
	{
		if (m_delay > 0f)
		{
			m_delay -= Time.deltaTime;
		}

		m_curProgress = m_hits;

		if (m_curProgress >= m_maxProgress)
		{
			m_completed = true;
		}
	}

	public override void OnWeaponAttack(int type, GameObject weapon)
	{
		if (type == 17 && m_lastStake != weapon && m_canAdd)
		{
			m_lastStake = weapon;
			m_hits++;
			m_delay = 1.75f;
			m_canAdd = false;
		}
		else if (m_delay < 0f)
		{
			if (type == 1)
			{
				m_hits = 0;
				m_lastStake = null;
			}

			if (type != 1 && type != 17)
			{
				m_canAdd = true;
			}
		}
	}

	public static void Reset()
	{
		// As in OnWeaponAttack, clearing waits until the delay has dropped below zero, and m_delay
		// starts at 0.
		if (m_delay < 0f)
		{
			m_hits = 0;
			m_lastStake = null;
		}
	}

}
