/*
 * Runs a rocket launcher with one tube at level 1 and two alternating tubes at level 2. An attack
 * spawns a RocketBullet at the current tube, registers it here and in RocketBulletManager, and
 * advances the tube index. FixedUpdate watches the current tube's AttackEnded to return to aim
 * and, once the index is back at 0, queues a reload half a second later. Update runs the reload
 * delay, the screen animator flags and the ammo bar. Building mode resets the tubes and destroys
 * live bullets, and bullets report hits back through SetRealDemage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rocket : BaseWeapon
{
	[Space(20.0f)] public GameObject m_bullet;

	private GameObject m_rocketBot;
	private GameObject m_rocketHolder;
	private Animator[] m_rokets = new Animator[2];
	private Animator m_display; 
	private EndReload m_reloadEnded;
	private AttackEnded[] m_arrAttackEnded = new AttackEnded[2];
	private List<GameObject> m_arrRocketsBullet = new List<GameObject>();
	private int m_currentRoketIndex = 0;
	private float m_currTimeToReload = 0;
	private float m_timeToReload = 0.5f;
	private bool m_needReload = false;
	private float m_reloadTime = 0;
	private bool m_displayInIdle = true;
	protected SimpleProgressor m_progressor;
	RocketBulletManager m_bulletManager;

	protected override void Start()
	{
		m_weaponObj = gameObject.transform.Find("bazooka").gameObject;
		Transform tr = m_weaponObj.transform.Find("move").Find("bazooka_inside").Find("wheel");
		m_rocketBot = tr.Find("rocket_bot").gameObject;
		m_rocketHolder = tr.Find("holder").gameObject;
		base.Start();

		m_display = tr.Find("skreen_metal").Find("screen_aim_0").gameObject.GetComponent<Animator>();

		m_rokets[0] = tr.Find("rocket_top").gameObject.GetComponent<Animator>();
		m_rokets[1] = tr.Find("rocket_bot").gameObject.GetComponent<Animator>();

		m_arrAttackEnded[0] = tr.Find("rocket_top").gameObject.GetComponent<AttackEnded>();
		m_arrAttackEnded[1] = tr.Find("rocket_bot").gameObject.GetComponent<AttackEnded>();
		m_attackEnded = m_arrAttackEnded[0];
		m_reloadEnded = tr.Find("rocket_top").gameObject.GetComponent<EndReload>();
		m_progressor = tr.Find("bar").Find("progressor").GetComponent<SimpleProgressor>();
		m_bulletManager = RocketBulletManager.instance;
		// Falls back to the Managers object when the static instance is not yet set.
		if (m_bulletManager == null)
			m_bulletManager = GameObject.Find("Managers").GetComponent<RocketBulletManager>();
		Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;

		switch (m_lvl) 
		{
		case 1:
			m_rocketBot.SetActive(false);
			m_objForOutline.transform.Find("lvl1").gameObject.SetActive(true);
			m_objForOutline.transform.Find ("lvl2").gameObject.SetActive (false);
			break;
		case 2:
			m_rocketHolder.SetActive(false);
			m_rocketBot.SetActive(true);
			// The multiplier compounds if InitLevel(2) runs more than once.
			m_maxAmmoMultipler *= 1.5f;
			m_gridElement.SetMyPlacementMode(253);
			m_objForOutline.transform.Find("lvl1").gameObject.SetActive(false);
			m_objForOutline.transform.Find("lvl2").gameObject.SetActive(true);
			break;
		}	
		m_grid.SetZonesVisible(true);
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		
		if (m_attackEnded.IsEnded())
		{
			m_attackEnded.Reset();
			ChangeState(S_AIM);
			// The next watcher belongs to the tube that SetNextRocket already selected.
			m_attackEnded = m_arrAttackEnded[m_currentRoketIndex];
			// An index of 0 here means level 1 after each shot, or level 2 after both tubes have
			// fired.
			if (m_currentRoketIndex == 0) 
			{
				m_needReload = true;
				m_displayInIdle = false;
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		UpdateReload();
		UpdateDisplay();
		if (m_progressor)
			m_progressor.SetVals(m_ammo, m_maxAmmo);
	}

	protected override float Follow(RagdollPart _part)
	{
		return FollowAsFireWeapon(_part);
	}

	protected override void Attack(RagdollPart _part, float distance)
	{
		Shot(_part, distance);
		OnShot(_part);
	}

	public override void BuildingMode()
	{
		base.BuildingMode();
		ResetRocket();
		RemoveBullets();
	}

	private void OnShot(RagdollPart _part)
	{
		Animator anim = m_rokets[m_currentRoketIndex].GetComponent<Animator>();
		anim.SetTrigger("attack");
		GameObject bullet = Instantiate(m_bullet) as GameObject;   
		// A chicken shown by Reload turns this bullet into a chicken and plays the chicken sound
		// instead of the launch sound.
		if (m_rokets[m_currentRoketIndex].gameObject.transform.Find("rocket").Find("chicken").gameObject.activeSelf)
		{
			m_rokets[m_currentRoketIndex].gameObject.transform.Find("rocket").Find("chicken").gameObject.SetActive(false);
			bullet.GetComponent<RocketBullet>().SetAsChicken();
			SoundManager.PlaySoundWeapon(_audioSource,WeaponSoundType.ROCKET_CHICKEN);
		}
		else
			WeaponSound.PlayRocketLaunch(_audioSource, 0.9f);
		bullet.name = "rocketBullet";

		// Parenting to the tube places the bullet 0.9 units ahead in the tube's frame and aligned
		// with it. It is then detached and its scale reset.
		bullet.transform.SetParent(m_rokets[m_currentRoketIndex].gameObject.transform);
		bullet.transform.localPosition = new Vector3(0.9f, 0, 0);
		bullet.transform.localEulerAngles = Vector3.zero;

		bullet.transform.SetParent(null);
		bullet.transform.localScale = Vector3.one;	
		bullet.GetComponent<RocketBullet>().SetRagdollPart(_part);
		bullet.GetComponent<RocketBullet>().SetMainRocketgun(this);
		bullet.transform.Find("rocket 1").Find("GameObject").gameObject.GetComponent<Animator>().SetTrigger("open");

		m_arrRocketsBullet.Add(bullet);
		m_bulletManager.AddBullet(bullet);
		SetNextRocket();
	}

	private void SetNextRocket()
	{
		if (m_lvl == 1)
		{
			m_currentRoketIndex = 0;
			return;
		}

		if (m_currentRoketIndex == 0)
		{
			m_currentRoketIndex = 1;
		}
		else
		{
			m_currentRoketIndex = 0;
		}		
	}

	private void Reload()
	{
		// With no ammo left, the screen flags are cleared and no reload animation plays.
		if (m_ammo <= 0)
		{
			m_display.SetBool("reload 0", false);
			m_display.SetBool("attack 0", false);
			return;
		}
			
		for (int i = 0; i < m_rokets.Length; i++) 
		{
			m_rokets[i].GetComponent<Animator>().SetTrigger("reload");
			// Each tube independently has a 15 percent chance to show a chicken.
			if (Random.Range(0.0f, 1.0f) <= 0.15f) 
			{
				m_rokets[i].gameObject.transform.Find("rocket").gameObject.GetComponent<SpriteRenderer>().enabled = false;
				m_rokets[i].gameObject.transform.Find("rocket").Find("chicken").gameObject.SetActive(true);
			} 
			else 
			{
				m_rokets[i].gameObject.transform.Find("rocket").gameObject.GetComponent<SpriteRenderer>().enabled = true;
				m_rokets[i].gameObject.transform.Find("rocket").Find("chicken").gameObject.SetActive(false);
			}
		}
		m_display.SetBool("reload 0", true);
		// UpdateDisplay counts this down to clear the reload flag. For example, an attackDelay of
		// 2 clears it 1.5 seconds after Reload.
		m_reloadTime = m_attackDelay - m_timeToReload;
	}

	private void ResetRocket()
	{
		m_rokets[0].GetComponent<Animator>().Play("bazooka_top_reload");
		m_rokets[1].GetComponent<Animator>().Play("bazooka_bot_reload");

		m_currentRoketIndex = 0;
		// The current watcher is reset before switching back to tube 0, so a stale end is not
		// picked up.
		m_attackEnded.Reset();
		m_attackEnded = m_arrAttackEnded[m_currentRoketIndex];
		m_display.SetBool("reload 0", false);
		m_display.SetBool("attack 0", false);
		for (int i = 0; i < m_rokets.Length; i++) 
		{		
			m_rokets[i].gameObject.transform.Find("rocket").gameObject.GetComponent<SpriteRenderer>().enabled = true;
			m_rokets[i].gameObject.transform.Find("rocket").Find("chicken").gameObject.SetActive(false);
		}
	}
	private void RemoveBullets()
	{
		for (int i = 0; i < m_arrRocketsBullet.Count; i++) 
		{
			// Destroyed bullets are skipped; live ones are disposed before being destroyed.
			if (m_arrRocketsBullet[i] == null)
				continue;
			m_arrRocketsBullet[i].GetComponent<RocketBullet>().Dispose();
			Destroy(m_arrRocketsBullet[i]);
		}
		m_arrRocketsBullet.Clear();
	}
	private void UpdateReload()
	{
		if (m_needReload)
		{
			m_currTimeToReload += Time.deltaTime;
			if (m_currTimeToReload >= m_timeToReload)
			{
				m_needReload = false;
				m_currTimeToReload = 0;
				Reload();
			}
		}
	}

	private void UpdateDisplay()
	{
		// The attack flag follows m_isInAttackRadius, and m_displayInIdle makes the animator write
		// happen only when the radius state changes.
		if (!m_displayInIdle && !m_isInAttackRadius)
		{
			m_displayInIdle = true;
			m_display.SetBool("attack 0", false);
		}

		if (m_displayInIdle && m_isInAttackRadius)
		{
			m_display.SetBool("attack 0", true);
			m_displayInIdle = false;
		}

		if (m_reloadTime>0)
		{
			m_reloadTime -= Time.deltaTime;
			if (m_reloadTime <= 0)
			{
				m_reloadTime = 0;
				m_display.SetBool("reload 0", false);
			}
		}
		
	}
	public void SetRealDemage(GameObject _bullet, float _damage, float _impulse)
	{
		// Applies explosion damage and impulse to m_ragdoll from the bullet's position.
		Functions.ExplotionDamageAndImpulse(m_ragdoll,_bullet.transform.position,3, _impulse, _damage, m_gridElement.GetWeaponType());

		Achievement42.Progress(m_gridElement.GetWeaponType());
		
	}
	void OnDestroy()
	{
		// Unregisters the wall object that Start registered with Dragon.
		Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
	}
}
