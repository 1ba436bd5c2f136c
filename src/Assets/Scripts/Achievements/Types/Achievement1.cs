/*
 * Completes as soon as static MinePlaced has set its flag, then fills progress to the maximum;
 * Init clears the flag for a new run.
 */
using UnityEngine;

public class Achievement1 : BaseAchievement {
    static bool m_minePlaced = false;

    public Achievement1() {}

	public override void Init() {
		m_minePlaced = false;
	}

	void Start () {
		m_rewardType = 1;
	}
	
	public override void Update () {
		if (m_minePlaced) {
			m_completed = true;
			m_curProgress = m_maxProgress;
		}
	}

	public static void MinePlaced() {
		m_minePlaced = true;
	}

}
