/*
 * Counts distinct monster objects passed to static Progress and completes at 7.
 */
using System.Collections.Generic;
using UnityEngine;

public class Achievement107 : BaseAchievement
{
    static List<GameObject> m_monsters = new List<GameObject>();
    static int m_prog = 0;

    public Achievement107() { }

    public override void Init()
    {
        m_curProgress = 0;
        m_maxProgress = 7;
        m_prog = 0;
        m_monsters.Clear();
    }

    public override void Update()
    {
        m_curProgress = m_prog;
        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress(GameObject monster)
    {
        bool cont = m_monsters.Contains(monster);
        // The list remembers every monster seen, so the same monster passed again adds nothing;
        // Init clears the list.
        if (!cont) {
            m_monsters.Add(monster);
            m_prog++;
        }
    }
}
