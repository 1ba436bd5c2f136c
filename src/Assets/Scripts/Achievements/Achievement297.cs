/*
 * Counts static Progress calls in m_booms; Update copies the count into progress and completes
 * once thirty calls have arrived.
 */
using UnityEngine;

public class Achievement297 : BaseAchievement
{
    public override void Init()
    {
        m_booms = 0;

        m_curProgress = 0f;
        m_maxProgress = 30f;
    }
    public override void Update()
    {
        m_curProgress = m_booms;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_booms++;
    }

    static int m_booms = 0;
}
