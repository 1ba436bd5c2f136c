/*
 * Trigger on a Spear weapon that pins living ragdoll parts with stiff hinge joints, deals damage
 * and raises a blood level. Each valid entry adds a joint only if the part is not already on a
 * spear, then raises blood, plays sound, takes ammo and deals damage when the spear allows it.
 * RemoveJoint undoes the joints and the on-spear counts. BuildingMode and StartAttack deactivate
 * and reactivate the sensor object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpearSensor : MonoBehaviour
{
	[SerializeField]
	private SpearType m_type;
	[SerializeField]
	private SpriteRenderer m_blood;

	private Spear m_spear;
	private List<HingeJoint2D> m_joints = new List<HingeJoint2D>();
	private List<RagdollPart> m_parts = new List<RagdollPart>();
	private float m_jointDelay = 0.03f;
	private float m_currentJointDelay;

	private Animator m_bloodAnim;
	private float m_bloodLvl = 0.0f;

	private List<Sprite> m_bloodSprites;

	void Start()
	{
		m_spear = GetComponentInParent<Spear>();
		m_bloodAnim = transform.Find("blood").GetComponent<Animator>();
		InitBloodSprites();
	}

	void OnEnable()
	{
		// OnEnable can run before Start, so it fetches the animator itself and clamps the stored
		// level to 3 before applying it.
		if(m_bloodLvl >= 3.0f) { m_bloodLvl = 3.0f; }
		m_bloodAnim = transform.Find("blood").GetComponent<Animator>();
		m_bloodAnim.SetInteger("lvl", (int)m_bloodLvl);
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		GameObject currentSpear = Game.instance.GetRagdoll().spear;
		if(Game.instance.GetRagdoll().isHanging && Game.instance.GetRagdoll().IsHangInWeapoinByType(48) == false) { return; }//if ragdoll hanged in some weapon
		if(_collider.gameObject.tag == "Player" && _collider.gameObject.GetComponent<RagdollPart>().isDead == false && !m_spear.inHideDelay)
		{
			RagdollPart part = _collider.gameObject.GetComponent<RagdollPart>();
			if(part.onSpear == false)
			{
				HingeJoint2D joint = (HingeJoint2D)gameObject.AddComponent(typeof(HingeJoint2D));
				joint.connectedBody = _collider.GetComponent<Rigidbody2D>();
				joint.useLimits = true;
				// Limits of ±1 degree keep the pinned part almost rigid against the spear.
				JointAngleLimits2D limits = new JointAngleLimits2D();
				limits.min = -1.0f;
				limits.max = 1.0f;
				joint.limits = limits;
				part.IncOnSpear();
				m_parts.Add(part);
				m_joints.Add(joint);
				if(part.IsBoxPartType() == false)
				{
					Game.instance.GetRagdoll().AddHoldingWeapon(m_spear);//adding weapon to holding list for add blood
				}
			}


			m_spear.SetLastPart(part);
			// Blood rises by 0.5 per entry, so the integer index steps every second hit: 0.5 gives
			// 0, 1.0 gives 1, and the cap of 3 needs at least four sprites.
			m_bloodLvl += 0.5f;
			if(m_bloodLvl >= 3.0f)
			{
				m_bloodLvl = 3.0f;
			}
			m_bloodAnim.SetInteger("lvl", (int)m_bloodLvl);
			m_blood.sprite = m_bloodSprites[(int)m_bloodLvl];
			m_spear.NeedAttackSound();
			m_spear.TryTakeAmmo();
			if(m_spear.CanDealDamage())
			{
				part.GetRagdoll().DealDamage(part.GetPartType(), m_spear.GetDamage(), 48, Vector2.zero, false, m_spear.gameObject);
				m_spear.IncHitsOnAttack();
			}
			Game.instance.GetRagdoll().spear = m_spear.gameObject;
			DecalManager.instance.SpawnAllBlood(part, part.GetPosition(), transform.TransformVector(new Vector3(1, 0)), Random.Range(0.8f, 1.0f), true, true);
		}
	}

	void Update()
	{

	}

	/// <summary>
	/// Destroys every joint, removes the spear from the ragdoll's holding list while it is there,
	/// and decrements the on-spear count of each tracked part.
	/// </summary>
	public void RemoveJoint()
	{
		foreach(var joint in m_joints)
		{
			Destroy(joint);
			if(Game.instance.GetRagdoll().IsHangInWeapoin(m_spear))
			{
				Game.instance.GetRagdoll().RemoveHoldingWeapon(m_spear);
			}
		}
		m_joints.Clear();

		foreach(var part in m_parts)
		{
			part.DecOnSpear();
		}
		m_parts.Clear();
	}

	private void SpawnBlood(RagdollPart part)
	{
		DecalManager.instance.SpawnAllBlood(part,part.GetPosition(), transform.TransformVector(new Vector3(1, 0)), Random.Range(0.8f, 1.0f), true, true);
	}

	public void BuildingMode(bool resetBlood)
	{
		if(resetBlood)
		{
			m_bloodLvl = 0.0f;
		}
		gameObject.SetActive(false);
	}

	public void StartAttack()
	{
		gameObject.SetActive(true);
		// The blood sprite is cleared only when BuildingMode reset the level to zero.
		if(m_bloodLvl == 0.0f)
		{
			m_blood.sprite = null;
		}
	}

	private void InitBloodSprites()
	{
		// For a type outside these three cases m_bloodSprites stays unassigned.
		switch(m_type)
		{
			case SpearType.SPEAR:
				m_bloodSprites = SkinManager.instance.skin.GetDungeonSpearSprites();
			break;

			case SpearType.PITCHFORK2:
				m_bloodSprites = SkinManager.instance.skin.GetDungeonPitchfork2Sprites();
			break;

			case SpearType.PITCHFORK4:
				m_bloodSprites = SkinManager.instance.skin.GetDungeonPitchfork4Sprites();
			break;
		}
	}
}
