/*
 * Counts hits within a sliding one-second window. Each AddHit stores Time.time in an Ach157Stat,
 * and Update drops entries older than one second before counting; ten live entries complete the
 * achievement. Hits are ignored from Init until the next Update sets m_active.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ach157Stat
{
	public float time = -1;

	public Ach157Stat()
	{
		time = Time.time;
	}
}

public class Achievement157 : BaseAchievement
{
	private static List<Ach157Stat> m_stats = new List<Ach157Stat>();
	private static bool m_done = false;
	private static bool m_active = false;

	public Achievement157()
	{
	}

	public override void Init()
	{
		m_active = false;
		m_stats.Clear();
		m_curProgress = 0;
		m_maxProgress = 10;
	}

	public override void Update()
	{
		m_active = true;
		float t = Time.time;
		for (int i = 0; i < m_stats.Count; ++i)
		{
			if (m_stats[i].time + 1.0f < t)
			{
				// Decrementing i after RemoveAt makes the loop check the entry that shifted into
				// this index.
				m_stats.RemoveAt(i);
				--i;
			}
		}

		m_curProgress = m_stats.Count;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void AddHit()
	{
		if (m_active)
			m_stats.Add(new Ach157Stat());
	}
}
