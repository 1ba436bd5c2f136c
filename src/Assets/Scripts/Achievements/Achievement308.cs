/*
 * Counts Progress calls in m_switches; because the target is 1, the first call completes the
 * achievement on the next Update.
 */
using UnityEngine;

public class Achievement308 : BaseAchievement
{
    public override void Init()
    {
        m_switches = 0;

        m_curProgress = 0f;
        m_maxProgress = 1f;
    }
    public override void Update()
    {
        m_curProgress = m_switches;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_switches++;
    }

    static int m_switches = 0;
}
