/*
 * Counts static Progress calls; Update exposes the count as progress and completes the achievement
 * at 20, and Init resets the count.
 */
using UnityEngine;

public class Achievement106 : BaseAchievement
{
    static int m_progress = 0;
    
    public Achievement106() { }

    public override void Init()
    {
        m_curProgress = 0;
        m_maxProgress = 20;
        m_progress = 0;
    }

    public override void Update()
    {
        m_curProgress = m_progress;
        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        m_progress++;
    }
}
