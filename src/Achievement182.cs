/*
 * Completes once attacks with each of eight listed weapon types have been seen. Init rebuilds
 * m_neededTypes and sets the maximum from its count. OnWeaponAttack records each listed type once
 * and ignores unlisted or repeated types. Both lists are instance fields, so each achievement
 * object keeps its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement182 : BaseAchievement
{
	private List<int> m_neededTypes = new List<int>();
	private List<int> m_haveTypes = new List<int>();

	public Achievement182()
	{
	}

	public override void Init()
	{
		m_neededTypes.Clear();
		m_neededTypes.Add(GameState.WFT_FIRE_SPINNER);
		m_neededTypes.Add(GameState.WFT_ICEWAVE_GUN);
		m_neededTypes.Add(GameState.WFT_SUMMON_ORB);
		m_neededTypes.Add(GameState.WFT_TELEPORT_GUN);
		m_neededTypes.Add(GameState.WFT_FIRE_PROJECTILE);
		m_neededTypes.Add(GameState.WFT_STICKY_TRAP);
		m_neededTypes.Add(GameState.WFT_WHEEL);
		m_neededTypes.Add(GameState.WFT_RAPIER);

		m_curProgress = 0;
		// Taking the maximum from the list keeps it equal to the number of required types if
		// entries are added or removed above.
		m_maxProgress = m_neededTypes.Count;
		m_haveTypes.Clear();
	}

	public override void Update()
	{
		m_curProgress = m_haveTypes.Count;
		if (m_curProgress >= m_maxProgress)
			m_completed = true;
	}

	public override void OnWeaponAttack(int type, GameObject weapon)
	{
		if (m_neededTypes.Contains(type) && !m_haveTypes.Contains(type))
			m_haveTypes.Add(type);
	}
}
