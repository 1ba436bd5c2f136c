/*
 * Drives a guillotine blade that slides along its local x axis. When the on-sensor has reported
 * potential targets, FixedUpdate starts a drop, and the blade's Rigidbody2D carries the blade to
 * bot_pos. There DealDamage hits whatever the damage sensor reported, and after a short rest the
 * blade rises back to its start. Each drop that hits costs one ammo and raises the blood level
 * shown on four sprite renderers; with no ammo left the blade stays down. The cog and wheel art
 * rotate in step with the blade's travel, and BuildingMode restores the initial state.
 */
using System.Collections.Generic;
using UnityEngine;

public class Guillotine : BaseWeapon
{
	[Range(0.01f, 5.0f)]
	public float m_moveTime = 0.1f;
	[SerializeField]
	private GameObject m_wheel;

	private Transform m_botPos;
	private Transform m_blade_become_triger_pos;
	private Transform m_blade_become_triger_pos_2;
	private Transform m_cog;
	private GameObject m_blade;


	/// <summary>
	/// Parts inside the blade's damage sensor, hit and cleared on each drop.
	/// </summary>
	private List<RagdollPart> m_partsToDamage = new List<RagdollPart>();
	/// <summary>
	/// Parts inside the on-sensor; any entry here starts a drop.
	/// </summary>
	private List<RagdollPart> m_partsPotentialTargets = new List<RagdollPart>();
	private List<SpriteRenderer> m_bloods = new List<SpriteRenderer>();
	/// <summary>
	/// Per-renderer sprite lists indexed by blood level, filled in PlayMode in the same order as
	/// m_bloods.
	/// </summary>
	private List<List<Sprite>> m_bloodSprites = new List<List<Sprite>>();

	private Vector3 m_initialPos;
	private bool m_inMove = false;
	private bool m_isDown = false;
	private bool m_isMovingDown = false;
	private float m_prevX = 0.0f;

	private Rigidbody2D m_bladeBody;

	private const float m_cogRadius = 0.4f;
	/// <summary>
	/// Circumference of the cog, 2π × m_cogRadius (2π × 0.4 ≈ 2.513), used to turn blade travel
	/// into cog degrees.
	/// </summary>
	private const float m_cogCircleSize = 2.5132742f;

	private float m_maxTimeDown = 0f;
	private float m_currTimeDown = 0f;

    private bool m_canAttack = false;

	private SimpleProgressor m_progressor;
	private DecalManager m_decalManager;

	private int m_bloodLvl = 0;

	private AudioSource m_audioSource;

	protected override void Start()
	{
		base.Start();



		m_botPos = transform.Find("bot_pos");
		m_blade_become_triger_pos = transform.Find("blade_become_triger_pos");
		m_blade_become_triger_pos_2 = transform.Find("blade_become_triger_pos_2");
		m_blade = transform.Find("blade").gameObject;
		m_initialPos = m_blade.transform.localPosition;
		m_bladeBody = m_blade.GetComponent<Rigidbody2D>();

		m_cog = transform.Find("bg/cog");

		// Rest time at the bottom: with m_attackDelay 2, the blade waits 0.4 s before rising.
		m_maxTimeDown = m_attackDelay * 0.2f;

		m_bloods.Add(m_blade.transform.Find("blood").GetComponent<SpriteRenderer>());
		m_bloods.Add(m_blade.transform.Find("m_gulliotine-m_gil_wood/blood").GetComponent<SpriteRenderer>());
		m_bloods.Add(transform.Find("base/blood").GetComponent<SpriteRenderer>());
		m_bloods.Add(transform.Find("base/blood_front").GetComponent<SpriteRenderer>());

		m_progressor = transform.Find("progressor").GetComponent<SimpleProgressor>();
		m_progressor.SetVals(1, 1);
		m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();

		UpdateBloodLvl();

		Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);

		// Balanced by the guarded decrement in OnDestroy.
		++MaskManager.needMask;

		m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
	}


	public override void PlayMode()
	{
		base.PlayMode();
		m_bloodSprites.Clear();
		m_bloodSprites.Add(SkinManager.instance.skin.GetDungeonGuillotineBladeSprites());
		m_bloodSprites.Add(SkinManager.instance.skin.GetDungeonGuillotineWoodSprites());
		m_bloodSprites.Add(SkinManager.instance.skin.GetDungeonGuillotineBaseSprites());
		m_bloodSprites.Add(SkinManager.instance.skin.GetDungeonGuillotineBaseSpritesFront());
	}

	void UpdateBloodLvl()
	{
		for (int i = 0; i < m_bloods.Count; i++)
		{
			if (!m_bloods[i].gameObject.activeSelf)
				m_bloods[i].gameObject.SetActive(true);

			// Level 0 hides every renderer, and the && short-circuit keeps the still-empty
			// m_bloodSprites from being indexed when this runs from Start. A level past a list's
			// last sprite also hides that renderer.
			if (m_bloodLvl > 0 && m_bloodLvl < m_bloodSprites[i].Count)
			{
				m_bloods[i].sprite = m_bloodSprites[i][m_bloodLvl];
			}
			else
				m_bloods[i].gameObject.SetActive(false);
		}
	}

	protected override void Update()
	{
		// Dead parts are removed from the targets; the index steps back after RemoveAt so the
		// element shifted into slot i is checked too.
		for(int i = 0; i < m_partsPotentialTargets.Count; i++)
		{
			if(m_partsPotentialTargets[i].isDead)
            {
				m_partsPotentialTargets.RemoveAt(i);
				i--;
            }
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

        // BeginMoveDown checks its own state, so calling it every step while targets remain starts
        // a drop only when the blade is at rest at the top.
        if (m_partsPotentialTargets.Count > 0)
        {
			BeginMoveDown();
        }

		if (m_inMove)
		{
			// Positive while moving down, as x shrinks. For example, 0.1 units of travel gives 360
			// × 0.1 / 2.513 ≈ 14.3 degrees on the cog and twice that on the wheel.
			float x = m_prevX - m_blade.transform.localPosition.x;
			m_prevX = m_blade.transform.localPosition.x;

			float rot = 360 * (x / m_cogCircleSize);

			m_cog.Rotate(new Vector3(0, 0, rot));
			m_wheel.transform.Rotate(new Vector3(0, 0, rot*2));

			// Passing the start position by more than 0.01 ends an upward move, and the blade is
			// snapped back exactly onto it.
			if(m_blade.transform.localPosition.x - 0.01f > m_initialPos.x)
            {
				m_bladeBody.velocity = new Vector2(0, 0);
				m_inMove = false;
				m_blade.transform.localPosition = m_initialPos;
            }

			if (m_inMove)
			{
				// The collider is solid when a move starts. It becomes a trigger past
				// blade_become_triger_pos on the way down, or past blade_become_triger_pos_2 on
				// the way up.
				if (m_blade.transform.localPosition.x < m_blade_become_triger_pos.transform.localPosition.x && m_isMovingDown)
				{
					m_blade.GetComponent<PolygonCollider2D>().isTrigger = true;
				}

				if (m_blade.transform.localPosition.x > m_blade_become_triger_pos_2.transform.localPosition.x && !m_isMovingDown)
				{
					m_blade.GetComponent<PolygonCollider2D>().isTrigger = true;
				}
			}

			// Reaching bot_pos ends the drop: the blade is pinned there, damage is dealt once and
			// the rest timer starts.
			if (m_blade.transform.localPosition.x < m_botPos.transform.localPosition.x)
			{
				m_bladeBody.velocity = new Vector2(0, 0);
				m_inMove = false;
				m_isDown = true;
				m_isMovingDown = false;
				m_currTimeDown = 0;

				m_blade.transform.localPosition = m_botPos.transform.localPosition;

				DealDamage();

				if(m_ammo == 0)
				{
					SetTopCollider(false);
				}
			}
		}

		if (m_isDown)
		{
			m_currTimeDown += Time.fixedDeltaTime;
			// The blade rises only after the rest time and while ammo remains; at 0 ammo it stays
			// down until BuildingMode.
			if (m_currTimeDown > m_maxTimeDown && m_ammo > 0)
			{
				BeginMoveUp();
			}
		}
	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;

		switch (m_lvl)
		{
			case 1:
				break;
			case 2:
				// Level 2 changes the placement mode and raises the ammo multiplier; level 1 and
				// other values change nothing here.
				m_gridElement.SetMyPlacementMode(13);
				m_maxAmmoMultipler = 1.5f;
				break;
		}

		m_grid.SetZonesVisible(true, false);
	}
	

	public void BeginMoveDown()
	{
		// Starts only from rest at the top, and only when a ragdoll is assigned.
		if (!m_inMove && !m_isDown && m_ragdoll != null)
		{			
				m_isMovingDown = true;

				m_inMove = true;

				// Speed is set so the whole distance takes m_moveTime. For example, 1.5 units down
				// in 0.1 s gives -15 units per second along local x, which TransformVector
				// converts to world space with the transform's rotation and scale.
				float speedX = (m_botPos.localPosition.x - m_blade.transform.localPosition.x) / m_moveTime;

				Vector2 vel =transform.TransformVector(new Vector2(speedX, 0 ));

				m_bladeBody.velocity = vel;

				m_prevX = m_blade.transform.localPosition.x;
				m_blade.GetComponent<PolygonCollider2D>().isTrigger = false;
		}
	}
   
	public void BeginMoveUp()
	{
		if (!m_inMove && m_isDown)
		{
			m_isDown = false;

			m_inMove = true;

			m_isMovingDown = false;

			// The rise takes m_attackDelay seconds regardless of distance.
			float speedX = (m_initialPos.x - m_blade.transform.localPosition.x) / m_attackDelay;

			Vector2 vel = transform.TransformVector(new Vector2(speedX, 0));

			m_bladeBody.velocity = vel;

			m_prevX = m_blade.transform.localPosition.x;
			m_blade.GetComponent<PolygonCollider2D>().isTrigger = false;

            SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.GUILLOTINE_UP, 0.35f, true, true);
        }
	}


	public void DealDamage()
	{
		// A drop that hits spends one ammo and one blood level, however many parts were under the
		// blade; a drop with no parts only plays the miss sound.
		if (m_partsToDamage.Count > 0)
		{
			foreach (RagdollPart part in m_partsToDamage)
			{
				Attack(part, 0);
				m_decalManager.SpawnAllBlood(part, part.transform.position, transform.InverseTransformVector(new Vector3(-1, 0, 0)), 2.0f, true, true);
			}

			m_ammo--;
			m_progressor.SetVals(m_ammo, m_maxAmmo);
			m_bloodLvl++;
			UpdateBloodLvl();

            SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.GUILLOTINE_ATTACK, 0.6f, true, true);
        }
		else
        {
            SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.GUILLOTINE_MISS, 1f, true, true);
        }

		// Cleared after every drop, so a part still inside must re-enter the damage sensor to be
		// hit again.
		m_partsToDamage.Clear();

		// The mask is regenerated after every drop, hit or miss.
		MaskManager mask = GameObject.Find("MaskManager").GetComponent<MaskManager>();
		mask.NeedGenerateMask();

	}

	override protected void Attack( RagdollPart _part, float distance)
	{
		Shot(_part, distance, false);
	}

    

    /// <summary>
    /// Called by GuillotineDamageSensor on entry; RemovePart takes the part out again on exit.
    /// </summary>
    public void AddPart(RagdollPart part)
	{
		m_partsToDamage.Add(part);
        Debug.Log("parts: " + m_partsToDamage.Count);
    }

	public void RemovePart(RagdollPart part)
	{
		m_partsToDamage.Remove(part);

        Debug.Log("parts: " + m_partsToDamage.Count);
    }

	public override void BuildingMode()
    {
        base.BuildingMode();
		// Stops the blade, puts it back at its start as a trigger and clears both part lists, so
		// no part from an earlier run carries over.
		m_inMove = false;
		m_isDown = false;
		m_prevX = 0;
		m_blade.transform.localPosition = m_initialPos;
		m_partsToDamage.Clear();
		m_partsPotentialTargets.Clear();
		m_blade.GetComponent<PolygonCollider2D>().isTrigger = true;
		m_bladeBody.velocity = new Vector2(0, 0);
		SetTopCollider(true);
		m_progressor.SetVals(m_maxAmmo, m_maxAmmo);
		m_bloodLvl = 0;
		UpdateBloodLvl();
		m_audioSource.Stop();
		m_wheel.transform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Fed by GuillotineOnSensor; FixedUpdate drops the blade while this list is non-empty.
    /// </summary>
    public void CanAttack(RagdollPart part)
    {
        m_partsPotentialTargets.Add(part);
    }

    public void CanNotAttack(RagdollPart part)
    {
        m_partsPotentialTargets.Remove(part);
    }
	

    public void SetTopCollider(bool combat)
    {
    }

    private void OnDestroy()
    {
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
		// The guard keeps the shared counter from going below zero.
		if(MaskManager.needMask > 0)
        --MaskManager.needMask;
    }
}
