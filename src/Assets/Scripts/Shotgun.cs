/*
 * A shotgun whose damage waits until its attack animation ends. Attack stores the target, starts
 * the animation and spawns blood. Update polls AttackEnded, and when it reports the end, the
 * shotgun spawns a muzzle particle effect, applies damage through the base Attack, refreshes the
 * ammo bar and ejects a shell. Ejected shells live in a static list shared by every Shotgun,
 * capped at 50 and pruned once each Sleeve reports itself dead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Shotgun : BaseWeapon
{
    protected override void Start()
        {
            base.Start();

            m_weaponObj = transform.Find("shotgun_animation").gameObject;
            m_animator = m_weaponObj.GetComponent<Animator>();
            m_attackEnded = m_weaponObj.GetComponent<AttackEnded>();
            m_progressor = m_weaponObj.transform.Find("progressor").GetComponent<SimpleProgressor>();

            // The ammo bar starts full, and DealDamage refreshes it with the current ammo after
            // each shot.
            m_progressor.SetVals(m_maxAmmo, m_maxAmmo);

            // This registration is undone in OnDestroy, which keeps the two calls paired per
            // instance.
            Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
        }
    public override void InitLevel(int lvl)
    {
        this.m_lvl = lvl;
        switch (this.m_lvl)
        {
            case 1:
                break;
            case 2:
                // Level 2 raises damage by 30 percent, so a base of 10 becomes 13. Level 1 and
                // other values leave the damage as it is.
                this.m_damage = this.m_baseDamage * 1.3f;
                m_gridElement.SetMyPlacementMode(253);
                break;
        }
        m_grid.SetZonesVisible(true, false);
    }

    protected override void Update()
    {
        base.Update();
        this.UpdateShootAnim();
        // Stepping i back after each removal keeps the element that shifts into slot i from being
        // skipped.
        for (int i = 0; i < Shotgun.m_arrSleeves.Count; i++)
        {
            Sleeve component = Shotgun.m_arrSleeves[i].GetComponent<Sleeve>();
            if (component.IsDead())
            {
                UnityEngine.Object.Destroy(Shotgun.m_arrSleeves[i]);
                Shotgun.m_arrSleeves.RemoveAt(i);
                i--;
            }
        }
    }


    /// <summary>
    /// This only records the target and starts the animation. DealDamage applies the damage later,
    /// when the animation reports its end.
    /// </summary>
    protected override void Attack(RagdollPart _part, float distance)
    {
        this.m_partToDamage = _part;
        this.m_animator.SetBool("attack", true);
        ChangeState(2);

        Vector3 aim = m_lastAim;
        float angle = LightingSegment.GetAngle(aim);
        aim = LightingSegment.SetAngle(aim, angle);

        GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(_part, _part.transform.position, aim, 1f, true, true);
    }

    private void DealDamage()
    {
        base.Attack(this.m_partToDamage, 0f);
        ChangeState(2);
        this.m_progressor.SetVals(m_ammo, m_maxAmmo);
        CreateSleeves();

        Achievement73.Progress();
        m_animator.SetBool("attack", false);
    }


    protected override void OnShot(RagdollPart _part, float distance)
    {
        base.OnShot(_part, distance);
        if (this.m_ammo <= 0)
        {
            this.m_animator.SetTrigger("empty");
        }
        WeaponSound.PlayShootgun(this._audioSource, 0.9f);
    }
    

    public override void BuildingMode()
    {
        base.BuildingMode();
        this.m_animator.Play("shotgun_still");
        m_progressor.SetVals(m_maxAmmo, m_maxAmmo);
        // The shell list is static, so building mode destroys shells spawned by every shotgun, not
        // only this one.
        for (int i = 0; i < Shotgun.m_arrSleeves.Count; i++)
        {
            UnityEngine.Object.Destroy(Shotgun.m_arrSleeves[i].gameObject);
        }
        Shotgun.m_arrSleeves.Clear();
        this.m_arrShootAnim.Clear();

        m_attackEnded.Reset();
        m_animator.SetBool("attack", false);
    }


    private void UpdateShootAnim()
    {
        // Reset comes before DealDamage so that one reported animation end is handled once.
        if (m_attackEnded.IsEnded())
        {
            m_attackEnded.Reset();
            CreateShootAnim();
            DealDamage();
        }

        for (int i = 0; i < this.m_arrShootAnim.Count; i++)
        {
            if (!this.m_arrShootAnim[i].isPlaying)
            {
                UnityEngine.Object.Destroy(this.m_arrShootAnim[i].gameObject);
                this.m_arrShootAnim.RemoveAt(i);
                i--;
            }
        }
    }

    private void CreateShootAnim()
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_shoot);
        // The muzzle position is a fixed offset in the weapon's local space, so it follows the
        // barrel's rotation.
        gameObject.transform.position = this.m_weaponObj.transform.TransformPoint(new Vector3(1.3f, 0.1f, 0f));
        this.m_arrShootAnim.Add(gameObject.GetComponent<ParticleSystem>());
        gameObject.transform.right = this.m_weaponObj.transform.right;
        // For placement 3 the effect's z angle is mirrored, so a weapon at 30 degrees gives 150.
        if (GetComponent<GridElement>().GetMyPlacement() == 3)
        {
            gameObject.transform.localEulerAngles = new Vector3(
                gameObject.transform.localEulerAngles.x,
                gameObject.transform.localEulerAngles.y, 
                180 - m_weaponObj.transform.localEulerAngles.z);
        }
    }


    private void CreateSleeves()
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_sleevePref);
        // At 50 shells the oldest is destroyed before the new one is added, which keeps the list
        // at the cap.
        if (Shotgun.m_arrSleeves.Count == Shotgun.m_maxCountOfSleeves)
        {
            UnityEngine.Object.Destroy(Shotgun.m_arrSleeves[0]);
            Shotgun.m_arrSleeves.RemoveAt(0);
        }
        Shotgun.m_arrSleeves.Add(gameObject);

        gameObject.transform.position = this.m_weaponObj.transform.TransformPoint(new Vector3(0.25f, 0f, 0f));
        Rigidbody2D component = gameObject.GetComponent<Rigidbody2D>();
        // The impulse starts straight up and is turned by the weapon's angle. For placement 3 that
        // angle is negated; otherwise the shotgun's own angle is added. After normalizing, the
        // impulse has magnitude 1.
        Vector3 force = Vector3.up;
        if (GetComponent<GridElement>().GetMyPlacement() == 3)
        {
            
            force = Quaternion.Euler(0, 0, -(m_weaponObj.transform.localEulerAngles.z)) * force;
            
        }
        else
        {
            force = Quaternion.Euler(0, 0, m_weaponObj.transform.localEulerAngles.z + transform.localEulerAngles.z) * force;
        }
        force.Normalize();
        force *= 1f;
        component.AddForce(force, ForceMode2D.Impulse);
        // The spin is between 500 and 999, since the integer Range excludes its upper bound.
        component.angularVelocity = (float)UnityEngine.Random.Range(500, 1000);
    }

    private void OnDestroy()
    {
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
    }


    [Space(10f)]
    [SerializeField]
    private GameObject m_shoot;

    [SerializeField]
    private GameObject m_sleevePref;

    private Animator m_animator;

    private RagdollPart m_partToDamage;

    protected SimpleProgressor m_progressor;

    private List<ParticleSystem> m_arrShootAnim = new List<ParticleSystem>();

    private static int m_maxCountOfSleeves = 50;

    private static List<GameObject> m_arrSleeves = new List<GameObject>();
}
