/*
 * Completes once four separate events have each happened at least once: weapon attacks of types
 * 68, 66 and 62 set three of the flags and SpringExplotion sets the fourth.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement199 : BaseAchievement {

    static private bool m_sheep = false;
    static private bool m_bomb;
    static private bool m_fish;
    static private bool m_spring;

    public Achievement199() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 4;
        m_sheep = false;
        m_bomb = false;
        m_fish = false;
        m_spring = false;
    }

    public override void Update() {
        // Progress is recounted from zero each frame, so it equals the number of flags set, from 0
        // to 4; a repeated event never counts twice.
        m_curProgress = 0;
        if(m_sheep) {
            m_curProgress++;
        }
        if(m_bomb) {
            m_curProgress++;
        }
        if(m_fish) {
            m_curProgress++;
        }
        if(m_spring) {
            m_curProgress++;
        }

        if(m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }

    public override void OnWeaponAttack(int type, GameObject weapon) {
        if(type == 68) {
            m_sheep = true;
        }
        else if(type == 66) {
            m_fish = true;
        }
        else if(type == 62) {
            m_bomb = true;
        }
    }

    public static void SpringExplotion() {
        m_spring = true;
    }
}
