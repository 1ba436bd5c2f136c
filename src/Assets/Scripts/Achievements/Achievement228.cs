/*
 * Accumulates values passed to static Progress; Update shows the total as progress and completes
 * once it reaches 1000, and Init zeroes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement228 : BaseAchievement {

    static float m_progress;

    public Achievement228() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 1000;
        m_progress = 0;
    }

    public override void Update() {
        m_curProgress = m_progress;
        if(m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }

    public static void Progress(float dmg) {
        m_progress += dmg;
    }
}
