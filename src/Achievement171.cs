/*
 * Complete sets the flag for the next Update and calls GameSave.OpenSteamAchievement for 59 unless
 * IsSteamAchievementOpened already reports it.
 */
using UnityEngine;

public class Achievement171 : BaseAchievement
{
	private static bool m_done = false;

	public Achievement171()
	{
	}

	public override void Init()
	{
		m_done = false;
		m_curProgress = 0;
		m_maxProgress = 1;
	}

	public override void Update()
	{
		if (m_done)
			m_completed = true;
	}

	static public void Complete()
	{
		m_done = true;
		if (!GameSave.IsSteamAchievementOpened(59))
		{
			GameSave.OpenSteamAchievement(59, 0, 0, true, true);
		}
	}
}
