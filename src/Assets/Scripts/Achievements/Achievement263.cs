/*
 * Records a timestamp for every pop and completes when 7 pops fall within the last half second.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement263 : BaseAchievement
{
    public override void Init()
    {
        m_popTimes.Clear();

        m_curProgress = 0f;
        m_maxProgress = 7f;
    }
    public override void Update()
    {
        //trim old stamps
        for (int i = 0; i < m_popTimes.Count; i++)
        {
            // Stamps older than Time.time minus 0.5 are dropped, and i-- stops the next element
            // being skipped after RemoveAt; at time 10.6 a stamp at 10.0 goes, one at 10.3 stays.
            if (Time.time - m_maxOffset > m_popTimes[i])
            {
                m_popTimes.RemoveAt(i);
                i--;
            }
        }

        m_curProgress = m_popTimes.Count;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void AddPop()
    {
        m_popTimes.Add(Time.time);
    }

    private const float m_maxOffset = 0.5f;
    private static List<float> m_popTimes = new List<float>();
}
