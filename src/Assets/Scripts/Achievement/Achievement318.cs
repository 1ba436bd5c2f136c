/*
 * Adds frame time in Update while Start has set the flag, and completes after 30 accumulated
 * seconds.
 */
using UnityEngine;

public class Achievement318 : BaseAchievement
{
	
	private static bool m_active;

	private static float m_time = 0;

	public Achievement318()
	{
		
	}
	
	public override void Init()
	{
		m_curProgress = 0f;
		m_maxProgress = 30f;

		m_time = 0f;
	}
	
	public override void Update()
	{
		if (m_active)
		{
			m_time += Time.deltaTime;
			m_curProgress = m_time;
		}

		if (m_curProgress >= m_maxProgress)
		{
			m_completed = true;
		}
	}

	public static void Start()
	{
		m_active = true;
	}

	public static void Stop()
	{
		m_active = false;
		// Zeroing the timer here means the 30 seconds must pass within one stretch between Start
		// and Stop.
		m_time = 0f;
	}

}
