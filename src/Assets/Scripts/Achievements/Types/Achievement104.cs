/*
 * Times how long the window opened by static Start stays open and completes after 60 seconds of
 * it.
 */
using UnityEngine;

public class Achievement104 : BaseAchievement
{
    static float m_time = 0;
    static bool m_active;

    public Achievement104() { }

    public override void Init()
    {
        m_curProgress = 0;
        m_maxProgress = 60;
        m_time = 0;
    }

    public override void Update()
    {
        if (m_active) {
            m_time += Time.deltaTime;
            m_curProgress = m_time;
        }

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Start() {
        m_active = true;
    }

    /// <summary>
    /// Stop discards the elapsed time, so the 60 seconds must pass in one unbroken window.
    /// </summary>
    public static void Stop() {
        m_active = false;
        m_time = 0;
    }
    
}
