/*
 * Registers each balloon once and sums their teleportations counters, counting at most 10 per
 * balloon, so reaching 80 needs teleports spread over at least eight balloons.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement260 : BaseAchievement
{
    public override void Init()
    {
        m_baloons.Clear();

        m_curProgress = 0f;
        m_maxProgress = 80f;
    }
    public override void Update()
    {
        m_curProgress = 0f;
        foreach (var item in m_baloons)
        {
            // Example: a balloon with 14 teleports adds 10, one with 3 adds 3.
            int cnt = Mathf.Min(10, item.teleportations);
            m_curProgress += cnt;
        }

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void AddBaloon(HM_Balloon baloon)
    {
        if (!m_baloons.Contains(baloon))
        {
            m_baloons.Add(baloon);
        }
    }

    private static System.Collections.Generic.List<HM_Balloon> m_baloons = new System.Collections.Generic.List<HM_Balloon>();
}
