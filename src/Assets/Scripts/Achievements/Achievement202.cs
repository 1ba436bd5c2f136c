/*
 * Accumulates the damage values passed to static Progress; Update shows the running total as
 * progress and completes the achievement once it reaches 4000.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement202 : BaseAchievement {

    static float m_damage = 0;

    public Achievement202() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 4000;
        m_damage = 0;
    }

    public override void Update() {
        m_curProgress = m_damage;
        if(m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }

    public static void Progress(float dmg) {
        m_damage += dmg;
    }
}
