/*
 * The static Update(int) overload overwrites the stored value rather than adding, so progress
 * follows the latest reported number and completes once it reaches 40.
 */
using UnityEngine;

public class Achievement285 : BaseAchievement
{
    public override void Init()
    {
        m_parts = 0;

        m_curProgress = 0f;
        m_maxProgress = 40f;
    }
    public override void Update()
    {
        m_curProgress = m_parts;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Update(int val)
    {
        m_parts = val;
    }

    static int m_parts = 0;
}
