/*
 * Shuriken launcher: Attack records the target, plays the launch animations and updates the ammo
 * bar. Once the attack animation ends outside build mode, one ammo is spent and a shuriken is
 * fired at the target, and each shuriken reports back through DealDamage. All live shurikens sit
 * in a static list shared by every Sawgun, which BuildingMode destroys and clears.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sawgun.
/// </summary>
public class Sawgun : BaseWeapon {
    private Animator m_mainAnim;
    private Animator m_railsAnim;
    [SerializeField]
    private GameObject m_suriken;
    private static List<GameObject> m_arrSuriken = new List<GameObject>();
    private RagdollPart        m_ragdollToAttack;
    private SimpleProgressor m_progressor;

    protected override void Start()
    {
        base.Start();
        m_weaponObj = transform.Find("suriken_animation").gameObject;
        m_mainAnim = m_weaponObj.GetComponent<Animator>();
        m_railsAnim = m_weaponObj.transform.Find("suriken_rail").Find("suriken_hot").gameObject.GetComponent<Animator>();
        m_attackEnded = m_weaponObj.GetComponent<AttackEnded>();
        m_progressor = m_weaponObj.transform.Find("progressor").GetComponent<SimpleProgressor>();

        Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;

        switch (m_lvl)
        {
            case 1:
                {
                   
                }
                break;

            case 2:
                {
                    // Level 2 raises damage to 1.3 times base, e.g. 10 becomes 13, and changes the
                    // placement mode.
                    m_damage = m_baseDamage * 1.3f;
                    m_gridElement.SetMyPlacementMode(253);
                }
                break;
        }
        m_grid.SetZonesVisible(true, false);
    }

    protected override void Attack(RagdollPart _part, float distance)
    {
        m_ragdollToAttack = _part;
        ChangeState(2);
        m_mainAnim.SetTrigger("attack");
        m_railsAnim.SetTrigger("attack");
        m_progressor.SetVals(m_ammo, m_maxAmmo);
        WeaponSound.PlayShurikenGunShoot(_audioSource, 1);
    }

    protected override void Update()
    {
        base.Update();
        // In the build state, the end of an attack is not checked, so no shuriken is spawned.
        if (Game.state == "build")
            return;
        UpdateEndAttack();
    }

    public override void BuildingMode()
    {
        base.BuildingMode();
        for (int i = 0; i < m_arrSuriken.Count; i++)
            Destroy(m_arrSuriken[i]);
        m_arrSuriken.Clear();
        m_mainAnim.Play("suriken_still");
        m_railsAnim.Play("suriken_hot_away");
        m_progressor.SetVals(1, 1);
        m_attackEnded.Reset();
    }

    private void UpdateEndAttack()
    {
        if (m_attackEnded.IsEnded())
        {
            m_attackEnded.Reset();
            m_ammo--;
            CreateSuriken();
        }
    }

    private void CreateSuriken()
    {
        GameObject s = Instantiate(m_suriken);
        s.GetComponent<Suriken>().Init(m_lvl);
        s.name = "suriken";

        // The spawn point is 0.8 units along the weapon's local x axis.
        Vector3 spawn = m_weaponObj.transform.TransformPoint(new Vector3(0.8f, 0, 0));

        // Each new shuriken gets a z 0.001 below the previous one, so consecutive shurikens don't
        // share a depth.
        if (m_arrSuriken.Count > 0)
        {
            spawn.z = m_arrSuriken[m_arrSuriken.Count - 1].transform.position.z - 0.001f;
        }

        s.transform.position = spawn;

        Vector2 dir = new Vector2(m_ragdollToAttack.GetPosition().x - s.transform.position.x, m_ragdollToAttack.GetPosition().y - s.transform.position.y);
        dir.Normalize();
        s.GetComponent<Suriken>().SetSawgun(this);
        // The direction is normalized, so launch strength doesn't depend on target distance, and
        // the spin is a random clockwise rate from -2000 to -1001.
        s.GetComponent<Rigidbody2D>().AddForce(dir * 1600f);
        s.GetComponent<Rigidbody2D>().angularVelocity = Random.Range(-2000, -1000);
        m_arrSuriken.Add(s);
    }

    public void DealDamage(RagdollPart _part, bool _onWall)
    {
        if (_onWall)
        {
            // A hit on a wall deals a third of the damage, e.g. 13 becomes about 4.33, with
            // Ragdoll.UP_DAMAGE_AIM.
            m_ragdoll.DealDamage(_part.GetPartType(), m_damage / 3f, m_gridElement.GetWeaponType(), Ragdoll.UP_DAMAGE_AIM, false, gameObject, 0);
        }
        else
        {
            // Direct hits go through the base attack path rather than the reduced wall damage.
            base.Attack(_part, 0);
            ChangeState(2);
            m_ammo++;
        }
    }

    void OnDestroy()
    {
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
    }
}
