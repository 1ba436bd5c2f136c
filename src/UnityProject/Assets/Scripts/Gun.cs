/*
 * Drives a charged laser cannon on top of BaseWeapon. Start caches the animators, particle
 * systems, ray and progress ring found under the cannon_weapon child, and later methods use those
 * references, so Start must run first. Update feeds one charge fraction to the part animators.
 * When the shot animation reports its end, Update sends the weapon back to aiming or to idle,
 * depending on the ammo left. Attack and OnShot handle a shot: they place and play the effects,
 * stretch the ray, update the ammo ring and spawn blood.
 */
using UnityEngine;

public class Gun : BaseWeapon
{
    private Animator m_animator;
    private Animator m_coolerAnimator;
    private Animator m_heartHolderAnimator;
    private Animator m_heartAnimator;
    private Animator m_stingAnimator;
    private Animator m_coreRayAnimator;

    private ParticleSystem m_shotEffect;
    private ParticleSystem m_shotHit;
    private Gun_ray m_ray;

    private DecalManager m_bloodManager;
    private CircleProgressor m_progressor;

    /// <summary>
    /// Seconds left before the cooler's particle system starts. Update counts this down and parks
    /// it at -1 once the system has played, so playback happens a single time.
    /// </summary>
    float m_delayParticleSystemPlay = 0.05f;

    protected override void Start()
    {
        // Assigned before base.Start(), so the base class already holds the cannon's ring layer
        // and sorting order when it starts.
        m_progressorLayer = "Weapons1Front";
        m_progressorOrderInLayer = 170;
        base.Start();

        m_weaponObj = gameObject.transform.Find("cannon_weapon").gameObject;
        m_attackEnded = m_weaponObj.GetComponent<AttackEnded>();
        m_animator = m_weaponObj.GetComponent<Animator>();
        m_coolerAnimator = m_weaponObj.transform.Find("cannon_cooler").GetComponent<Animator>();
        m_heartHolderAnimator = m_weaponObj.transform.Find("cannon_heart_holder").GetComponent<Animator>();
        m_heartAnimator = m_weaponObj.transform.Find("cannon_heart_holder").Find("cannon_heart").GetComponent<Animator>();
        m_stingAnimator = m_weaponObj.transform.Find("cannon_sting_holder").GetComponent<Animator>();
        m_coreRayAnimator = m_weaponObj.transform.Find("core_particles").GetComponent<Animator>();
        // Two objects share the name big light: one under laser_effect, used as m_shotEffect, and
        // one directly under the cannon, which Attack moves to the target. Both are stopped until
        // OnShot plays them.
        m_shotEffect = m_weaponObj.transform.Find("laser_effect").transform.Find("big light").GetComponent<ParticleSystem>();
        m_shotHit = m_weaponObj.transform.Find("big light").GetComponent<ParticleSystem>();
        m_shotEffect.Stop();
        m_shotHit.Stop();

        m_ray = m_weaponObj.transform.Find("gun_ray").GetComponent<Gun_ray>();

        m_progressor = m_weaponObj.transform.Find("circle_progressor").GetComponent<CircleProgressor>();

        // The heart holder spins from the start. OnShot stops it, and Update restarts it after a
        // shot if ammo remains.
        m_heartHolderAnimator.SetTrigger("start_rotate");

        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();

        ResetProgressorLayer();

        // Registers this weapon's particleCollider with Dragon; OnDestroy removes the same object.
        Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
    }

    public override void InitLevel(int lvl)
    {
        // Level 1 keeps the base damage. Level 2 raises it by half, so base 10 becomes 15, and
        // sets a placement mode. Other levels change nothing. Zone visibility is set for every
        // level.
        m_lvl = lvl;
        switch (m_lvl)
        {
            case 1:
                {

                    break;
                }
            case 2:
                {
                    m_damage = m_baseDamage * 1.5f;
                    m_gridElement.SetMyPlacementMode(253);
                    break;
                }
        }
        m_grid.SetZonesVisible(true, false);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    protected override void Update()
    {
        base.Update();

        // The completion flag is reset at once, so each shot leads to only one transition.
        if (m_attackEnded.IsEnded() && m_state == S_SHOT_ANIM)
        {
            m_attackEnded.Reset();
            // With ammo left, the cannon aims again with its delay cleared so it can fire without
            // waiting; with none it goes idle.
            if (m_ammo > 0)
            {
                m_heartHolderAnimator.SetBool("rotate", true);
                ChangeState(S_AIM);
                m_delay = 0;
            }
            else
            {
                ChangeState(S_NONE);
            }
        }

        // During the fatality wait the animators are not fed, so they keep their last progress.
        if (m_state != S_FATALITY_WAIT)
        {
            // One fraction drives all five animators, keeping the parts in step.
            float animTime = GetChardgePrc();

            m_animator.SetFloat("anim_progress", animTime);
            m_coolerAnimator.SetFloat("anim_progress", animTime);
            m_stingAnimator.SetFloat("anim_progress", animTime);
            m_coreRayAnimator.SetFloat("anim_progress", animTime);
            m_heartAnimator.SetFloat("anim_progress", animTime);
        }

        if (m_delayParticleSystemPlay >= 0)
        {
            m_delayParticleSystemPlay -= Time.deltaTime;
            if (m_delayParticleSystemPlay < 0)
            {
                m_delayParticleSystemPlay = -1;
                // Found by path here, inside a branch that runs once.
                m_weaponObj.transform.Find("cannon_cooler").Find("Particle System").gameObject.GetComponent<ParticleSystem>().Play();
            }
        }

    }

    protected override float Follow(RagdollPart _part)
    {
        return FollowAsFireWeapon(_part);
    }

    protected override void ResetForPlayMode()
    {
        m_heartHolderAnimator.SetBool("rotate", true);
    }

    protected override void ResetForBuildingMode()
    {
        // Rewinds the charging animation and the parts' progress, so the cannon looks uncharged in
        // building mode.
        m_animator.Play("cannon_charging");
        m_animator.SetFloat("anim_progress", 0.0f);
        m_coolerAnimator.SetFloat("anim_progress", 0.0f);

        m_heartHolderAnimator.SetBool("rotate", false);
        m_stingAnimator.SetFloat("anim_progress", 0.0f);
        m_heartAnimator.SetFloat("anim_progress", 0.0f);
        m_coreRayAnimator.SetFloat("animPprogress", 0.0f);
        m_animator.SetBool("reloaded", false);

        // Attack moves the ray to the fatality layer on a kill; this puts it back before the next
        // play session.
        if (m_ray.gameObject.layer != LayerMask.NameToLayer("weapon"))
        {
            Functions.ChangeLayer(m_ray.gameObject, "weapon");
        }

        m_progressor.SetVals(m_maxAmmo, m_maxAmmo);
    }

    protected override void Attack(RagdollPart _part, float distance)
    {
        // Places the hit flash on the local x axis, 0.85 beyond the target distance.
        m_shotHit.transform.localPosition = new Vector3(distance + 0.85f, 0, 0);
        // The distance is scaled by 100/128, so 2.56 becomes 2.0.
        Shot(_part, distance * 100 / 128.0f, true);

        m_progressor.SetVals(m_ammo, m_maxAmmo);

        // The last aim is rebuilt from its own angle through LightingSegment and used as the blood
        // spray direction.
        var aim = m_lastAim;
        var angle = LightingSegment.GetAngle(aim);
        aim = LightingSegment.SetAngle(aim, angle);

        // Only shots from the left or right wall placements count toward this achievement.
        if (m_gridElement.GetMyPlacement() == GridElement.PLACEMENT_L_WALL || m_gridElement.GetMyPlacement() == GridElement.PLACEMENT_R_WALL)
        {
            Achievement17.Progress(m_gridElement.GetMyPlacement());
        }

        m_bloodManager.SpawnAllBlood(_part, _part.transform.position, aim, 1.5f, true, true);

        if (m_ragdoll.isDead())
        {
            Functions.ChangeLayer(m_ray.gameObject, "fatality");
        }
    }

    protected override void OnShot(RagdollPart _part, float distance = 0)
    {
        // Stretches the ray to the shot distance and restarts its animation.
        m_ray.Reset(distance);
        m_shotEffect.Play();
        m_shotHit.Play();
        m_animator.SetTrigger("need_attack");
        m_heartHolderAnimator.SetBool("rotate", false);

        SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.LASER_SHOOT, 1f, true, true);

        // If this shot used the last ammo while the weapon sits directly under the grid's block,
        // the weapon type counts toward an achievement.
        if (m_ammo == 0)
        {
            if (m_grid.GetBlock() != null && gameObject.transform.parent == m_grid.GetBlock().transform)
            {
                Achievement34.Progress(m_gridElement.GetWeaponType());
            }
        }
    }

    public override void SetProgressorColorMoreAmmo()
    {
        m_progressor.SetBarColorMoreAmmo();
    }

    public override void SetProgressorColorGreen()
    {
        m_progressor.SetGreenBarColor();
    }

    public override void FatalityWaitMode()
    {
        base.FatalityWaitMode();
    }
    public void StopAnim()
    {
        m_ray.PauseAnim();
    }
    public void PlayAnim()
    {
        m_ray.ResetAnim();
    }
    public void RayReset(float _dist)
    {
        m_ray.Reset(_dist);
    }
    public override void SetProgressorLayer(string _layerName)
    {
        // The order is raised by 100 while the stored layer, read after the base call, is
        // Weapons1Front; the default 170 becomes 270. The ring is looked up by path rather than
        // through m_progressor.
        base.SetProgressorLayer(_layerName);
        if(m_progressorLayer == "Weapons1Front")
        {
            gameObject.transform.Find("cannon_weapon").transform.Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer + 100);
        } else
        {
            gameObject.transform.Find("cannon_weapon").transform.Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
        }
    }
    
    public override void ResetProgressorLayer()
    {
        base.ResetProgressorLayer();
        // While the weapon is held by the mouse, the ring keeps its current layer.
        if (m_isInMouse) { return; }
        m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }
    void OnDestroy()
    {
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
    }
}
