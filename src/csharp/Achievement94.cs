/*
 * Progress adds one to a static spring jump counter; Update mirrors it into the progress and
 * completes at 20 or more.
 */
using UnityEngine;

public class Achievement94 : BaseAchievement {
	public override void Init() {
		m_springJumps = 0;

		m_curProgress = 0;
		m_maxProgress = 20;
	}

	public override void Update() {
		m_curProgress = m_springJumps;

		if (m_curProgress >= m_maxProgress) {
			m_completed = true;
			return;
		}
	}

	public static void Progress() {
		m_springJumps++;
	}

	static int m_springJumps = 0;
}
