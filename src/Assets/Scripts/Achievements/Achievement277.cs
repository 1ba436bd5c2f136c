/*
 * Collects distinct goblins passed to Progress, ignoring repeats, and completes once five
 * different ones are listed; the static Reset empties the list, setting progress back to 0 on the
 * next Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement277 : BaseAchievement
{
    public override void Init()
    {
        m_goblins.Clear();

        m_curProgress = 0f;
        m_maxProgress = 5f;
    }
    public override void Update()
    {
        m_curProgress = m_goblins.Count;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress(Goblin goblin)
    {
        if (!m_goblins.Contains(goblin))
        {
            m_goblins.Add(goblin);
        }
    }
    public static void Reset()
    {
        m_goblins.Clear();
    }

    static List<Goblin> m_goblins = new List<Goblin>();
}
