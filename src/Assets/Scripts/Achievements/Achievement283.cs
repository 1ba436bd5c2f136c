/*
 * Counts static Progress calls in m_teleportations; Update mirrors the count into progress and
 * marks completion on the third call. Only Init resets it.
 */
using UnityEngine;

public class Achievement283 : BaseAchievement
{
    public override void Init()
    {
        m_teleportations = 0;

        m_curProgress = 0f;
        m_maxProgress = 3f;
    }
    public override void Update()
    {
        m_curProgress = m_teleportations;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_teleportations++;
    }

    static int m_teleportations = 0;
}
