/*
 * Update copies the static value set by Progress into the progress and completes only when it
 * exactly equals the maximum of 1.
 */
using UnityEngine;

public class Achievement93 : BaseAchievement {
	public override void Init() {
		m_curProgress = 0;
		m_maxProgress = 1;
		m_prog = 0;
	}

	public override void Update() {
		m_curProgress = m_prog;

		if (m_curProgress == m_maxProgress) {
			m_completed = true;
			return;
		}
	}

	public static void Progress(float val) {
		m_prog = val;
	}

	static float m_prog = 0;
}
