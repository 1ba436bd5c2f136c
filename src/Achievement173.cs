/*
 * Collects distinct MiniganFake instances passed to Progress and skips duplicates. Five distinct
 * ones complete the achievement, and Init empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement173 : BaseAchievement
{
	private static List<MiniganFake> m_miniguns = new List<MiniganFake>();

	public Achievement173()
	{
	}

	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 5;
		m_miniguns.Clear();
	}

	public override void Update()
	{
		m_curProgress = m_miniguns.Count;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	static public void Progress(MiniganFake gun)
	{
		if (!m_miniguns.Contains(gun))
			m_miniguns.Add(gun);
	}
}
