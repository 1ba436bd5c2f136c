/*
 * Increments a shared counter on each Progress call; Update copies it into progress and completes
 * once three calls have come in.
 */
using UnityEngine;

public class Achievement288 : BaseAchievement
{
    public override void Init()
    {
        m_partsCount = 0;

        m_curProgress = 0f;
        m_maxProgress = 3f;
    }
    public override void Update()
    {
        m_curProgress = m_partsCount;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_partsCount++;
    }

    static int m_partsCount = 0;
}
