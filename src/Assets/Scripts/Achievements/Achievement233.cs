/*
 * Counts daggers reported through the static Progress call; Update copies the count into progress
 * and completes the achievement at ten.
 */
using UnityEngine;

public class Achievement233 : BaseAchievement
{
    public override void Init()
    {
        m_daggers = 0;

        m_curProgress = 0f;
        m_maxProgress = 10f;
    }
    public override void Update()
    {
        m_curProgress = m_daggers;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_daggers++;
    }

    static int m_daggers = 0;
}
