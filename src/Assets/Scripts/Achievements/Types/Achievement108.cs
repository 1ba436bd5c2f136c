/*
 * One-shot achievement: static Progress sets a flag and opens Steam achievement 26 unless already
 * opened; Update then marks completion and fills progress to its maximum.
 */
using UnityEngine;

public class Achievement108 : BaseAchievement
{
    static bool m_done;

    public Achievement108() { }

    public override void Init()
    {
        m_curProgress = 0;
        m_maxProgress = 1;
        m_done = false;
    }

    public override void Update()
    {
        if (m_done)
        {
            m_completed = true;
            m_curProgress = m_maxProgress;
        }
    }

    public static void Progress()
    {
        m_done = true;
        if (!GameSave.IsSteamAchievementOpened(26)) {
            GameSave.OpenSteamAchievement(26);
        }
    }
}
