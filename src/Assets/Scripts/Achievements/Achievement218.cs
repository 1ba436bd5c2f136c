/*
 * Counts static Progress calls; Update exposes the count as progress and completes the achievement
 * at 15, and Init zeroes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement218 : BaseAchievement {
    static int m_count = 0;

    public Achievement218() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 15;
        m_count = 0;
    }

    public override void Update() {
        m_curProgress = m_count;
        if(m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }

    public static void Progress() {
        m_count++;
    }
}
