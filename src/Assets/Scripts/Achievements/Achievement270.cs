/*
 * Counts static Progress calls in a shared integer; Update copies it into progress and completes
 * once five calls have occurred.
 */
using UnityEngine;

public class Achievement270 : BaseAchievement
{
    public override void Init()
    {
        m_monsters = 0;

        m_curProgress = 0f;
        m_maxProgress = 5f;
    }
    public override void Update()
    {
        m_curProgress = m_monsters;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_monsters++;
    }

    static int m_monsters = 0;
}
