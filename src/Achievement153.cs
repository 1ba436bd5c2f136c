/*
 * Weapon attacks drive a two-step sequence. A wheel attack while the wheel is in turbo sets step
 * 1, and a later rapier attack completes at step 2. Gate attacks keep the step, and other attacks
 * reset it; Update does nothing.
 */
using UnityEngine;

public class Achievement153 : BaseAchievement
{
	private static bool m_wasOnWheel = false;

	public Achievement153()
	{
	}

	public override void Init()
	{
		m_wasOnWheel = false;
		m_curProgress = 0;
		m_maxProgress = 2;
	}

	public override void Update()
	{
	}

	public override void OnWeaponAttack(int type, GameObject weapon)
	{
		if (type == GameState.WFT_WHEEL)
		{
			Wheel wheel = weapon.GetComponent<Wheel>();

			if (wheel.IsInTurbo())
			{
				m_wasOnWheel = true;
				m_curProgress = 1;
			}
		}
		else if (type == GameState.WFT_RAPIER &&
				 m_wasOnWheel)
		{
			m_completed = true;
			m_curProgress = 2;
		}
		else if (type != GameState.WFT_GATE)
		{
			m_wasOnWheel = false;
			// Any type other than wheel, rapier or gate lands here, as does a rapier attack with
			// no wheel step before it.
			m_curProgress = 0;
		}
	}
}
