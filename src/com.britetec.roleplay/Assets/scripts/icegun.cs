/*
 * A BaseWeapon whose attack sets the frost animator's attack flag, plays the frost particles,
 * updates the circle progressor with ammo and starts the looping idle sound once per attack span,
 * tracked by m_inAttack. Stopping the attack or entering building mode turns all of this off, and
 * building mode also shows a full progressor. Stopping the idle sound while it plays also plays
 * the no-ammo sound. PlayMode creates a fresh Shoot enumerator; Shoot, per ammo step, fires one
 * impulse-driven ice bullet from each entry in m_arrGun and then waits m_attackDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class icegun : BaseWeapon
{
    [Space(10)]
    [SerializeField] GameObject m_iceBulletPref = null;

    List<GameObject> m_arrGun = new List<GameObject>();
    List<GameObject> m_arrBullets = new List<GameObject>();

    ParticleSystem m_frost0;

    CircleProgressor m_progressor;
    IEnumerator m_shootFunc;
    Animator _animatorFrost;

    bool m_inAttack = false;

	protected override void Start()
	{
		base.Start();
        m_weaponObj = gameObject.transform.Find("frost_gun_animation").gameObject;

        m_frost0 = base.transform.Find("frost_gun_animation/frost_animation/frost_particles").GetComponent<ParticleSystem>();

        m_progressor = transform.Find("circle_progressor").GetComponent<CircleProgressor>();
        // Needs m_progressor assigned first, since ResetProgressorLayer sets its layer.
        ResetProgressorLayer();

        _animatorFrost = transform.Find("frost_gun_animation/frost_animation").gameObject.GetComponent<Animator>();

        // Starts idle, with the attack flag off and frost particles stopped.
        Work(false);
        m_frost0.Stop();
	}

    public override void InitLevel(int lvl)
    {
		m_lvl = lvl;
		switch(m_lvl)
		{
		case 1:
			break;
		case 2:
			// Level 2 sets the ammo multiplier to 1.3; level 1 keeps the defaults.
			m_maxAmmoMultipler = 1.3f;
			break;
		}
    }

	public override void PlayMode()
	{
		base.PlayMode();
		m_shootFunc = Shoot();
	}

    public override void BuildingMode()
    {
		base.BuildingMode();

		Work(false);

		// Shows a full bar on returning to building mode.
		m_progressor.SetVals(m_maxAmmo, m_maxAmmo);

		if(m_inAttack == true)
			SetActiveIdleSound(false);
		m_inAttack = false;
    }

    void Work(bool _val)
    {
		if(_val)
			_animatorFrost.SetBool("attack", true);
		else
			_animatorFrost.SetBool("attack", false);

		ParticlesOn(_val);
    }

	public void SetActiveIdleSound(bool value)
	{
		if(value == true)
		{
			if(_audioSource != null)
				SoundManager.SetIdleSound(_audioSource, WeaponSoundType.ICEGUN_IDLE, 1f, true);
		}
		else
		{
			if(_audioSource != null)
			{
				if(_audioSource.isPlaying == true)
				{
					_audioSource.Stop();
					// The no-ammo sound plays only if the idle sound was still playing.
					SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.ICEGUN_NO_AMMO, 0.2f, true, true);
				}
			}
		}
	}

    void ParticlesOn(bool _val)
    {
        if(_val)
        {
            if(m_frost0.isStopped) m_frost0.Play();
        } else {
            if(m_frost0.isPlaying) m_frost0.Stop();
        }
    }

    protected override void OnShot(RagdollPart _part, float distance)
    {
		base.OnShot(_part, distance);
        Work(true);

        m_progressor.SetVals(m_ammo, m_maxAmmo);

        ChangeState(2);

        if(m_inAttack == false)
            SetActiveIdleSound(true);
        m_inAttack = true;
    }

    protected override void StopAttaking()
    {
		base.StopAttaking();
		Work(false);

		if(m_inAttack == true)
			SetActiveIdleSound(false);
		m_inAttack = false;
    }

    public void DealDamage(RagdollPart _part)
    {
    }

    IEnumerator Shoot()
    {
        for (int i = 0; i < m_maxAmmo; i++)
        {
            // Ammo counts down as volleys go out: with max 5 the first leaves 4 and the last
            // leaves 0.
            m_ammo = m_maxAmmo - (i+1);

            for(int k = 0; k < m_arrGun.Count; k++)
            {
                m_arrGun[k].GetComponent<Animator>().SetTrigger("attack");

                GameObject bullet = GameObject.Instantiate(m_iceBulletPref);

                // Each bullet spawns at the gun's parent origin, rotated to the parent's local z
                // plus 90, wrapped into 0 to 360.
                bullet.transform.position = m_arrGun[k].transform.parent.transform.TransformPoint(Vector3.zero);
                var euler = (m_arrGun[k].transform.parent.transform.localEulerAngles);
                euler.z += 90;
                if(euler.z < 0) euler.z += 360;

                bullet.transform.eulerAngles = euler;

                // Direction is the unit vector at that angle, pushed with an impulse of magnitude
                // 10.
                var dir = Quaternion.AngleAxis(euler.z, Vector3.forward) * Vector3.right;
                bullet.GetComponent<Rigidbody2D>().AddForce( new Vector2( dir.normalized.x * 10f , dir.normalized.y * 10) , ForceMode2D.Impulse);
                // Each bullet is given this gun and kept in m_arrBullets.
                bullet.GetComponent<IceCollision>().SetGun(this);
                m_arrBullets.Add( bullet );
            }

            yield return new WaitForSeconds(m_attackDelay);
        }
    }

    protected override void HideWeapon()
    {
        ChangeState(6);
    }

	public override void SetProgressorLayer(string _layerName)
	{
		base.SetProgressorLayer(_layerName);
		transform.Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
	}

	public override void ResetProgressorLayer()
	{
		base.ResetProgressorLayer();

		// A weapon held by the mouse keeps its current progressor layer.
		if(m_isInMouse)
			return;

		m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
	}
}
