/*
 * Counts bombs reported through the static Progress call; Update copies the count into progress
 * and completes the achievement at three.
 */
using UnityEngine;

public class Achievement250 : BaseAchievement
{
    public override void Init()
    {
        m_bombs = 0;

        m_curProgress = 0f;
        m_maxProgress = 3f;
    }
    public override void Update()
    {
        m_curProgress = m_bombs;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_bombs++;
    }

    static int m_bombs = 0;
}
