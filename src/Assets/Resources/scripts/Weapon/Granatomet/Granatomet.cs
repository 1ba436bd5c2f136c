/*
 * Grenade launcher weapon: each shot plays the fire animation, spawns a grenade pushed along the
 * last aim, and updates the ammo bar. When the attack animation reports its end, FixedUpdate hides
 * one shell model picked by the remaining ammo and changes state; building mode shows all shells
 * again and refills the bar. Spawned grenades are kept in a list so fatality-wait mode can destroy
 * them, and the particle collider is registered with Dragon on Start and removed on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class Granatomet : BaseWeapon
{

    public GameObject m_bullet;
    public float m_shotForce = 10f;
    GameObject m_shotPos;
   
    Animator m_animator;

    /// <summary>
    /// Filled by CreateBullet and only emptied in FatalityWaitMode.
    /// </summary>
    List<GameObject> m_arrBullets = new List<GameObject>();
    SimpleProgressor m_progressor;

    public Granatomet()
    {
    }

    protected override void Start()
    {
        base.Start();
        m_weaponObj = gameObject.transform.Find("granatomet_fix").gameObject;

        m_animator = m_weaponObj.transform.Find("granatomet_inside").GetComponent<Animator>();

        m_attackEnded = m_weaponObj.transform.Find("granatomet_inside").GetComponent<AttackEnded>();

        m_shotPos = m_weaponObj.transform.Find("granatomet_inside").Find("shot_pos").gameObject;
    
        m_progressor = (m_weaponObj.transform.Find("granatomet_inside")).Find("GameObject").Find("progressor").GetComponent<SimpleProgressor>();

        Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;
        switch (m_lvl)
        {
            case 1:

            break;
            case 2:
            // Level 2 raises damage by 30 percent, e.g. base 10 becomes 13; level 1 keeps the
            // current values.
            m_damage = m_baseDamage * 1.3f;
            m_gridElement.SetMyPlacementMode(253);
            break;
        }
        m_grid.SetZonesVisible(true, false);
    }
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (m_attackEnded.IsEnded())
        {
            // Reset first so the end of one attack animation is handled only once.
            m_attackEnded.Reset();

            // Remaining ammo picks which of the three shell models to hide: 2 hides (8), 1 hides
            // (9), 0 hides (10).
            if(m_ammo == 2)
            {
                m_animator.gameObject.transform.Find("GameObject (8)").gameObject.SetActive(false);
            }
            if(m_ammo == 1)
            {
                m_animator.gameObject.transform.Find("GameObject (9)").gameObject.SetActive(false);
            }
            if(m_ammo == 0)
            {
                m_animator.gameObject.transform.Find("GameObject (10)").gameObject.SetActive(false);
            }
            ChangeState(2);
        }
    }

    protected override void OnShot(RagdollPart _part, float distance)
    {
        m_animator.SetTrigger("need_attack");

        CreateBullet();
        m_progressor.SetVals(m_ammo, m_maxAmmo);

        SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.GRENADEGUN_SHOOT, 0.9f, true, true);
    }



    void CreateBullet()
    {
        GameObject tmpBullet = Instantiate(m_bullet, m_shotPos.transform.position, new Quaternion());
        tmpBullet.name = "grenade";
        Rigidbody2D tmpBody = tmpBullet.GetComponent<Rigidbody2D>();
        // Force is the last aim scaled by m_shotForce, so aim (1, 0) with the default 10 pushes
        // with (10, 0).
        Vector2 tmpVec = (Vector2)m_lastAim;
        tmpVec *= m_shotForce;
        tmpBody.AddForce(tmpVec);
        // Passes the weapon level so a level 2 launcher's grenade can grow stronger as it bounces.
        tmpBullet.GetComponent<GranatometBullet>().Init(m_lvl);
        m_arrBullets.Add(tmpBullet);
    }

    public override void BuildingMode()
    {
        base.BuildingMode();

        m_animator.gameObject.transform.Find("GameObject (8)").gameObject.SetActive(true);
        m_animator.gameObject.transform.Find("GameObject (9)").gameObject.SetActive(true);
        m_animator.gameObject.transform.Find("GameObject (10)").gameObject.SetActive(true);
        m_progressor.SetVals(1, 1);

    }

    public override void FatalityWaitMode()
    {
        base.FatalityWaitMode();

        for(int i = 0; i < m_arrBullets.Count; i ++)
        {
            Destroy(m_arrBullets[i]);
        }
        m_arrBullets.Clear();
    }

    void OnDestroy()
    {
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
    }

}
