/*
 * Accumulates distance from the static Progress method and completes once the running total,
 * copied into progress each Update, reaches 30.
 */
using UnityEngine;

public class Achievement262 : BaseAchievement
{
    public override void Init()
    {
        m_distance = 0f;

        m_curProgress = 0f;
        m_maxProgress = 30f;
    }
    public override void Update()
    {
        m_curProgress = m_distance;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }
    public static void Progress(float dst)
    {
        m_distance += dst;
    }

    static float m_distance = 0;
}
