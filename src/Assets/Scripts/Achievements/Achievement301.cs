/*
 * Counts static Progress calls in m_spikes; Update copies the count into progress and completes
 * when it reaches four. Init zeroes it.
 */
using UnityEngine;

public class Achievement301 : BaseAchievement
{
    public override void Init()
    {
        m_spikes = 0;

        m_curProgress = 0f;
        m_maxProgress = 4f;
    }
    public override void Update()
    {
        m_curProgress = m_spikes;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_spikes++;
    }

    static int m_spikes = 0;
}
