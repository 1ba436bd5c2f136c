/*
 * Keeps the last 11 activation times and completes when all 11 lie within the past three seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement300 : BaseAchievement
{
    private const float MAX_TIME_OFFSET = 3f;
    public override void Init()
    {
        m_curProgress = 0f;
        m_maxProgress = 11f;
        m_activations.Clear();
    }
    public override void Update()
    {
        
        int cnt = 0;
        for (int i = 0; i < m_activations.Count; i++)
        {
            if(m_activations[i] + MAX_TIME_OFFSET > Time.time)
            {
                cnt++;
            }
        }

        m_curProgress = cnt;
        // Equality suffices because AddActivation trims the list to 11, so the count never exceeds
        // it; with stamps every 0.25 from 7.5 to 10.0 and Time.time 10.4, all 11 qualify.
        if (m_curProgress == m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void AddActivation(float time)
    {
        m_activations.Add(time);
        if(m_activations.Count > 11)
        {
            m_activations.RemoveAt(0);
        }
    }

    private static List<float> m_activations = new List<float>();
}
