/*
 * Counts distinct fish objects reported through Progress and completes on Update once ten are
 * recorded, and Init empties the shared list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement311 : BaseAchievement
{

	private static List<GameObject> m_fishes = new List<GameObject>();

	public Achievement311()
	{
		
	}
	
	public override void Init()
	{
		m_fishes.Clear();

		m_curProgress = 0f;
		m_maxProgress = 10f;
	}
	
	public override void Update()
	{
		m_curProgress = m_fishes.Count;

		if (m_curProgress >= m_maxProgress)
		{
			m_completed = true;
		}
	}

	public static void Progress(GameObject fish)
	{
		// Repeat reports of the same object are ignored, so each fish counts once.
		if (!m_fishes.Contains(fish))
		{
			m_fishes.Add(fish);
		}
	}

}
