/*
 * Counts Progress calls in m_count; each Update copies the count into progress, and fifty calls
 * complete the achievement. Init zeroes the counter.
 */
using UnityEngine;

public class Achievement291 : BaseAchievement
{
    public override void Init()
    {
        m_count = 0;

        m_curProgress = 0f;
        m_maxProgress = 50f;
    }
    public override void Update()
    {
        m_curProgress = m_count;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_count++;
    }

    static int m_count = 0;
}
