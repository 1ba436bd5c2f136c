/*
 * Counts Progress calls in a static integer; the calls are not tied to any object, so nothing
 * stops repeats counting. Completes at five.
 */
using UnityEngine;

public class Achievement279 : BaseAchievement
{
    public override void Init()
    {
        m_goblins = 0;

        m_curProgress = 0f;
        m_maxProgress = 5f;
    }
    public override void Update()
    {
        m_curProgress = m_goblins;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_goblins++;
    }

    static int m_goblins = 0;
}
