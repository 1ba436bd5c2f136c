/*
 * One pooled spear that SpearCenter drives through a move, wait and hide cycle in FixedUpdate.
 * Attack resets it, points it along the aim, offsets it by m_offset and launches it at 15 to 20
 * units per second. Once its local distance passes MAX_OFFSET it stops, waits m_maxWaitTime if it
 * hit something or retracts at once if not. Retracting reverses the velocity, destroys joints,
 * reports to SpearCenter.RemovePart and deactivates the object once back within m_offset.
 * canAttack is true only when all three phases are off.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpearSpear : MonoBehaviour
{
	private const float MAX_OFFSET = 1.55f;
	[SerializeField]
	private SpearType m_type;
	private float m_offset = 0.67f;
	private float m_maxOffset;
	private float m_maxWaitTime = 1.0f;
	private float m_currWaitTime;
	private float m_damage = 1;
	private float m_bloodLvl = 0.0f;

	private SpearCenter m_spear;
	private bool m_inMove = false;
	private bool m_inWait = false;
	private bool m_inHide = false;
	private Rigidbody2D m_body;
	private List<HingeJoint2D> m_joints = new List<HingeJoint2D>();
	private List<RagdollPart> m_hitedParts = new List<RagdollPart>();
	private SpriteRenderer m_blood;
	private Animator m_anim;
	private RagdollPart m_part;
	private Vector3 m_aim;
	private float m_startDelay;
	private bool m_needAttack;
	private DecalManager m_decalManager;
	private bool m_wasHit;

	private List<Sprite> m_bloodSprites;

	/// <summary>
	/// Must run before Attack: it caches components and calls PlayMode to load the blood sprites.
	/// </summary>
	public void Init(SpearCenter spearCenter, float dmg)
	{
		m_damage = dmg;
		m_spear = spearCenter;
		m_body = GetComponent<Rigidbody2D>();
		m_blood = transform.Find("blood").GetComponent<SpriteRenderer>();
		m_blood.gameObject.SetActive(false);
		m_anim = transform.Find("blood").GetComponent<Animator>();
		m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
		PlayMode();
	}

	void Update()
	{
		if(m_needAttack)
		{
			m_startDelay -= Time.deltaTime;
			if(m_startDelay < 0.0f)
			{
				
			}
		}
	}

	void FixedUpdate()
	{
		if(m_inWait)
		{
			m_currWaitTime -= Time.deltaTime;
			if(m_currWaitTime < 0.0f)
			{
				m_inWait = false;
				Vector3 direction = transform.TransformVector(new Vector3(-1, 0)) * 10.0f;
				m_body.velocity = direction;
				m_inHide = true;
				DestroyJoints();
				m_spear.RemovePart(m_part, m_wasHit);
				m_spear.PlayShowHideSFX();
				// On-spear counts taken during this attack are released only if something was hit.
				if(m_wasHit)
				{
					foreach(var part in m_hitedParts)
					{
						part.DecOnSpear();
					}
					m_hitedParts.Clear();
				}
				// Pushes the target part back with a force of 950 unless its ragdoll is still on
				// some spear or the game is in the fatality state.
				if(m_part.GetRagdoll().GetOnSpear() == false && Game.state != "fatality")
				{
					Vector3 partDirection = transform.TransformVector(new Vector3(-1, 0)) * 950.0f;
					m_part.GetComponent<Rigidbody2D>().AddForce(partDirection);
				}
			}
		}
		if(m_inMove)
		{
			float x = transform.localPosition.magnitude;
			if(x > m_maxOffset)
			{
				m_body.velocity = new Vector2();
				m_inMove = false;
				m_inWait = true;
				m_currWaitTime = m_maxWaitTime;
				// A wait time of -1 expires on the next FixedUpdate, so a miss retracts without
				// pausing.
				if(!m_wasHit) { m_currWaitTime = -1.0f; }
			}
		}
		if(m_inHide)
		{
			float x = transform.localPosition.magnitude;
			// Stops once it is back within m_offset (0.67), the distance Attack starts it from.
			if(x < m_offset)
			{
				m_body.velocity = new Vector2();
				m_inHide = false;
				gameObject.SetActive(false);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		if(_collider.gameObject.tag == "Player" && _collider.gameObject.GetComponent<RagdollPart>().isDead == false && m_inMove == true)
		{
			if(Game.instance.GetRagdoll().isHanging && Game.instance.GetRagdoll().IsHangInWeapoinByType(70) == false) { return; }//if ragdoll hanged in some weapon
			// Blood rises by one per hit up to 3; the sprite index is level minus one, so the
			// first hit shows sprite 0, and the Count check skips the update when the list is too
			// short.
			m_bloodLvl ++;
			if(m_bloodLvl > 3.0f)
			{
				m_bloodLvl = 3.0f;
			}
			if(m_bloodLvl < m_bloodSprites.Count)
			{
				if(m_blood.gameObject.activeSelf == false)
				{
					m_blood.gameObject.SetActive(true);
				}
				m_anim.SetInteger("lvl", (int)m_bloodLvl);
				m_blood.sprite = m_bloodSprites[(int)m_bloodLvl - 1];
			}
			var direction = transform.TransformVector(new Vector3(1, 0)) * 5.0f;
			RagdollPart part = _collider.gameObject.GetComponent<RagdollPart>();
			part.GetRagdoll().DealDamage(part.GetPartType(), m_damage, 70, direction, false, m_spear.gameObject);
			m_spear.PlayHitSFX();
			// Ammo is taken once per attack, on the first hit only.
			if(m_wasHit == false)
			{
				m_spear.DecAmmo();
			}
			m_wasHit = true;

			if(part.onSpear == false)
			{
				HingeJoint2D joint = (HingeJoint2D)gameObject.AddComponent(typeof(HingeJoint2D));
				joint.connectedBody = _collider.GetComponent<Rigidbody2D>();
				joint.useLimits = true;
				JointAngleLimits2D limits = new JointAngleLimits2D();
				limits.min = -1.0f;
				limits.max = 1.0f;
				joint.limits = limits;
				m_joints.Add(joint);
				if(part.IsBoxPartType() == false)
				{
					Game.instance.GetRagdoll().AddHoldingWeapon(m_spear);//adding weapon to holding list for add blood
				}
			}
			// Each part is counted once per attack, so the DecOnSpear calls on retract balance
			// these increments.
			if(!m_hitedParts.Contains(part))
			{
				m_hitedParts.Add(part);
				part.IncOnSpear();
			}
			Game.instance.GetRagdoll().spear = m_spear.gameObject;
			m_decalManager.SpawnAllBlood(part, part.transform.position, direction, 1.0f, true, true);
		}
	}

	public void Attack(RagdollPart part, Vector3 aim)
	{
		m_wasHit = false;
		m_part = part;
		m_aim = aim;
		Achievement157.AddHit();
		m_needAttack = false;
		gameObject.SetActive(true);
		transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		transform.right = m_aim;
		// After transform.right is set to the aim, TransformPoint moves the spear m_offset along
		// its own x axis, so an aim of (0,1) starts it 0.67 local units above the holder.
		transform.position = transform.TransformPoint(new Vector3(m_offset, 0.0f));
		m_maxOffset = MAX_OFFSET;
		Vector3 direction = Random.Range(15.0f, 20.0f) * m_aim;
		m_body.velocity = direction;
		m_inMove = true;
		m_spear.PlayShowHideSFX();
	}

	public bool canAttack
	{
		get
		{
			return m_inMove == false && m_inWait == false && m_inHide == false;
		}
	}

	public void PlayMode()
	{
		// Spear sprites are the default; the switch replaces them by type.
		m_bloodSprites = SkinManager.instance.skin.GetDungeonSpearSprites();
		m_blood.gameObject.SetActive(false);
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

	public void BuildingMode()
	{
		m_bloodLvl = 0.0f;
		m_anim.SetInteger("lvl", (int)m_bloodLvl);
		// The Count guard avoids indexing an empty sprite list.
		if(m_bloodSprites.Count > 0)
		{
			m_blood.sprite = m_bloodSprites[(int)m_bloodLvl];
		}
		m_hitedParts.Clear();
		DestroyJoints();
		gameObject.SetActive(false);
	}

	public void DestroyJoints()
	{
		for(int i = 0; i < m_joints.Count; i++)
		{
			// The spear is removed from the holding list on each pass only while the ragdoll still
			// reports hanging in it.
			Destroy(m_joints[i]);
			if(Game.instance.GetRagdoll().IsHangInWeapoin(m_spear))//weapon in list, exist
			{
				Game.instance.GetRagdoll().RemoveHoldingWeapon(m_spear);//removing weapon from list
			}
		}
		m_joints.Clear();
	}
}
