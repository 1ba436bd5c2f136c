/*
 * Counts static Progress calls; Update exposes the count as progress and completes at 2, and Init
 * resets it.
 */
using System;
using UnityEngine;

public class Achievement10 : BaseAchievement {
    static int m_counter;

    public Achievement10() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 2;
        m_counter = 0;
    }

    public override void Update() {
        m_curProgress = m_counter;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }

	public static void Progress() {
		m_counter += 1;

	}
}
