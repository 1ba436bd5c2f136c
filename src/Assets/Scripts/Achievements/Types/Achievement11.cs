/*
 * Holds the latest value given to static Progress, which replaces rather than adds; Update
 * completes the achievement once that value is 15 or more.
 */
using System;
using UnityEngine;

public class Achievement11 : BaseAchievement {
    static int m_counter;

    public Achievement11() { }

    public override void Init()
    {
        m_curProgress = 0;
        m_maxProgress = 15;
        m_counter = 0;
    }

    public override void Update()
    {
        m_curProgress = m_counter;
        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress(int val) {
		m_counter = val;
    }
}
