/*
 * Sums distance passed to Progress and completes at 100; the static Reset zeroes the running total
 * but does not undo a completion already reached.
 */
using UnityEngine;

public class Achievement290 : BaseAchievement
{
    public override void Init()
    {
        m_distance = 0f;

        m_curProgress = 0f;
        m_maxProgress = 100f;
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

    public static void Reset()
    {
        m_distance = 0f;
    }

    static float m_distance = 0;
}
