/*
 * AddActivation keeps the latest activation times, and Update counts those less than 3 seconds
 * old, completing when all 11 are that recent.
 */
using System.Collections.Generic;
using UnityEngine;

public class Achievement99 : BaseAchievement
{
	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 11;

		m_activations.Clear();
	}

	public override void Update()
	{
		int cnt = 0;

		for (int i=0; i<m_activations.Count; i++)
		{
			if (m_activations[i] + MAX_TIME_OFFSET > Time.time)
			{
				cnt++;
			}
		}

		m_curProgress = cnt;

		if (m_curProgress == m_maxProgress)
		{
			m_completed = true;
		}
	}
	
	public static void AddActivation(float time)
	{
		m_activations.Add(time);

		// Dropping the oldest entry caps the list at 11, so the count can never pass the maximum;
		// at time 12, entries 0 to 10 leave only one counted.
		if (m_activations.Count > 11)
		{
			m_activations.RemoveAt(0);
		}
	}

	const float MAX_TIME_OFFSET = 3.0f;

	static List<float> m_activations = new List<float>();
}
