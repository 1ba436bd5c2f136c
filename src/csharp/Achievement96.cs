/*
 * Progress sets a static flag and reports the achievement through GameSave.OpenSteamAchievement
 * right away; Update then completes it and fills progress to 1.
 */
using UnityEngine;

public class Achievement96 : BaseAchievement {
	public override void Init() {
		m_curProgress = 0;
		m_maxProgress = 1;

		m_done = false;
	}

	public override void Update() {
		if (m_done) {
			m_completed = true;
			m_curProgress = m_maxProgress;
		}
	}

	public static void Progress() {
		m_done = true;

		GameSave.OpenSteamAchievement(24, 0, 0, true, true);
	}

	static bool  m_done;
}
