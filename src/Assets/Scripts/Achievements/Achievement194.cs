/*
 * Counts Progress calls in a static counter shared by every instance; Update copies the count into
 * the progress value and completes the achievement once it reaches 20.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement194 : BaseAchievement {
    static float m_count = 0;

    public Achievement194() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 20;
        m_count = 0;
    }

    public override void Update() {
        m_curProgress = m_count;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }

    public static void Progress() {
        m_count += 1;
    }

}
