/*
 * A wall spike trap. Init spawns a row of spears from random prefabs. StartAttack, which acts only
 * in state 3, lays the spears out and switches to state 4, after which FixedUpdate runs two
 * phases: the spears extend until each passes m_spearPosOffset, then after m_hideDelay they
 * retract, knock the last hit part back and return the weapon to state 2. Each attack spends at
 * most one ammo through TryTakeAmmo and allows at most m_maxHitsOnThisAttack hits through
 * CanDealDamage and IncHitsOnAttack.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spear : BaseWeapon
{
	public const float SPEAR_BACK_FORCE = 950f;
	
	[Space(20f)]
	[SerializeField]
	private List<GameObject> m_spearsPref = new List<GameObject>();
	[SerializeField]
	private int m_spearsCount = 6;

	private GameObject m_spearsContaner;
	private GameObject m_sensor;
	private List<GameObject> m_spears = new List<GameObject>();
	private List<float> m_spearsSpeed = new List<float>();

	private bool m_needShowSpears = false;
	private bool m_needHideSpears = false;
	private float m_currentHideDelay = 0f;
	private float m_hideDelay = 1f;
	private float m_spearPosOffset = 2.85f;
	private bool m_needAttackSound;
	private const float MAX_SOUND_DELAY = 0.2f;
	private SimpleProgressor m_progressor;
	private RagdollPart m_lastPart;
	private int m_hitsOnThisAttack = 0;
	private int m_maxHitsOnThisAttack = 8;
	private bool m_takenAmmoOnThisAttack = false;
	private float m_soundAttackDelay = MAX_SOUND_DELAY;

	protected override void Start()
	{
		base.Start();

		// Registered with Dragon here and removed again in OnDestroy.
		Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
	}

	public void Init()
	{
		m_spearsContaner = transform.Find("art/spears").gameObject;
		m_progressor = transform.Find("walls/progressor").GetComponent<SimpleProgressor>();
		m_sensor = transform.Find("walls/sensor").gameObject;

		// Paired with the decrement in OnDestroy.
		MaskManager.needMask++;

		for (int i = 0; i < m_spearsCount; i++)
		{
			int ind = UnityEngine.Random.Range(0, m_spearsPref.Count);
			var go = Instantiate(m_spearsPref[ind]);
			go.transform.SetParent(m_spearsContaner.transform);
			go.SetActive(false);

			m_spears.Add(go);

			m_spearsSpeed.Add(20f);
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		UpdateShowSpears();
		UpdateHideSpears();
	}

	protected override void Update()
	{
		base.Update();

		// Requests are batched: the sound plays 0.2 s after NeedAttackSound, and further requests
		// in that window add no extra sound.
		if (m_needAttackSound)
		{
			m_soundAttackDelay -= Time.deltaTime;
			if (m_soundAttackDelay < 0)
			{
				SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.SPIKES_ATTACK, 0.5f);
				m_needAttackSound = false;
				m_soundAttackDelay = MAX_SOUND_DELAY;
			}
		}
	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		switch (m_lvl)
		{
			case 1:
			{
				break;
			}
			case 2:
			{
				m_maxAmmoMultipler = 1.34f;
				m_gridElement.SetMyPlacementMode(13);
				break;
			}
		}

		m_grid.SetZonesVisible(true, false);
	}

	public void SetLastPart(RagdollPart part)
	{
		m_lastPart = part;
	}

	public void TryTakeAmmo()
	{
		// At most one ammo per attack; StartAttack clears the flag again.
		if (!m_takenAmmoOnThisAttack)
		{
			m_ammo--;
			m_progressor.SetVals(m_ammo, m_maxAmmo);
			m_takenAmmoOnThisAttack = true;
			if (m_ammo == 0)
			{
				Achievement226.Progress();
			}
		}

	}

	public void StartAttack()
	{
		if (m_state == 3)
		{
			m_takenAmmoOnThisAttack = false;
			m_hitsOnThisAttack = 0;
			m_delay = 0f;
			
			m_state = 4;
			
			MaskManager maskManager = GameObject.Find("MaskManager").GetComponent<MaskManager>();
			maskManager.NeedGenerateMask();

			SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.SPIKES_HIDE, 1f);

			for (int i = 0; i < m_spears.Count; i++)
			{
				// Spreads the spears evenly in y from -0.54 to 0.54; with 6 spears, i = 2 gives
				// procent 0.4 and yy = -0.108.
				float procent = (float) i / (m_spears.Count - 1);
				// With one spear the division above is 0/0, so procent is forced to 0, which
				// places the spear at -0.54.
				if (m_spears.Count == 1)
				{
					procent = 0;
				}

				float yy = 1.08f * procent - 0.54f;
				var pos = new Vector3(UnityEngine.Random.Range(-0.5f, 0f), yy);
				m_spears[i].GetComponent<SpearSensor>().StartAttack();
				m_spears[i].transform.localPosition = pos;

				var ang = Vector3.zero;
				// Spears below the middle get a tilt of 0 to 5 degrees, and those at or above it
				// get 0 to -5.
				if (pos.y < 0)
				{
					ang = new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 5f));
				}
				else
				{
					ang = new Vector3(0f, 0f, UnityEngine.Random.Range(-5f, 0f));
				}

				// Mirrored spears (negative x scale) are turned around by 180 degrees.
				if (m_spears[i].transform.localScale.x < 0)
				{
					ang.z += 180;
				}

				m_spears[i].transform.localEulerAngles = ang;
			}

			m_sensor.SetActive(false);
			m_needShowSpears = true;
		}
	}

	public bool needHideSpears
	{
		get { return m_needHideSpears; }
	}

	public override void PlayMode()
	{
		base.PlayMode();
		m_delay = m_attackDelay + 1f;
		m_sensor.SetActive(true);
	}

	public override void BuildingMode()
	{
		m_lastPart = null;
		base.BuildingMode();
		m_currentHideDelay = 0f;
		m_needShowSpears = false;
		m_needHideSpears = false;

		if (m_progressor != null)
		{
			m_progressor.SetVals(1, 1);
		}

		m_hideSoundPlayed = false;

		ResetSpears(true);

		transform.Find("fatality_black").gameObject.SetActive(false);
	}

	private void UpdateShowSpears()
	{
		if (m_needShowSpears)
		{
			bool needStopShow = true;

			for (int i = 0; i < m_spears.Count; i++)
			{
				Rigidbody2D rigidbody2D = m_spears[i].GetComponent<Rigidbody2D>();
				// Each spear keeps moving along its own right direction, signed by the weapon's
				// mirroring, until its local offset exceeds 2.85; the phase ends when no spear is
				// still moving.
				if (m_spears[i].transform.localPosition.magnitude <= m_spearPosOffset)
				{
					rigidbody2D.velocity = rigidbody2D.transform.right * m_spearsSpeed[i] * Mathf.Sign(transform.localScale.x);
					needStopShow = false;
				}
				else
				{
					rigidbody2D.velocity = Vector2.zero;
				}
			}

			if (needStopShow)
			{
				m_needShowSpears = false;
				m_needHideSpears = true;
			}
		}
	}

	public bool inHideDelay
	{
		get { return m_currentHideDelay >= m_hideDelay; }
	}

	private bool m_hideSoundPlayed = false;

	private void UpdateHideSpears()
	{
		if (m_needHideSpears)
		{
			// This runs from FixedUpdate, so Time.deltaTime here is the fixed step; retraction
			// starts once the total reaches m_hideDelay (1 s).
			m_currentHideDelay += Time.deltaTime;
			if (inHideDelay)
			{
				if (!m_hideSoundPlayed)
				{
					SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.SPIKES_HIDE, 1f);
					m_hideSoundPlayed = true;
				}

				bool needStopHide = true;

				for (int i = 0; i < m_spears.Count; i++)
				{
					m_spears[i].GetComponent<SpearSensor>().RemoveJoint();

					Rigidbody2D rigidbody2D = m_spears[i].GetComponent<Rigidbody2D>();
					// Each spear is pulled back at speed 10 until its local x is no longer
					// positive.
					if (m_spears[i].transform.localPosition.x > 0)
					{
						rigidbody2D.velocity = rigidbody2D.transform.right * -10f * Mathf.Sign(transform.localScale.x);

						needStopHide = false;
					}
					else
					{
						rigidbody2D.velocity = Vector2.zero;
					}
				}

				// The knockback of 950 along the weapon's local -x is applied once, then
				// m_lastPart is cleared.
				if(m_lastPart != null && !m_ragdoll.GetOnSpear() && Game.state != "fatality")
				{
					Vector3 forceVector = transform.TransformVector(new Vector3(-1f,0f))*SPEAR_BACK_FORCE;
					m_lastPart.GetComponent<Rigidbody2D>().AddForce(forceVector);
					m_lastPart = null;
				}
				
				if (needStopHide)
				{
					// A constraints value of 0 clears all Rigidbody2D constraints on the ragdoll
					// parts.
					m_ragdollParts.ForEach(x => x.GetComponent<Rigidbody2D>().constraints = 0);
					m_currentHideDelay = 0f;
					m_needHideSpears = false;
					m_state = 2;

					// Passing false keeps the spears' blood, whereas BuildingMode passes true.
					ResetSpears(false);
					m_sensor.SetActive(true);
					m_hideSoundPlayed = false;

					Game.instance.GetRagdoll().spear = null;
				}
			}
		}
	}

	private void ResetSpears(bool resetBlood)
	{
		foreach (GameObject spear in m_spears)
		{
			spear.GetComponent<SpearSensor>().BuildingMode(resetBlood);
		}

		Game.instance.GetRagdoll().spear = null;
	}

	public int placement
	{
		get { return m_gridElement.GetMyPlacement(); }
	}

	private void OnDestroy()
	{
		Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);

		if (MaskManager.needMask > 0)
		{
			MaskManager.needMask--;
		}
	}

	public void NeedAttackSound()
	{
		m_needAttackSound = true;
	}

	public bool CanDealDamage()
	{
		// With the cap of 8, hits 0 through 7 deal damage.
		return m_hitsOnThisAttack < m_maxHitsOnThisAttack;
	}

	public void IncHitsOnAttack()
	{
		m_hitsOnThisAttack++;
	}
}
