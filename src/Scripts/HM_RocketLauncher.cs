/*
 * Two-barrel rocket launcher that switches barrels after each successful shot, spawning an
 * HM_Rocket at the barrel and launching it.
 */
using UnityEngine;

public class HM_RocketLauncher : HM_BaseRangedWeapon {
	// PRIVATE
	private Animator m_anim1;
	private Animator m_anim2;

	//PUBLIC
	public GameObject m_rocketPrefab;
	
	bool flag = true;
	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
		m_anim1 = transform.Find("holder/wheel/rocket_top").GetComponent<Animator>();
		m_anim2 = transform.Find("holder/wheel/rocket_bot").GetComponent<Animator>();
		
		// Marks both barrels as reloaded so the first shots can fire.
		m_anim1.GetComponent<EndReload>().TriggerEndReload();
		m_anim2.GetComponent<EndReload>().TriggerEndReload();
	}
	
	// Update is called once per frame
	protected override void Update () 
	{
		base.Update();
	}
	
	protected override void Attack()
	{
		if(IsCanBeBought())
		{
			if(!isCanAttack())
				return;
			
			base.Attack();
			// flag only flips on a shot, so if the current barrel is still reloading, the attack
			// fires nothing rather than trying the other barrel.
			if (flag)
				TryShot(m_anim1);
			else
				TryShot (m_anim2);
		}
	}

	void TryShot(Animator anim)
	{
		if (anim.GetComponent<EndReload>().IsReloadEnded() ) 
		{
			anim.SetTrigger ("attack");
			anim.SetTrigger ("reload");
			anim.GetComponent<EndReload>().ResetReloadTrigger();

			GameObject rocket = GameObject.Instantiate(m_rocketPrefab, anim.transform.Find("rocket_pos").position, transform.rotation, null);
            rocket.GetComponent<HM_Rocket>().Go(_audioSource);
            flag = !flag;
            // Payment happens only when a rocket actually leaves.
            Buy();
		}
	}
}
