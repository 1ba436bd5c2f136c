/*
 * Collects distinct Spider objects reported through Progress while the achievement is active. It
 * completes at six, then stops accepting more; Init clears the list and turns collection back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement139 : BaseAchievement
{
	private static bool m_active = false;
	private static List<Spider> m_spiders = new List<Spider>();

	public Achievement139()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 6;
		m_active = true;
		m_spiders.Clear();
	}

	public override void Update()
	{
		m_curProgress = m_spiders.Count;
		if (m_curProgress >= m_maxProgress)
		{
			m_completed = true;
			m_active = false;
		}
	}

	static public void Progress(Spider spider)
	{
		// Contains keeps out duplicates, so the same spider reported twice counts once.
		if (m_active && !m_spiders.Contains(spider))
			m_spiders.Add(spider);
	}
}
