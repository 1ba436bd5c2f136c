/*
 * One-shot achievement: static Complete sets a flag and opens Steam achievement 9 unless already
 * opened; Update then marks completion and fills progress to its maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement229 : BaseAchievement {

    static bool m_done;


    public Achievement229() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 1;
        m_done = false;
    }

    public override void Update() {
        if(m_done) {
            m_completed = true;
            m_curProgress = m_maxProgress;
        }
    }

    public static void Complete() {
        m_done = true;
        if(!GameSave.IsSteamAchievementOpened(9)) {
            GameSave.OpenSteamAchievement(9);
        }
    }
}
