/*
 * Sums damage passed to static Progress; Update shows the total as progress and completes once it
 * reaches 500, for example after 300 then 200.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement220 : BaseAchievement {

    static float m_damage = 0;

    public Achievement220() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 500;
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
