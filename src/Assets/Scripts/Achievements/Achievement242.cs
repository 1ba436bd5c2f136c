/*
 * Counts parts reported through the static Progress call; Update copies the count into progress
 * and completes the achievement at four.
 */
using UnityEngine;

public class Achievement242 : BaseAchievement
{
    public override void Init()
    {
        m_parts = 0;

        m_curProgress = 0f;
        m_maxProgress = 4f;
    }
    public override void Update()
    {
        m_curProgress = m_parts;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_parts++;
    }

    static int m_parts = 0;
}
