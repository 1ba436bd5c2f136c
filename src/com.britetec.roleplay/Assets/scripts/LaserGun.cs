/*
 * A BaseWeapon whose Attack turns on a child LaserRay. The ray raycasts each frame and calls back
 * TryAttack when it touches a Player part, and TryAttack runs the base attack only in state 3.
 * OnShot and StopAttaking toggle the animator's need_attack flag, the looping idle sound and
 * Achievement82's laser tally, using m_inAttack so each toggle happens once per attack span.
 * FixedUpdate pushes ammo to the progressor each physics step, and the particle collider is
 * registered with Dragon on Start and removed on destroy.
 */
using UnityEngine;

public class LaserGun : BaseWeapon
{
	SimpleProgressor m_progressor = null;
	Animator m_anim;
	LaserRay m_ray;

	bool m_canAttack = false;

	bool m_inAttack = false;

	protected override void Start()
	{
		base.Start();
		m_weaponObj = transform.Find("laser_anim").gameObject;

		m_ray = m_weaponObj.transform.Find("laser_ray").GetComponent<LaserRay>();
		// Gives the ray its gun so it can call TryAttack back on a Player hit.
		m_ray.Init(this);

		StopParticles();

		m_anim = m_weaponObj.GetComponent<Animator>();
		m_progressor = transform.Find("laser_anim").Find("progressor").GetComponent<SimpleProgressor>();

		Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
	}

    public override void InitLevel(int lvl)
    {
		m_lvl = lvl;
		switch(m_lvl)
		{
		case 1:
			break;
		case 2:
			
			// Level 2 raises damage to 1.3 times base, e.g. 10 becomes 13, sets the radius
			// renderer to the attack radius and uses placement mode 253.
			m_damage = m_baseDamage * 1.3f;
			m_radiusRenderer.m_radius1 = m_attackRadius;
            m_gridElement.SetMyPlacementMode(253);
			
			break;
		}
		m_grid.SetZonesVisible(true);
    }

	protected override void FixedUpdate() 
	{
		m_progressor.SetVals( m_ammo, m_maxAmmo);
		base.FixedUpdate();
	}

	void StopParticles()
	{
	}

	protected override float Follow(RagdollPart _part)
	{
		return FollowAsFireWeapon(_part);
	}

	protected override void Attack(RagdollPart _part, float distance)
	{
		m_ray.TurnOn();
		Achievement87.LaserOn();
		Achievement81.Start();
	}

	public void TryAttack(RagdollPart _part, float distance)
	{
		if(m_state == 3)
		{
			m_canAttack = false;
			base.Attack(_part, distance);
		}
	}

	protected override void OnShot(RagdollPart _part, float distance)
	{
		m_anim.SetBool("need_attack", true);
		ChangeState(2);

		if(m_inAttack == false)
		{
			SetActiveIdleSound(true);
			Achievement82.AddLaser(m_gridElement.GetMyPlacement());
		}
		m_inAttack = true;

		// Achievement34 progresses only when ammo reaches zero while the gun sits directly under
		// the grid's block.
		if(m_ammo == 0 && m_grid.GetBlock() && gameObject.transform.parent == m_grid.GetBlock().transform )
		{
			Achievement34.Progress(m_gridElement.GetWeaponType());
		}
	}

	protected override void StopAttaking()
	{
		if(m_inAttack == true)
		{
			Achievement82.RemoveLaser(m_gridElement.GetMyPlacement());

			SetActiveIdleSound(false);
		}
		m_inAttack = false;

		base.StopAttaking();
		StopParticles();
		m_ray.TurnOff();
		m_anim.SetBool("need_attack", false);
	}

	protected override void ResetForBuildingMode()
	{
		StopParticles();
		m_anim.SetBool("need_attack", false);
		m_ray.TurnOff();

		SetActiveIdleSound(false);
	}

	public void SetActiveIdleSound(bool value)
	{
		if(value == true)
		{
			if(_audioSource != null)
				SoundManager.SetIdleSound(_audioSource, WeaponSoundType.LASER_IDLE, 0.7f, true);
		}
		else
		{
			if(_audioSource != null)
			{
				if(_audioSource.isPlaying == true)
				{
					_audioSource.Stop();
				}
			}	
		}
	}

	void OnDestroy()
	{
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
	}
}
