/*
 * Tracks the largest distance reported through the static Update(float) overload rather than a
 * running sum, and completes once that maximum reaches 50.
 */
using UnityEngine;

public class Achievement254 : BaseAchievement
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

    public static void Update(float dst)
    {
        // Smaller reports are ignored.
        if (dst > m_distance)
        {
            m_distance = dst;
        }
    }

    static float m_distance = 0f;
}
