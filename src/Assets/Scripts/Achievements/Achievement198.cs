/*
 * Sums the distances passed to the static Progress into a running total; Update mirrors it as
 * progress and completes once the total reaches 30, for example after 12.5 plus 17.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement198 : BaseAchievement {

    static float m_distance = 0;

    public Achievement198() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 30;
        m_distance = 0;
    }

    public override void Update() {
        m_curProgress = m_distance;
        if(m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }

    public static void Progress(float dst) {
        m_distance += dst;
    }

}
