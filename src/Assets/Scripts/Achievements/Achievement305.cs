/*
 * Accumulates distance through Progress, but Update only shows it as progress while UpdateFlight
 * has set the in-flight flag; completion also needs Complete to have been called. Reset clears the
 * distance only.
 */
using UnityEngine;

public class Achievement305 : BaseAchievement
{
    public override void Init()
    {
        m_dst = 0f;
        m_inFlight = false;
        m_done = false;

        m_curProgress = 0f;
        m_maxProgress = 10f;
    }
    public override void Update()
    {
        if (m_inFlight)
        {
            m_curProgress = m_dst;
        }
        else
        {
            m_curProgress = 0f;
        }

        // Example: 12 distance while in flight with m_done set completes; out of flight progress
        // reads 0, so it cannot.
        if (m_curProgress >= m_maxProgress && m_done)
        {
            m_completed = true;
        }
    }

    public static void Progress(float d)
    {
        m_dst += d;
    }
    public static void Complete()
    {
        m_done = true;
    }
    public static void UpdateFlight(bool flag)
    {
        m_inFlight = flag;
    }
    public static void Reset()
    {
        m_dst = 0f;
    }

    static float m_dst = 0;
    static bool m_inFlight = false;
    static bool m_done = false;
}
