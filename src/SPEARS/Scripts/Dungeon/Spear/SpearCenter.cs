/*
 * Runs a trap that fires up to m_maxSpearsCount pooled SpearSpear children at ragdoll parts
 * reported by a sensor. AddPart gates each shot on ammo, the shared m_delay cooldown, a short
 * per-spear delay and the active-time window, then reuses an idle spear or instantiates a new one.
 * Spears report back through DecAmmo on their first hit and RemovePart when they retract.
 * RemovePart resets the cooldown and, once no part is tracked and the last spear hit, ends the
 * active stage and refills m_currActiveTime. BuildingMode and PlayMode are passed on to every
 * created spear.
 */
using System.Collections.Generic;
using UnityEngine;
public class SpearCenter : BaseWeapon
{
	public int m_maxSpearsCount = 12;
	public float m_maxActiveTime = 1.0f;

	private float m_currActiveTime = 0.0f;
	private bool m_inActiveStage = false;
	private float m_maxSpearDelay = 0.05f;

	[SerializeField]
	private List<GameObject> m_spearsPrefabs;
	private List<SpearSpear> m_createdSpears = new List<SpearSpear>();
	private Transform m_spearsHolder;
	private CircleProgressor m_progressor;
	private List<RagdollPart> m_attackedParts = new List<RagdollPart>();
	private float m_currSpearDelay;
	private MaskManager m_maskManager;

	protected override void Start()
	{
		base.Start();
		m_spearsHolder = transform.Find("shield/spears");
		m_progressor = transform.Find("shield/progressor").GetComponent<CircleProgressor>();

		m_state = 9;
		m_progressorLayer = "WeaponsDungeonBack";
		if(!m_isInMouse)
        {
			m_progressor.SetLayer(m_progressorLayer, 21);
        }

		// Registers this trap in the shared MaskManager.needMask counter, which OnDestroy
		// decrements, and caches the manager that Update asks for a new mask.
		MaskManager.needMask++;
		m_maskManager = GameObject.Find("MaskManager").GetComponent<MaskManager>();
	}

	override protected void FixedUpdate()
	{
		base.FixedUpdate();
		// m_delay grows in fixed time and is compared with m_attackDelay in AddPart; AddPart and
		// RemovePart reset it to zero.
		m_delay += Time.fixedDeltaTime;
	}

	protected override void Update()
	{
		base.Update();
		m_currSpearDelay -= Time.deltaTime;
		if(m_currSpearDelay < 0.0f)
		{
			m_currSpearDelay = 0.0f;
		}
		// The active window only counts down after DecAmmo starts the active stage, and it is
		// clamped at zero so AddPart's check fails once it runs out; with m_maxActiveTime 1.0, new
		// shots stop one second after the first hit.
		if(m_inActiveStage)
		{
			m_currActiveTime -= Time.deltaTime;
			if(m_currActiveTime < 0.0f)
			{
				m_currActiveTime = 0.0f;
			}
		}

		// A new mask is requested every frame while any part is still being attacked.
		if(m_attackedParts.Count > 0)
		{
			m_maskManager.NeedGenerateMask();
		}
	}

	public void AddPart(RagdollPart part)
	{
		if(m_ammo > 0)//if enough ammo
		{
			// While parts are already under attack the cooldown is skipped, so further parts can
			// be hit in the same burst.
			if(m_delay > m_attackDelay || m_attackedParts.Count > 0)
			{
				if(m_currSpearDelay <= 0.0f)
				{
					if(m_currActiveTime > 0.0f)
					{
						m_delay = 0.0f;
						Vector3 aim = (part.transform.position - m_spearsHolder.transform.position).normalized;
						// Each part is targeted at most once until RemovePart drops it from
						// m_attackedParts.
						if(m_attackedParts.Contains(part) == false)
						{
							for(int i = 0; i < m_createdSpears.Count; i++)
							{
								if(m_createdSpears[i].canAttack)
								{
									m_createdSpears[i].Attack(part, aim);
									m_attackedParts.Add(part);
									m_currSpearDelay = m_maxSpearDelay;
									return;
								}
							}
							// A new spear is made only when none is idle; with 12 spears all busy,
							// the part is ignored.
							if(m_createdSpears.Count < m_maxSpearsCount)
							{
								CreateSpear(part, aim);
								m_attackedParts.Add(part);
								m_currSpearDelay = m_maxSpearDelay;
							}
						}
					}
				}
			}
		}	
	}

	private void CreateSpear(RagdollPart part, Vector3 aim)
	{
		// Random.Range with int arguments excludes the upper bound, so id is 0, 1 or 2 and
		// m_spearsPrefabs needs at least three entries.
		int id = Random.Range(0, 3);
		GameObject obj = GameObject.Instantiate(m_spearsPrefabs[id], new Vector3(), new Quaternion(), m_spearsHolder);
		obj.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		obj.SetActive(true);
		SpearSpear spear = obj.GetComponent<SpearSpear>();
		spear.Init(this, m_damage);
		spear.Attack(part, aim);
		m_createdSpears.Add(spear);
	}

	public void RemovePart(RagdollPart part, bool wasHit)
	{
		m_delay = 0.0f;
		m_attackedParts.Remove(part);
		// After a miss with nothing left tracked, m_delay is set above m_attackDelay so the next
		// contact fires at once; after a hit, the active stage ends, the window is refilled and
		// the ragdoll's spear reference is cleared.
		if(wasHit == false && m_attackedParts.Count == 0)
		{
			m_delay = m_attackDelay + 1.0f;
		}
		else if(wasHit == true && m_attackedParts.Count == 0)
		{
			m_inActiveStage = false;
			m_currActiveTime = m_maxActiveTime;
			Game.instance.GetRagdoll().spear = null;
		}
	}

	public override void BuildingMode()
	{
		base.BuildingMode();
		m_progressor.SetVals(1, 1);
		m_attackedParts.Clear();
		foreach(SpearSpear spear in m_createdSpears)
		{
			spear.BuildingMode();
		}
		m_inActiveStage = false;
	}

	public override void PlayMode()
	{
		base.PlayMode();
		// Pre-charges the cooldown so the first contact in play mode fires immediately.
		m_delay = m_attackDelay + 1.0f;
		m_currActiveTime = m_maxActiveTime;
		m_createdSpears.ForEach(x => 
		{
			x.PlayMode();
		});
	}

	public void DecAmmo()
	{
	
		m_ammo--;
		m_progressor.SetVals(m_ammo, m_maxAmmo);
		// Spears call this only on their first hit of an attack, which starts the active-time
		// countdown in Update.
		if(m_inActiveStage == false)
		{
			m_inActiveStage = true;
		}
	}

	/// <summary>
	/// Left empty; attacks are started through AddPart instead.
	/// </summary>
	protected override void Attack(RagdollPart _part, float distance)
	{

	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		// Level 2 doubles the max ammo multiplier; level 1 and any other level keep the base
		// values.
		switch(m_lvl)
		{
			case 1:
			break;

			case 2:
				m_maxAmmoMultipler = 2.0f;
			break;
		}
	}

	public void PlayShowHideSFX()
	{
		SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.SPIKES_HIDE, 0.5f);
	}

	public void PlayHitSFX()
	{
		SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.SPIKES_ATTACK, 0.3f);
	}

	private void OnDestroy()
	{
		// The guard keeps the shared counter from going below zero.
		if(MaskManager.needMask > 0)
        {
			MaskManager.needMask--;
        }
	}

    public override void SetProgressorLayer(string _layerName)
    {
		// Finds the progressor by path on each call, so it does not rely on m_progressor, which is
		// only assigned in Start.
		transform.Find("shield/progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
    }
    public override void ResetProgressorLayer()
    {
        // While the weapon is held under the mouse, its progressor layer is left unchanged.
        if (m_isInMouse) { return; }
		m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
	}
}
