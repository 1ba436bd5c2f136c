/*
 * A minigun weapon that shoots ragdoll parts, spawning blood, triggering the shot animation and
 * sound, and ejecting physics sleeve casings into one shared container. In dungeon mode it also
 * drives particles, lights, looping audio and heat-glow sprites. Sleeves live in a static list
 * shared by all instances; the list is capped at m_maxCountOfSleeves, pruned of dead sleeves in
 * each instance's Update and cleared in BuildingMode. The static M_MINIGUNS_ATTACKING lets only
 * one minigun at a time start the looping dungeon shot sound: OnShot takes the slot and
 * StopAttaking releases it. Start must run before CreateSleeve, since it sets the sleeve point and
 * container.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniganFake : BaseWeapon
{
	[Space(10)]
	[SerializeField]
	private GameObject m_sleevePref;
	[SerializeField]
	private AudioClip m_shotSFX;
	[SerializeField]
	private AudioClip m_shotEndSFX;

	[SerializeField]
	private GameObject m_dungeonHead;

	/// <summary>
	/// Cap for all miniguns together, because the list is static; CreateSleeve evicts the oldest
	/// sleeve first.
	/// </summary>
	private static int m_maxCountOfSleeves = 50;

	private static List<GameObject> m_arrSleeves = new List<GameObject>();

	private GameObject m_ammoObj;

	protected SimpleProgressor m_progressor;

	private Animator m_animator;

	private DecalManager m_bloodManager;

	private GameObject m_laser;

	private GameObject m_sleevesContaner;

	private GameObject m_sleevePoint;

	private ParticleSystem m_particles;

	private ParticleSystem m_shotParticles;

	[SerializeField]
	private List<SpriteRenderer> m_heatingSprites = new List<SpriteRenderer>();

	[SerializeField]
	private float m_heatingSpeed = 0.1f;

	/// <summary>
	/// Heating thresholds per group. Each group has Length + 1 sprites, so two entries give groups
	/// 0–2 of three sprites each, and m_heatingSprites needs nine entries.
	/// </summary>
	[SerializeField]
	private float[] m_heatingLevels = new float[2];

	[SerializeField]
	private List<GameObject> m_lightsObjects = new List<GameObject>();

	private bool m_inAttack = false;
	private static int M_MINIGUNS_ATTACKING = 0;

	/// <summary>
	/// m_weaponObj and the optional laser are resolved before base.Start runs, and the remaining
	/// lookups after it.
	/// </summary>
	protected override void Start()
	{
		m_weaponObj = gameObject.transform.Find("miniguntop").gameObject;
		m_sleevePoint = m_weaponObj.transform.Find("sleevePoint").gameObject;
		if (m_weaponObj.transform.Find("body/uzi_lazer") != null)
		{
			m_laser = m_weaponObj.transform.Find("body/uzi_lazer").gameObject;
			m_laser.SetActive(false);
		}
		base.Start();
		m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
		m_animator = m_weaponObj.transform.Find("body").gameObject.GetComponent<Animator>();
		m_attackEnded = m_weaponObj.transform.Find("body").GetComponent<AttackEnded>();
		m_progressor = m_weaponObj.transform.Find("body/progressor").GetComponent<SimpleProgressor>();
		if (isDungeon)
		{
			m_particles = m_weaponObj.transform.Find("particles").GetComponent<ParticleSystem>();
			m_particles.Stop();
			m_shotParticles = m_weaponObj.transform.Find("body/fire").GetComponent<ParticleSystem>();
			m_shotParticles.Stop();
		}
		CreateMiniganSleeveContaner();
		_audioSource.volume = 0.4f;
		Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
	}

	/// <summary>
	/// Level 2 raises damage to 1.5 × base (10 → 15), shows the laser and sets placement mode 253.
	/// Level 1 leaves m_damage untouched.
	/// </summary>
	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		switch (m_lvl)
		{
			case 1:
				if (!isDungeon)
				{
					m_objForOutline.transform.Find("lvl2").gameObject.SetActive(false);
				}
				else
				{
					m_dungeonHead.transform.Find("lvl1").gameObject.SetActive(true);
					m_dungeonHead.transform.Find("lvl2").gameObject.SetActive(false);
					m_objForOutline.transform.Find("lvl1").gameObject.SetActive(true);
					m_objForOutline.transform.Find("lvl2").gameObject.SetActive(false);
				}
				break;
			case 2:
				if (!isDungeon)
				{
					m_objForOutline.transform.Find("lvl2").gameObject.SetActive(true);
				}
				else
				{
					m_dungeonHead.transform.Find("lvl1").gameObject.SetActive(false);
					m_dungeonHead.transform.Find("lvl2").gameObject.SetActive(true);
					m_objForOutline.transform.Find("lvl1").gameObject.SetActive(false);
					m_objForOutline.transform.Find("lvl2").gameObject.SetActive(true);
				}
				m_damage = m_baseDamage * 1.5f;
				if (m_laser != null)
				{
					m_laser.SetActive(true);
				}
				m_gridElement.SetMyPlacementMode(253);
				break;
		}
		m_grid.SetZonesVisible(true, false);
	}

	protected override void UpdateShotAnim()
	{
		base.UpdateShotAnim();
		// Once the animation reports its end, the flag is reset so it fires only once, and the
		// weapon moves to state 2.
		if (m_attackEnded.IsEnded())
		{
			m_attackEnded.Reset();
			ChangeState(2);
		}
	}

	public override void FatalityWaitMode()
	{
		base.FatalityWaitMode();
	}

	protected override void Update()
	{
		base.Update();
		// Stepping i back after RemoveAt keeps the next element from being skipped. Each minigun
		// runs this over the same static list.
		for (int i = 0; i < m_arrSleeves.Count; i++)
		{
			Sleeve component = m_arrSleeves[i].GetComponent<Sleeve>();
			if (component.IsDead())
			{
				UnityEngine.Object.Destroy(m_arrSleeves[i]);
				m_arrSleeves.RemoveAt(i);
				i--;
			}
		}
		m_progressor.SetVals(m_ammo, m_maxAmmo);
		UpdateHeating();
	}

	private void UpdateHeating()
	{
		if (isDungeon)
		{
			if (IsAttacking())
			{
				Heating(0, true);
			}
			else
			{
				Heating(0, false);
			}
		}
	}

	private void ResetHeating()
	{
		for (int i = 0; i < m_heatingSprites.Count; i++)
		{
			Color color = m_heatingSprites[i].color;
			color.a = 0f;
			m_heatingSprites[i].color = color;
		}
	}

	/// <summary>
	/// Heating up raises alpha by m_heatingSpeed per second and cooling lowers it at one eighth of
	/// that rate (0.1 gives +0.1/s and -0.0125/s). While heating, a sprite in group lvl recurses
	/// into the next group only once its alpha reaches m_heatingLevels[lvl]; cooling always
	/// recurses. The call sits inside the sprite loop, so the next group is advanced once for each
	/// qualifying sprite.
	/// </summary>
	private void Heating(int lvl, bool isUP)
	{
		int spritesPerLvl = m_heatingLevels.Length + 1;
		for (int i = spritesPerLvl * lvl; i < spritesPerLvl * (lvl + 1) ; i++)
		{
			Color color = m_heatingSprites[i].color;
			if (isUP)
			{
				color.a += m_heatingSpeed * Time.deltaTime;
			}
			else
			{
				color.a -= m_heatingSpeed * Time.deltaTime / 8f;
			}
			if (color.a >= 1f)
			{
				color.a = 1f;
				// Only the last group (lvl 2 with two thresholds) reports the achievement at full
				// alpha.
				if (lvl == 2)
				{
					Achievement173.Progress(this);
				}
			}
			if (color.a <= 0f)
			{
				color.a = 0f;
			}
			if (lvl < m_heatingLevels.Length)
			{
				if (color.a >= m_heatingLevels[lvl] || !isUP)
				{
					Heating(lvl + 1, isUP);
				}
			}
			// Written back after recursion, using the value clamped above.
			m_heatingSprites[i].color = color;
		}
	}

	protected void OnShot()
	{
		m_animator.SetTrigger("attack");
		if (isDungeon)
		{
			if (m_particles.isStopped && m_lvl == 2)
			{
				m_particles.Play();
			}
			if (m_shotParticles.isStopped)
			{
				m_shotParticles.Play();
			}
			m_lightsObjects.ForEach(delegate (GameObject x) { x.SetActive(true); });
			// The first dungeon minigun to fire takes the shared slot and starts the looping clip
			// with a random pitch between 0.9 and 1.1.
			if (!m_inAttack && M_MINIGUNS_ATTACKING < 1)
			{
				M_MINIGUNS_ATTACKING++;
				m_inAttack = true;
				_audioSource.loop = true;
				_audioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
				_audioSource.clip = m_shotSFX;
				_audioSource.Play();
			}
		}
		else
		{
			WeaponSound.PlayMinigun(_audioSource, 1f);
		}
		// Counts the achievement when ammo is empty and the weapon sits directly under the grid
		// block.
		if (m_ammo == 0 && m_grid.GetBlock() != null && gameObject.transform.parent == m_grid.GetBlock().transform)
		{
			Achievement34.Progress(m_gridElement.GetWeaponType());
		}
	}

	protected override void StopAttaking()
	{

		// Only the instance holding the slot releases it and swaps the loop for the one-shot end
		// clip.
		if (m_wasAttaking && isDungeon)
		{
			m_lightsObjects.ForEach(delegate (GameObject x) { x.SetActive(false); });
			m_shotParticles.Stop();
			if (m_particles.isPlaying)
			{
				m_particles.Stop();
			}
			if (m_inAttack)
			{
				M_MINIGUNS_ATTACKING--;
				m_inAttack = false;
				_audioSource.Stop();
				Debug.Log("_audioSource.Stop();");
				_audioSource.loop = false;
				_audioSource.clip = m_shotEndSFX;
				_audioSource.Play();
			}
		}
		base.StopAttaking();
	}

	protected override void GoToIdle()
	{
		base.GoToIdle();
	}

	protected override float Follow(RagdollPart _part)
	{
		return FollowAsFireWeapon(_part);
	}

	protected override void Attack(RagdollPart _part, float distance)
	{
		Shot(_part, distance, true);
		Vector3 aim = m_lastAim;
		float angle = LightingSegment.GetAngle(aim);
		aim = LightingSegment.SetAngle(aim, angle);
		m_bloodManager.SpawnAllBlood(_part, _part.transform.position, aim, 1f, true, true);
		Achievement14.Start();
		OnShot();
	}

	public override void BuildingMode()
	{
		m_inAttack = false;
		// Resets the shared counter for all miniguns.
		M_MINIGUNS_ATTACKING = 0;
		base.BuildingMode();
		_audioSource.Stop();
		ClearSleeves();
		if (isDungeon)
		{
			m_particles.Stop();
			m_shotParticles.Stop();
			ResetHeating();
		}
	}

	public void CreateSleeve()
	{
		// Instantiates first, then evicts the oldest sleeve if the list is full, so it never
		// exceeds 50.
		GameObject gameObject = UnityEngine.Object.Instantiate(m_sleevePref);
		if (m_arrSleeves.Count == m_maxCountOfSleeves)
		{
			UnityEngine.Object.Destroy(m_arrSleeves[0]);
			m_arrSleeves.RemoveAt(0);
		}
		m_arrSleeves.Add(gameObject);
		gameObject.transform.parent = m_sleevesContaner.transform;
		gameObject.transform.position = m_sleevePoint.transform.position;
		Rigidbody2D component = gameObject.GetComponent<Rigidbody2D>();
		// Takes the body's world +x direction, rotates it -90° and scales it to length 2; a body
		// facing (1, 0) ejects with impulse (0, -2).
		Vector3 v = (m_weaponObj.transform.Find("body").TransformPoint(new Vector3(0f, 0f, 0f)) - m_weaponObj.transform.Find("body").TransformPoint(new Vector3(-0.5f, 0f, 0f)));
		v = Quaternion.Euler(0f, 0f, -90f) * v;
		v.Normalize();
		v *= 2f;
		component.AddForce(v, ForceMode2D.Impulse);
		// The integer Random.Range excludes its maximum, so the spin is 500–999.
		component.angularVelocity = UnityEngine.Random.Range(500, 1000);
	}

	private void ClearSleeves()
	{
		if (m_arrSleeves.Count == 0)
		{
			return;
		}
		for (int i = 0; i < m_arrSleeves.Count; i++)
		{
			UnityEngine.Object.Destroy(m_arrSleeves[i]);
		}
		m_arrSleeves.Clear();
	}

	/// <summary>
	/// The container is found by name or created and kept across scene loads, so every minigun
	/// shares it.
	/// </summary>
	private void CreateMiniganSleeveContaner()
	{
		m_sleevesContaner = GameObject.Find("miniganSleevesContaner");
		if (m_sleevesContaner == null)
		{
			m_sleevesContaner = new GameObject();
			m_sleevesContaner.name = "miniganSleevesContaner";
			UnityEngine.Object.DontDestroyOnLoad(m_sleevesContaner);
		}
	}

	public override void SetProgressorColorMoreAmmo()
	{
		m_progressor.SetBarColorMoreAmmo();
	}

	public override void SetProgressorColorGreen()
	{
		m_progressor.SetGreenBarColor();
	}

	/// <summary>
	/// Undoes the registration made in Start.
	/// </summary>
	private void OnDestroy()
	{
		Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
	}
}
