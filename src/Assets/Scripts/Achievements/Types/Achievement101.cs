/*
 * Counts calls to static Progress and completes at 12 once Update sees the count.
 */
using UnityEngine;

public class Achievement101 : BaseAchievement
{
    static int m_springJumps = 0;
    static GameObject m_lastLaser;

    public Achievement101() { }

    public override void Init()
    {
        m_springJumps = 0;
        m_curProgress = 0;
        m_maxProgress = 12;
        m_lastLaser = null;
    }

    public override void Update()
    {
        m_curProgress = m_springJumps;
        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress(GameObject laser) {
        // Only a change of object counts: lasers A, A, B, A give 3, because repeating the last one
        // is ignored.
        if (laser != m_lastLaser) {
            m_springJumps++;
            m_lastLaser = laser;
        }        
    }
}
