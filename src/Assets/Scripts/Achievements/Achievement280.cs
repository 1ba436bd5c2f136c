/*
 * Adds each value passed to Progress into a running total stored in m_distance and completes once
 * the total reaches 50.
 */
using UnityEngine;

public class Achievement280 : BaseAchievement
{
    public override void Init()
    {
        m_distance = 0f;

        m_curProgress = 0f;
        m_maxProgress = 50f;
    }
    public override void Update()
    {
        m_curProgress = m_distance;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress(float dmg)
    {
        m_distance += dmg;
    }

    static float m_distance = 0;
}
