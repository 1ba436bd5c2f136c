/*
 * Collects up to three distinct objects in each of three lists, filled by ProgressRockets,
 * ProgressBombs and ProgressBarrels, and completes when all nine slots are filled.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement281 : BaseAchievement
{
    private const int VAL = 3;
    public override void Init()
    {
        m_rockets.Clear();
        m_bombs.Clear();
        m_barrels.Clear();

        m_curProgress = 0f;
        // VAL * 3 = 9, matching the three capped lists.
        m_maxProgress = VAL * 3f;
    }
    public override void Update()
    {
        m_curProgress = m_rockets.Count + m_bombs.Count + m_barrels.Count;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void ProgressRockets(GameObject obj)
    {
        // Objects already listed, or any beyond the third, are ignored, so one list never
        // contributes more than 3; five rockets and no bombs give 3.
        if (!m_rockets.Contains(obj) && m_rockets.Count < VAL)
        {
            m_rockets.Add(obj);
        }
    }
    public static void ProgressBombs(GameObject obj)
    {
        if (!m_bombs.Contains(obj) && m_bombs.Count < VAL)
        {
            m_bombs.Add(obj);
        }
    }
    public static void ProgressBarrels(GameObject obj)
    {
        if (!m_barrels.Contains(obj) && m_barrels.Count < VAL)
        {
            m_barrels.Add(obj);
        }
    }

    private static List<GameObject> m_rockets = new List<GameObject>();
    private static List<GameObject> m_bombs = new List<GameObject>();
    private static List<GameObject> m_barrels = new List<GameObject>();
}
