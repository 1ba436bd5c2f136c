/*
 * Counts hits with a cooldown: Progress only counts while the timer is below zero, then rearms it
 * with m_delay, which SetDelay can change. Update runs the timer down while positive and completes
 * at five hits.
 */
using UnityEngine;

public class Achievement292 : BaseAchievement
{
    public override void Init()
    {
        m_hits = 0;

        m_curProgress = 0f;
        m_maxProgress = 5f;
    }
    public override void Update()
    {
        m_curProgress = m_hits;

        if(m_time > 0f)
        {
            m_time -= Time.deltaTime;
        }

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress()
    {
        if(m_time < 0f)
        {
            m_hits++;
            m_time = m_delay;
        }
    }

    public static void SetDelay(float time)
    {
        m_delay = time;
    }

    static float m_delay = 0.5f;
    static float m_time = 0.5f;
    static int m_hits = 0;
}
