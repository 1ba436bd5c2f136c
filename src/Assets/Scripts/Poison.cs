/*
 * Acid-spitting weapon: a shot only starts the attack animation, and the bullet is spawned later,
 * when the AcidAttackTriger on the move child reports that an attack is due. Each bullet is pushed
 * along the last aim, kept in a list and destroyed when building mode resets. The particleCollider
 * child is registered with Dragon on Start and removed on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Poison.
/// </summary>
public class Poison : BaseWeapon {
    public GameObject   m_bullet;
    public float        m_shotForce;
    public float        m_bulletDamage = 1f;
    GameObject          m_shotPos;
    Animator            m_anim;
    AcidAttackTriger    m_triger;

    List<GameObject>    m_bullets = new List<GameObject>();

    SimpleProgressor m_progressor;

    protected override void Start()
    {
        base.Start ();
        m_weaponObj = transform.Find("move").gameObject;
        m_anim      = m_weaponObj.GetComponent <Animator> ();
        m_triger    = m_weaponObj.GetComponent <AcidAttackTriger> ();
        m_attackEnded = m_weaponObj.GetComponent<AttackEnded>();
        m_shotPos = m_weaponObj.transform.Find("attack_pos").gameObject;
        m_progressor = this.transform.Find("move").Find("progressor").GetComponent<SimpleProgressor>();

        Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
    }


    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;

        // Level 2 changes the grid placement mode, and level 1 keeps the defaults.
        switch (m_lvl)
        {
            case 1:
                {
                   
                }
                break;

            case 2:
                {
                   
                    m_gridElement.SetMyPlacementMode(253);
                }
                break;
        }
        m_grid.SetZonesVisible(true, false);
    }

    protected override void Update () 
    {
        // State 8 blocks both the return to state 2 and the spawning of new bullets.
        if(m_attackEnded.IsEnded() && m_state != 8)
        {
            m_attackEnded.Reset();
            ChangeState(2);
        }

        if (m_triger.NeedAttack() && m_state != 8)
        {
            // The progress bar shows current ammo over maximum and is refreshed just before each
            // bullet spawns.
            m_progressor.SetVals(m_ammo, m_maxAmmo);
            CreateBullet ();
            // Clears the attack signal once its bullet has been spawned.
            m_triger.Reset ();
        }
	}

    void CreateBullet()
    {
        GameObject go           = Instantiate (m_bullet, m_shotPos.transform.position, new Quaternion ());
        go.GetComponent<AcidBullet>().Init(gameObject, m_damage);
        go.name = "acid";
        Rigidbody2D rb          = go.GetComponent <Rigidbody2D> ();
        Vector2 aim = m_lastAim;
        // Force is the last aim scaled by m_shotForce, e.g. aim (1, 0) with force 500 pushes (500,
        // 0).
        aim *= m_shotForce;
        rb.AddForce(aim);
        // Tracked so that ResetForBuildingMode or DestroyBullet can remove it later.
        m_bullets.Add (go);
        SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.POISONGUN_SHOOT, 1.0f, true, true);
    }

    protected override void OnShot(RagdollPart _part, float distance)
    {
        m_anim.SetTrigger ("need_attack");
    }

    protected override void ResetForBuildingMode()
    {
        m_progressor.SetVals(1, 1);
        m_anim.Play("idle");
        for (int i = 0; i < m_bullets.Count; i++)
        {
           Destroy (m_bullets [i]);
        }
        m_bullets.Clear ();
    }

    public void DestroyBullet(GameObject b)
    {
        Destroy(b);
        m_bullets.Remove(b);
    }

    void OnDestroy()
    {
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
    }

}
