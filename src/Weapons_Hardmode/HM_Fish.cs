/*
 * Throws fish: Attack pays, spawns a fish weapon with this weapon's position, rotation, name and
 * target, then calls RealAttack on that copy. RealAttack stops the copy following the aim, marks
 * it in flight and launches its Rigidbody2D as a dynamic body.
 */
using UnityEngine;

public class HM_Fish : HM_BaseRangedWeapon
{
	protected override void Attack()
	{
		if( IsCanBeBought() )
		{
			if( !isCanAttack() )
			{
				return;
			}

			// A fish already thrown never throws another.
			if( !m_inFlight )
			{
				Buy();

				GameObject fish = HM_WeaponCreater.instance.CreateWeapon( HM_WeaponType.FISH, true );

				fish.transform.position = transform.position;
				fish.transform.rotation = transform.rotation;
				fish.name = gameObject.name;

				fish.GetComponent<HM_Fish>().UpdateAim( m_target, true );
				fish.GetComponent<HM_Fish>().RealAttack();
			}
		}
	}

	void RealAttack()
	{
		m_needUpdatePosAndAim = false;
		m_inFlight = true;

		// the thrown fish lives on as a fish of the hand mode water pool
		Fish fish = GetComponent<Fish>();
		fish.InitForHandMode( Game.instance.GetHMWaterPool() );
		fish.PlayMode();

		m_body = GetComponent<Rigidbody2D>();
		m_body.bodyType = RigidbodyType2D.Dynamic;
		m_body.velocity = GetThrowForce();
	}
}
