/*
 * A flamethrower weapon. It uses FollowAsFireWeapon for targeting and turns each attack into a
 * Shot. The OnShot callback plays both flame particle systems, the gun and pump animations and a
 * looping idle sound, and StopAttaking and building mode undo that state. Each physics step
 * updates the ammo bar and rotates both flames to match the gun, mirrored when the weapon is
 * flipped. The idle loop gets quieter as more fireguns play at once, using a count shared by every
 * instance.
 */
using UnityEngine;

public class Firegun : BaseWeapon {
	
	GameObject m_fire;
	GameObject m_fire2;
    SimpleProgressor m_progressor;
	Animator m_anim;
	Animator m_pumpAnim;

	private bool m_inAttack;
	
	/// <summary>
	/// Shared by all Firegun instances: the number of idle loops playing right now.
	/// </summary>
	static int _countIdleSounds = 0;
	/// <summary>
	/// Guards the shared count so one gun adds itself at most once.
	/// </summary>
	private bool _isPlayNow;
	
	protected override void Start () {
		base.Start();	
		
		// Assigned after base.Start; every child lookup below goes through gun_holder.
		m_weaponObj = gameObject.transform.Find("gun_holder").gameObject;
		
		m_fire = m_weaponObj.transform.Find("fire").gameObject;
        m_fire2 = m_weaponObj.transform.Find("fire_2").gameObject;
        StopParticles ();

		m_anim = m_weaponObj.transform.Find("firegun_animation_holder").GetComponent<Animator>();
		m_pumpAnim = m_weaponObj.transform.Find("firegun_animation_holder/pump_holder/pump_animation_holder").GetComponent<Animator>();

		var pr = m_weaponObj.transform.Find("firegun_animation_holder").Find("can_holder").Find("can_animation_holder").Find("progressor");
        m_progressor = pr.GetComponent<SimpleProgressor>();

		Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
	}
	
	public override void InitLevel(int lvl) {
		m_lvl = lvl;
		switch (m_lvl) {
			case 1:
				break;
			case 2:
				// Level 2 raises damage by 30%, so a base of 10 becomes 13.
				m_damage = m_baseDamage * 1.3f;
				
				m_gridElement.SetMyPlacementMode(253);
				break;
		}
		
		m_grid.SetZonesVisible(true, false);
	}
	
	protected override void FixedUpdate () {
		// update UI progressor
		m_progressor.SetVals(m_ammo, m_maxAmmo);

		base.FixedUpdate();
		
		// The flames' x angle follows the gun's z angle. Unflipped, z = 30 gives 360 - 30 = 330;
		// flipped (scale x of -1), z = 30 gives -(30 + 180) = -210.
		if (transform.localScale.x == -1) {
			float ang = m_weaponObj.transform.eulerAngles.z + 180;
			m_fire.transform.eulerAngles = new Vector3(-ang, 90, 0);
			m_fire2.transform.eulerAngles = new Vector3(-ang, 90, 0);
		} else {
			m_fire.transform.eulerAngles = new Vector3(360 - m_weaponObj.transform.eulerAngles.z, 90, 0);
			m_fire2.transform.eulerAngles = new Vector3(360 - m_weaponObj.transform.eulerAngles.z, 90, 0);
		}
	}

	void StopParticles() {
		if (!m_fire.GetComponent<ParticleSystem>().isStopped) {
			m_fire.GetComponent<ParticleSystem>().Stop();
		}
		if (!m_fire2.GetComponent<ParticleSystem>().isStopped) {
			m_fire2.GetComponent<ParticleSystem>().Stop();
		}
	}

	protected override float Follow(RagdollPart _part) {
		return FollowAsFireWeapon(_part);
	}
	
	protected override void Attack(RagdollPart _part, float distance) {
		Shot(_part, distance, true);
	}
	
	protected override void OnShot(RagdollPart _part, float distance) {
		if (m_fire2.GetComponent<ParticleSystem>().isStopped) {
			m_fire2.GetComponent<ParticleSystem>().Play();
		}

		if (m_fire.GetComponent<ParticleSystem>().isStopped) {
			m_fire.GetComponent<ParticleSystem>().Play();
		}

		m_anim.SetBool("need_attack", true);
		m_pumpAnim.SetBool("attack", true);
		
		ChangeState(2);
		
		// The idle sound starts only on the switch into attacking, not on every shot.
		if (!m_inAttack) {
			SetActiveIdleSound(true);
		}

		m_inAttack = true;

		// When a shot leaves the gun empty while it sits on the grid's block, Achievement34
		// progresses for this weapon type.
		if (m_ammo == 0) {
			if (m_grid.GetBlock() && gameObject.transform.parent == m_grid.GetBlock().transform) {
				Achievement34.Progress(m_gridElement.GetWeaponType());
			}
		}

		Achievement87.FireOn();
	}
	
	protected override void StopAttaking() {
		if (m_inAttack) {
			SetActiveIdleSound(false);
		}
		m_inAttack = false;

		base.StopAttaking();
        StopParticles ();
		m_anim.SetBool("need_attack", false);
		m_pumpAnim.SetBool("attack", false);
	}
	
	public void SetActiveIdleSound(bool value) {
		if (value) {
			if (_audioSource != null && !_isPlayNow) {
				// Volume is 0.9 minus 0.1 per loop already playing, floored at 0.5: none playing
				// gives 0.9, three give 0.6, five or more give 0.5.
				float vol = 0.9f - (_countIdleSounds * 0.1f);
				if (vol < 0.5f) {
					vol = 0.5f;
				}
				SoundManager.SetIdleSound(_audioSource, WeaponSoundType.FIREGUN_IDLE, vol, true, 1.0f);
				_countIdleSounds++;
				_isPlayNow = true;
			}
		} else if (_audioSource != null && _isPlayNow) {
			// Stopping swaps the loop for an end sound and removes this gun from the shared count.
			_audioSource.Stop();
			SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.FIREGUN_END, 0.5f, true, true);
			_countIdleSounds--;
			_isPlayNow = false;
		}
	}
	
	protected override void ResetForBuildingMode() {
		StopParticles ();
		m_anim.SetBool("need_attack", false);
		
		SetActiveIdleSound(false);
	}
	
	public override void SetProgressorColorMoreAmmo() {
		m_progressor.SetBarColorMoreAmmo();
	}

	public override void SetProgressorColorGreen() {
		m_progressor.SetGreenBarColor();
	}

	private void OnDestroy() {
		Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
	}
}
