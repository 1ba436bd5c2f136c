/*
 * Counts hits reported through the static Progress call; Update copies the count into progress and
 * completes the achievement at five.
 */
using UnityEngine;

public class Achievement230 : BaseAchievement
{
    public override void Init()
    {
        m_hits = 0;

        m_curProgress = 0f;
        m_maxProgress = 5f;
    }
    public override void Update()
    {
        m_curProgress = m_hits;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_hits++;
    }

    static int m_hits = 0;
}
