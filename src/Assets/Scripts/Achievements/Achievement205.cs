/*
 * One-shot achievement: static Complete sets a flag and opens Steam achievement 52 unless already
 * opened; Update converts the flag into completion and Init resets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement205 : BaseAchievement {

    static bool m_done = false;

    public Achievement205() { }

    public override void Init() {
        m_done = false;
        m_curProgress = 0;
        m_maxProgress = 1;
    }

    public override void Update() {
        if(m_done) {
            m_completed = true;
        }
    }

    public static void Complete() {
        m_done = true;
        if(!GameSave.IsSteamAchievementOpened(52)) {
            GameSave.OpenSteamAchievement(52);
        }
    }
}
