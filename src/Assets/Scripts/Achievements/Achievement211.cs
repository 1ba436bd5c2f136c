/*
 * Counts teleportations in a static int, which Progress raises by one and Inc by any given amount;
 * Update publishes the count and completes the achievement at 20.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement211 : BaseAchievement {

    static int m_teleportations = 0;

    public Achievement211() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 20;
        m_teleportations = 0;
    }

    public override void Update() {
        m_curProgress = m_teleportations;
        if(m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }

    public static void Progress() {
        m_teleportations++;
    }

    public static void Inc(int val) {
        m_teleportations += val;
    }

}
