/*
 * Progress adds one to a static counter; Update mirrors it into the progress and completes once it
 * reaches two or more.
 */
using UnityEngine;

public class Achievement98 : BaseAchievement {
	public override void Init() {
		m_curProgress = 0;
		m_maxProgress = 2;

		m_prog = 0;
	}
	
	public override void Update() {
		m_curProgress = m_prog;

		if (m_curProgress >= m_maxProgress) {
			m_completed = true;
			return;
		}
	}

	public static void Progress() {
		m_prog++;
	}
	
	static int m_prog = 0;
}
