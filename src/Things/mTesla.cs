/*
 * Tesla weapon that spins up a rotor and turns on lights as its attack delay fills, then fires one
 * lightning strike at the target part. Start caches the child effects under the animation object.
 * Update drives the rotor and charge visuals from m_state. OnShot locks the weapon until
 * FixedUpdate sees the lightning end, then clears the target so the next loop picks a new one.
 * BuildingMode resets all visuals.
 */
using UnityEngine;

public class mTesla : BaseWeapon 
{
	public float m_maxRotorSpeed = 20;

	Lighting m_lighting;
	Transform m_lightingPos;
	SimpleProgressor m_progressor;
	bool m_fixed = false;
	float m_originalFollowRadius;
	float m_originalRotationSpeed;
	float m_currRotorSpeed = 0;
	Transform m_rotor;
	GameObject m_light1;
	GameObject m_light2;
	bool m_inSlow = false;
	ParticleSystem m_sparksFx;
	ParticleSystem m_shotFx;
	bool wt;

	protected override void Start ()
	{
		base.Start();

		m_weaponObj = gameObject.transform.Find("m_tesla_animation").gameObject;
		m_lighting = transform.Find("m_tesla_animation/lighting").GetComponent<Lighting>();
		m_lighting.singleStrike = true;
		m_lighting.gameObject.SetActive(false);
		m_lightingPos = transform.Find("m_tesla_animation/lighting/B");
		m_progressor = transform.Find("m_tesla_animation/progressor").GetComponent<SimpleProgressor>();
		m_rotor = transform.Find("m_tesla_animation/m_tesla-m_tesla_rotor");
		m_light1 = transform.Find("m_tesla_animation/light_blue_1").gameObject;
		m_light2 = transform.Find("m_tesla_animation/light_blue_2").gameObject;
		m_sparksFx  = transform.Find("m_tesla_animation/sparks_fx").GetComponent<ParticleSystem>();
		m_shotFx  = transform.Find("m_tesla_animation/shot_fx").GetComponent<ParticleSystem>();
		m_sparksFx.Stop();
		m_shotFx.Stop();
		m_light1.gameObject.SetActive(false);
		m_light2.gameObject.SetActive(false);

		m_originalFollowRadius = m_followRadius;
		m_originalRotationSpeed = m_rotationSpeed;
		m_progressor.SetVals(1, 1);
		
		Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
	}
	
	protected override void Update ()
	{	
		// In state 2 the rotor gains m_maxRotorSpeed per second, about one second to full. Sparks
		// start at 15% of the delay, the first light at 33% and the second at 66%. After a shot,
		// m_inSlow spins the rotor down to zero before charging starts again.
		if( m_state == 2 )
		{
			if( !m_inSlow )
			{
				if( m_ammo > 0 )
				{
					if( m_currRotorSpeed < m_maxRotorSpeed )
					{
						m_currRotorSpeed += Time.deltaTime * m_maxRotorSpeed;
					}
					if( m_delay > m_attackDelay * 0.15f && !m_sparksFx.isPlaying )
					{
						m_sparksFx.Play();
					}
					if( m_delay > m_attackDelay * 0.33f )
					{
						m_light1.gameObject.SetActive(true);
					}
					if( m_delay > m_attackDelay * 0.66f )
					{
						m_light2.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				m_currRotorSpeed -= Time.deltaTime * m_maxRotorSpeed;
				if( m_currRotorSpeed < 0 )
				{
					m_inSlow = false;
					m_currRotorSpeed = 0;
				}
			}
		}
		else if( m_state == 3 )
		{
			m_currRotorSpeed -= Time.deltaTime * m_maxRotorSpeed;
			if( m_currRotorSpeed < 0 )
			{
				m_currRotorSpeed = 0;
			}
			if( !m_sparksFx.isStopped )
			{
				m_sparksFx.Stop();
			}
		}

		// Turns the rotor clockwise by the current speed in degrees per second.
		m_rotor.eulerAngles = new Vector3(m_rotor.eulerAngles.x, m_rotor.eulerAngles.y, m_rotor.eulerAngles.z - m_currRotorSpeed * Time.deltaTime);

		base.Update();
	}
	
	protected override void FixedUpdate()
	{	
		base.FixedUpdate();

		if( m_lighting.GetEnded() && !m_lighting.m_continue) 
		{ 
			m_fixed = false; 
			m_targetId = -1; // need next loop for select target
		}
	}
	
	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		// Level 2 multiplies base damage by 1.42; level 1 leaves it unchanged.
		switch( m_lvl )
		{
		case 1: break;
		case 2: 
			m_damage = m_baseDamage * 1.42f;
			m_gridElement.SetMyPlacementMode(253);
			break;
		}
		m_grid.SetZonesVisible(true, false);
	}

	protected override float FollowAsFireWeapon(RagdollPart _part)
	{
		// While a strike is in progress, returns 0 instead of asking the base class.
		if( m_fixed ) return 0;
		return base.FollowAsFireWeapon(_part);
	}
	
	protected override void OnShot(RagdollPart _part, float distance)
	{
		// m_fixed is set so FollowAsFireWeapon stops. The lightning end is moved to the hit part
		// before regenerating, and the progressor shows the remaining ammo.
		m_inSlow = true;
		m_light1.gameObject.SetActive(false);
		m_light2.gameObject.SetActive(false);
		ChangeState(2);
		m_fixed = true;
		m_lighting.gameObject.SetActive(true);
		m_lighting.GetComponent<Lighting>().Init(8);
		m_lightingPos.transform.position = _part.transform.position;
		m_lighting.GetComponent<Lighting>().Regenerate();
		m_lighting.Continue(false);
		m_progressor.SetVals(m_ammo, m_maxAmmo);

		SoundManager.PlayMTeslaAttack(_audioSource, 0.7f);
		
		m_shotFx.Play();
		m_sparksFx.Stop();
		
		{
			// The pooled hit effect is handed back after its particle duration.
			GameObject obj = PoolManager.instance.teslaHitPool.GetObject();
			PoolManager.instance.ReturnToPool( PoolManager.instance.teslaHitPool, obj, obj.GetComponent<ParticleSystem>().main.duration );
			obj.transform.position = _part.transform.position;
		}
	}

	public override void BuildingMode()
	{
		base.BuildingMode();
		m_fixed = false;
		m_progressor.SetVals(1, 1);
		m_rotor.eulerAngles = new Vector3(m_rotor.eulerAngles.x, m_rotor.eulerAngles.y, 0);
		m_currRotorSpeed = 0;
		m_shotFx.Stop();
		m_sparksFx.Stop();
		m_light1.gameObject.SetActive(false);
		m_light2.gameObject.SetActive(false);
		wt = false;
	}

	public override void PlayMode()
	{
		base.PlayMode();
	}

	void OnDestroy() 
	{
		// Unregisters the collider that Start registered.
		Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
	}
}
