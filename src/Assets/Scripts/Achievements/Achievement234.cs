/*
 * Counts shots reported through the static Progress call; Update copies the count into progress
 * and completes the achievement at five.
 */
using UnityEngine;

public class Achievement234 : BaseAchievement
{
    public override void Init()
    {
        m_shots = 0;

        m_curProgress = 0f;
        m_maxProgress = 5f;
    }
    public override void Update()
    {
        m_curProgress = m_shots;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_shots++;
    }

    static int m_shots = 0;
}
