/*
 * Defines achievements 2 to 4 on the shared pattern where static calls from gameplay record events
 * and Update sets m_curProgress and m_completed. Achievement3 counts mine explosions and clears
 * the count on weapon attacks of other types. Achievement4 also opens a Steam achievement through
 * GameSave.
 */
using System;
using UnityEngine;

public class Achievement2 : BaseAchievement
{	
	private static bool m_mineExploded = false;

	public override void Init()
	{
		m_mineExploded = false;
		m_curProgress = 0;
		m_maxProgress = 1;		
	}
	
	public override void Update()
	{
		if (m_mineExploded) {
			m_completed = true;
			m_curProgress = m_maxProgress;
		}
	}
	
	public static void MineExploded()
	{
		m_mineExploded = true;
	}	
}

public class Achievement3 : BaseAchievement
{
	private static int m_minesExploded = 0;	
	
	public override void Init()
	{
		m_minesExploded = 0;
		m_curProgress = 0;
		m_maxProgress = 3;		
	}
	
	public override void Update()
	{
		m_curProgress = m_minesExploded;
		if (m_curProgress >= m_maxProgress) {
			m_completed = true;
		}
	}

	public static void Progress()
	{
		m_minesExploded++;
	}
	
	/// <summary>
	/// Attack types 36, 0 and 62 keep the count, and any other type resets it. Three explosions
	/// must therefore happen with only those types in between.
	/// </summary>
	public override void OnWeaponAttack(int type, GameObject weapon)
	{
		if (type == 36) {
			return;
		}

		if (type == 0) {
			return;
		}

		if (type == 62) {
			return;
		}
		
		m_minesExploded = 0;
	}
}

public class Achievement4 : BaseAchievement
{	
	private static bool m_done = false;	
	
	public override void Init()
	{
		m_curProgress = 0;
		m_maxProgress = 1;
		m_done = false;		
	}
	
	public override void Update()
	{
		if (m_done) {
			m_completed = true;
			m_curProgress = m_maxProgress;
		}		
	}
	
	public static void Complete()
	{
		m_done = true;

		if (!GameSave.IsSteamAchievementOpened(36)) {
			GameSave.OpenSteamAchievement(36);
		}
	}
}
