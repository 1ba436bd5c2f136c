/*
 * Counts Progress calls made while one particular weapon object of type 42 is tracked, needing 90.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement227 : BaseAchievement {
    static GameObject m_wheel = null;
    static float m_count = 0;

    public Achievement227() { }

    public override void Init() {
        m_wheel = null;
        m_curProgress = 0;
        m_maxProgress = 90;
        m_count = 0;
    }

    public override void Update() {
        m_curProgress = m_count;
        if(m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }

    public static void Progress() {
        // Before any type-42 attack, or after Reset, no weapon is tracked and calls are ignored.
        if(m_wheel != null) {
            m_count++;
        }
    }

    public override void OnWeaponAttack(int type, GameObject weapon) {
        if(type == 42) {
            // A type-42 attack with a different object switches tracking to it and restarts the
            // count from zero; repeat attacks with the same object keep the count.
            if(m_wheel != weapon) {
                m_wheel = weapon;
                m_count = 0;
            }
        }
    }

    public static void Reset() {
        m_wheel = null;
        m_count = 0;
    }
}
