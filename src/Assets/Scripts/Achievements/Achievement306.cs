/*
 * Times continuous zero-G: Update adds frame time while the flag is set, and SetZeroG(false)
 * zeroes the timer, so 20 seconds must pass without leaving zero-G.
 */
using UnityEngine;

public class Achievement306 : BaseAchievement
{
    public override void Init()
    {
        m_time = 0f;

        m_curProgress = 0f;
        m_maxProgress = 20f;

        m_inZeroG = false;
    }
    public override void Update()
    {
        if (m_inZeroG)
        {
            m_time += Time.deltaTime;
        }

        m_curProgress = m_time;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void SetZeroG(bool flag)
    {
        m_inZeroG = flag;
        if(!flag)
        {
            m_time = 0f;
        }
    }

    static bool m_inZeroG = false;
    static float m_time = 0;
}
