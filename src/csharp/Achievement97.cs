/*
 * Progress sets a static flag; on the next Update the progress jumps to the maximum of 1 and the
 * achievement completes.
 */
using UnityEngine;

public class Achievement97 : BaseAchievement {
	public override void Init() {
		m_curProgress = 0;
		m_maxProgress = 1;

		m_done = false;
	}

	public override void Update() {
		if (m_done) {
			m_curProgress = m_maxProgress;
			m_completed = true;
		}
	}

	public static void Progress() {
		m_done = true;
	}

	static bool  m_done = false;
}
