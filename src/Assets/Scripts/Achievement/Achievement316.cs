/*
 * Tracks explosion, elemental and axe damage, each capped at MAX_DAMAGE, and completes when their
 * sum reaches 1500 while SetOn(true) is in effect. While it is off, Update clears those three
 * totals every frame.
 */
using UnityEngine;

public class Achievement316 : BaseAchievement
{
	
	private static float m_explotionDamage = 0;
	private static float m_elementalDamage;
	private static float m_axeDamage;
	private static float m_shotgunDamage;
	private const float MAX_DAMAGE = 500f;

	private static bool m_on;

	public Achievement316()
	{
		
	}
	
	public override void Init()
	{
		m_explotionDamage = 0;
		m_elementalDamage = 0;
		m_axeDamage = 0;
		m_shotgunDamage = 0;

		m_curProgress = 0f;
		m_maxProgress = 1500f;
	}
	
	public override void Update()
	{
		m_curProgress = 0f;

		if (m_on)
		{
			m_curProgress = m_explotionDamage + m_elementalDamage + m_axeDamage;

			// Each part is at most 500, so reaching 1500 needs all three at the cap.
			if (m_curProgress >= m_maxProgress)
			{
				m_completed = true;
			}
		}
		else
		{
			m_explotionDamage = 0;
			m_elementalDamage = 0;
			m_axeDamage = 0;
		}
	}

	public static void ProgressExp(float dmg)
	{
		// Mathf.Min clamps the running total, so any damage past 500 is dropped.
		m_explotionDamage = Mathf.Min(MAX_DAMAGE, m_explotionDamage + dmg);
	}

	public static void ProgressElem(float dmg)
	{
		m_elementalDamage = Mathf.Min(MAX_DAMAGE, m_elementalDamage + dmg);
	}

	public static void ProgressAxe(float dmg)
	{
		m_axeDamage = Mathf.Min(MAX_DAMAGE, m_axeDamage + dmg);
	}
	public static void ProgressShotgun(float dmg)
	{
		m_shotgunDamage = Mathf.Min(MAX_DAMAGE, m_shotgunDamage + dmg);
	}

	public static void SetOn(bool flag)
	{
		m_on = flag;
	}

}
