/*
 * Counts static Progress calls; Update mirrors the count as progress and completes the achievement
 * at 4, with Init restarting the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement207 : BaseAchievement {
    static int m_count = 0;

    public Achievement207() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 4;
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
