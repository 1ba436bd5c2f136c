/*
 * Counts distinct bomb objects reported through Progress and completes on Update once ten are
 * recorded, and Init empties the shared list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement310 : BaseAchievement
{

	private static List<GameObject> m_bombs = new List<GameObject>();

	public Achievement310()
	{
		
	}
	
	public override void Init()
	{
		m_bombs.Clear();

		m_curProgress = 0f;
		m_maxProgress = 10f;
	}
	
	public override void Update()
	{
		m_curProgress = m_bombs.Count;

		if (m_curProgress >= m_maxProgress)
		{
			m_completed = true;
		}
	}

	public static void Progress(GameObject bomb)
	{
		// Repeat reports of the same object are ignored, so each bomb counts once.
		if (!m_bombs.Contains(bomb))
		{
			m_bombs.Add(bomb);
		}
	}

}
