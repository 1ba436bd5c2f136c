/*
 * Holds a set of distinct bombs: AddBomb skips ones already listed and RemoveBomb drops them, so
 * progress is how many are listed right now; completes at 40.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement273 : BaseAchievement
{
    public override void Init()
    {
        m_bombs.Clear();

        m_curProgress = 0f;
        m_maxProgress = 40f;
    }
    public override void Update()
    {
        m_curProgress = m_bombs.Count;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void AddBomb(HM_Bomb bomb)
    {
        if (!m_bombs.Contains(bomb))
        {
            m_bombs.Add(bomb);
        }
    }
    /// <summary>
    /// Removing an unlisted bomb changes nothing.
    /// </summary>
    public static void RemoveBomb(HM_Bomb bomb)
    {
        m_bombs.Remove(bomb);
    }

    private static List<HM_Bomb> m_bombs = new List<HM_Bomb>();
}
