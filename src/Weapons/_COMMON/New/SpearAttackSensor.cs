/*
 * Starts the parent Spear's attack when a live Player part enters or stays in this trigger and the
 * spear has ammo. Spear.StartAttack ignores calls outside state 3, so repeated stay events do not
 * restart an attack in progress.
 */
using UnityEngine;

public class SpearAttackSensor : MonoBehaviour
{
	Spear m_spear;
	
	void Start()
	{
		m_spear = GetComponentInParent<Spear>();
	}

	private void OnTriggerStay2D(Collider2D _collider)
	{
		TryAttack(_collider);
	}

	private void OnTriggerEnter2D(Collider2D _collider)
	{
		TryAttack(_collider);
	}

	private void TryAttack(Collider2D _collider)
	{
		if (_collider.gameObject.tag == "Player" &&
			!_collider.gameObject.GetComponent<RagdollPart>().isDead &&
			m_spear != null &&
			m_spear.HaveAmmo())
		{
			// A hanging ragdoll triggers the spear only if it hangs on a spear-type weapon.
			if(Game.instance.GetRagdoll().isHanging && !Game.instance.GetRagdoll().IsHangInWeapoinByType(WeaponManager.WEAPON_M_SPEAR))
				return;
			
			m_spear.StartAttack();
		}
	}
}
