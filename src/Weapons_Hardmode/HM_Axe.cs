/*
 * An axe that follows the mouse: each frame Update aims the holder's TargetJoint2D at the cursor's
 * world position. A living Player-tagged part struck faster than 5 takes damage, but only once the
 * attack delay has passed and the weapon can be bought. Each such hit buys the weapon, restarts
 * the delay, plays the hit sound and spawns blood.
 */
using UnityEngine;

public class HM_Axe : HM_BaseWeapon
{
	private TargetJoint2D m_targetJoint;

	protected override void Start()
	{
		base.Start();
		m_targetJoint = transform.Find("holder").GetComponent<TargetJoint2D>();
	}

	protected override void Update()
	{
		base.Update();
		Vector2 mousePos = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.mousePosition);
		m_targetJoint.target = mousePos;
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		float magnitude = col.relativeVelocity.magnitude;
		RagdollPart part = col.gameObject.GetComponent<RagdollPart>();

		// HM_Bomb.HitByAxe(true) has no other caller: a bomb struck by the axe and then blowing up counts for Achievement250
		HM_Bomb bomb = col.gameObject.GetComponentInParent<HM_Bomb>();
		if (bomb != null)
		{
			bomb.HitByAxe(true);
		}

		if (col.gameObject.tag == "Player" && part != null && !part.isDead)
		{
			if (magnitude > 5)
			{
				DealDamage(part, magnitude);
			}
		}
	}

	void DealDamage(RagdollPart part, float magnitude)
	{
		if (m_currAttackDelay <= m_attackDelay || !IsCanBeBought())
			return;

		Buy();
		m_currAttackDelay = 0;

		// Damage grows with impact speed: with m_damage 10, a hit at speed 17 deals 10 and one at
		// 34 deals 20.
		float damage = m_damage * magnitude / 17;

		// 43 (WEAPON_M_AXE): the type RagdollPart counts for the Armory's axe achievements 238, 241, 242 and 243
		part.GetRagdoll().DealDamage(part.GetPartType(), damage, WeaponManager.WEAPON_M_AXE, default(Vector2), false, gameObject, 0);
		WeaponSound.PlayAxeHit(_audioSource, 1f);

		GameObject.Find("DecalManager").GetComponent<DecalManager>().
									 SpawnAllBlood(part, part.transform.position, transform.TransformVector(new Vector3(1, 0, 0)), 1f, true, true);
	}
}
