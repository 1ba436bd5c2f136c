/*
 * Counts static Progress calls in m_connects and completes on the third; Update copies the count
 * into progress each time it runs.
 */
using UnityEngine;

public class Achievement296 : BaseAchievement
{
    public override void Init()
    {
        m_connects = 0;

        m_curProgress = 0f;
        m_maxProgress = 3f;
    }
    public override void Update()
    {
        m_curProgress = m_connects;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_connects++;
    }

    static int m_connects = 0;
}
