/*
 * Tracks fire, ice and lightning damage in separate totals and completes when each of the three
 * has reached 1000.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement204 : BaseAchievement {

    static float m_fire = 0;
    static float m_ice;
    static float m_lighning;

    public Achievement204() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 3000;
        m_fire = 0;
        m_ice = 0;
        m_lighning = 0;
    }

    public override void Update() {
        // Each total is capped at 1000 before summing, so surplus in one type can't cover another:
        // fire 1500, ice 400 and lightning 1000 give 2400 of 3000.
        m_curProgress = Mathf.Min(m_fire, 1000) + Mathf.Min(m_ice, 1000) + Mathf.Min(m_lighning, 1000);
        if(m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }

    public static void AddFire(float dmg) {
        m_fire += dmg;
    }

    public static void AddIce(float dmg) {
        m_ice += dmg;
    }

    public static void AddLightning(float dmg) {
        m_lighning += dmg;
    }
}
