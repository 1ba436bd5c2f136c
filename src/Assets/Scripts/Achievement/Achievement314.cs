/*
 * Scores the reported fish by their onSawDistance, and Update rebuilds progress every frame from
 * the largest distances, each one capped, completing at 140.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement314 : BaseAchievement
{
	
	private static List<Fish> m_fishes = new List<Fish>();

	private const int MAX_FISHES = 20;

	private const float DISTANCE = 7f;

	public Achievement314()
	{
		
	}
	
	public override void Init()
	{
		m_fishes.Clear();

		m_curProgress = 0f;
		m_maxProgress = 140f;
	}
	
	public override void Update()
	{
		m_curProgress = 0f;

		List<float> distances = new List<float>();

		foreach (Fish fish in m_fishes)
		{
			distances.Add(fish.onSawDistance);
		}

		distances.Sort();

		int counter = 0;

		// Walks from the largest distance down, adding each one capped at DISTANCE until counter
		// passes MAX_FISHES, so distances 3 and 9 add 3 + 7 = 10.
		for (int i = distances.Count-1; i >= 0; i--)
		{
			if (counter > MAX_FISHES)
				break;

			counter++;
			m_curProgress += Mathf.Min(distances[i], DISTANCE);
		}

		if (m_curProgress >= m_maxProgress)
		{
			m_completed = true;
		}
	}

	public static void AddFish(Fish fish)
	{
		if (!m_fishes.Contains(fish))
		{
			m_fishes.Add(fish);
		}
	}

}
