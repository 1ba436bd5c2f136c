/*
 * Runs a wall-, floor- or ceiling-mounted death ray that holds a player ragdoll in its beam,
 * damages it and pushes it for a limited time. DeathRaySensor calls On, which starts the attack.
 * StartAttack sets up constraints, animation, the ray and sound. UpdateAttack in FixedUpdate
 * applies damage ticks, impulses and the time limit. StopAttack releases the ragdoll and starts
 * the ray's shrink. Update grows or shrinks the ray one step per frame using the flags set by
 * StartRay and StopRay. If a teleport sensor lies in the beam's path, FindTeleport starts
 * coroutines that draw a second laser from the paired teleport. PlayMode must run first to store
 * the placement that SetParameters and FindTeleport use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeathRay : BaseWeapon
{
    [SerializeField]
    private GameObject m_laserPref;
    private Animator m_animator;

    /// <summary>
    /// Longest time, in seconds, a single attack may last. UpdateAttack adds fixed-step time and
    /// stops the attack at this value.
    /// </summary>
    private float m_attackTime = 2f;
    private float m_currentAttackTime;
    private bool m_attacking;
    private GameObject m_ray;
    private GameObject m_rayEnd;
    private GameObject m_attackBody;
    private bool m_withoutDamage;
    private bool m_isEmpty;
    private CircleProgressor m_circleProgressor;

    private Game m_game;

    /// <summary>
    /// Size of the push along the beam axis. SetParameters and StopDealDamage give it a sign that
    /// depends on placement.
    /// </summary>
    private float m_impuls = 2f;
    private Vector3 m_impulsVector = Vector3.zero;
    /// <summary>
    /// Placement copied from the grid element in PlayMode. It stays -1 until then, and at -1 no
    /// switch case matches, so the earlier values stay.
    /// </summary>
    private int m_currentDirection = -1;
    private bool m_isLeft;
    private bool m_isRight;

    /// <summary>
    /// Sign applied to the 0.7, 0.8 and 1.7 distance thresholds in UpdateAttack. It is 1 only for
    /// floor placement.
    /// </summary>
    private int m_directionFactor = 1;
    /// <summary>
    /// Target y scale of the ray while it grows: 1.0 for floor and ceiling, 2.35 for walls.
    /// </summary>
    private float m_scaleRay = 1f;
    /// <summary>
    /// Time gathered since the last damage tick, compared with m_attackDelay.
    /// </summary>
    private float m_timeToAttack = 0f;

    /// <summary>
    /// m_isUpdateRay lets UpdateRay act at all. m_isStartRay selects growing and m_isStopRay
    /// selects shrinking.
    /// </summary>
    private bool m_isUpdateRay;
    private bool m_isStartRay;
    private bool m_isStopRay;

    /// <summary>
    /// While true, the ray end stays hidden at its default spot, because CreateLaserEnd places it
    /// at the far teleport instead.
    /// </summary>
    private bool m_isWithTeleport = false;
    private GameObject m_teleportLaser;

    override protected void Start()
    {
        base.Start();

        m_animator = base.transform.Find("deathray3000").Find("deathray3000_animation").gameObject.GetComponent<Animator>();

        m_ray = this.transform.Find("deathRayLaser").gameObject;
        m_ray.SetActive(false);

        m_rayEnd = this.transform.Find("laser_end").gameObject;
        m_rayEnd.SetActive(false);

        // Layer and order must be set before ResetProgressorLayer uses them below.
        m_progressorLayer = "Weapons1Front";
        m_progressorOrderInLayer = 170;
        m_circleProgressor = transform.Find("deathray3000").Find("circle_progressor").GetComponent<CircleProgressor>();
        ResetProgressorLayer();

        m_game = GameObject.Find("Game").GetComponent<Game>();

        Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
    }

    /// <summary>
    /// Level 2 raises the max ammo multiplier to 1.5 and changes the placement mode. Other levels
    /// keep the defaults. Zones become visible at every level.
    /// </summary>
    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;
        switch (m_lvl)
        {
            case 1:
                break;
            case 2:
                m_maxAmmoMultipler = 1.5f;
                m_gridElement.SetMyPlacementMode(13);
                break;
        }
        m_grid.SetZonesVisible(true);
    }

    override protected void Update()
    {
        base.Update();
        // Ray animation runs per frame, so its 0.1 and 0.2 scale steps depend on frame rate, not
        // fixed time.
        UpdateRay();
    }

    override protected void FixedUpdate()
    {
        base.FixedUpdate();
        UpdateAttack();
    }

    /// <summary>
    /// Entry point from DeathRaySensor. The hit part becomes the body to hold before the attack
    /// begins.
    /// </summary>
    public void On(GameObject _body)
    {
        if (m_isEmpty) return;

        m_attackBody = _body;

        StartAttack();
    }



    /// <summary>
    /// Returns everything to the idle build state. StopAttack releases the ragdoll, ammo emptiness
    /// and attack time reset, and any teleport laser and its pending coroutines are removed.
    /// </summary>
    public override void BuildingMode()
    {
        base.BuildingMode();
        StopAttack();
        m_isEmpty = false;
        m_currentAttackTime = 0;
        m_rayEnd.SetActive(false);
        Destroy(m_teleportLaser);
        m_teleportLaser = null;
        m_isWithTeleport = false;
        this.StopAllCoroutines();
        // Leaves the ray thin, so the next StartRay grows it from 0.1 upward.
        m_ray.transform.localScale = new Vector3(1.0f, 0.1f, 1.0f);
        SetActiveIdleSound(false);
        m_circleProgressor.SetVals(1, 1);

    }
    public override void PlayMode()
    {
        base.PlayMode();
        // Stores the placement used by SetParameters, FindTeleport and the push logic in
        // UpdateAttack.
        m_currentDirection = m_gridElement.GetMyPlacement();


        // Floor and ceiling mounts use one end emitter and wall mounts use the other.
        if (m_gridElement.GetMyPlacement() == GridElement.PLACEMENT_CEILING || m_gridElement.GetMyPlacement() == GridElement.PLACEMENT_FLOOR)
        {
            m_rayEnd.transform.Find("mainEmittor0").gameObject.SetActive(false);
            m_rayEnd.transform.Find("mainEmittor1").gameObject.SetActive(true);
        }
        else
        {
            m_rayEnd.transform.Find("mainEmittor0").gameObject.SetActive(true);
            m_rayEnd.transform.Find("mainEmittor1").gameObject.SetActive(false);
        }

        SetParameters();
    }

    /// <summary>
    /// Only acts on the first contact of an attack. Repeated sensor hits while attacking do
    /// nothing.
    /// </summary>
    void StartAttack()
    {
        if (m_isEmpty) return;

        if (!m_attacking)
        {
            // CreateLaserTeleport runs without waiting until its first yield. By the time StartRay
            // and UpdateRay run, m_isWithTeleport and teleportPlace are already set, so the
            // default ray end never appears for a teleported beam.
            FindTeleport();
            // Runs after On has set m_attackBody, so the placement's position freeze applies to
            // the part that was hit.
            SetParameters();
            m_attacking = true;
            m_animator.SetTrigger("attack");

            for (int i = 0; i < m_ragdollParts.Count; i++)
            {
                // Halves the speed of every ragdoll part, so the ragdoll settles into the beam
                // instead of flying through it.
                m_ragdollParts[i].rigidbody.velocity /= 2f;
            }


            StartRay();

            // Marks the ragdoll as held by this ray, and StopAttack clears the mark again.
            m_ragdoll.isInDeathRay = true;
            m_ragdoll.deathRay = this.gameObject;
            m_ragdoll.AddHoldingWeapon(this);
            // First damage lands at once. Later ticks wait for m_attackDelay in UpdateAttack.
            Attack(m_attackBody.GetComponent<RagdollPart>(), 0);

            // Local -x turned into world space gives the spray direction for the blood.
            Vector3 vec = new Vector3(-1.0f, 0.0f, 0.0f);
            vec = transform.TransformVector(vec);
            GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(null, m_attackBody.transform.position, vec, 2f, true);

            SetActiveIdleSound(true);
            m_circleProgressor.SetVals(m_ammo, m_maxAmmo);
        }
    }


    /// <summary>
    /// Frees both the main body and the held part from the position freeze that SetParameters or
    /// StopDealDamage set.
    /// </summary>
    void StopAttack()
    {
        if (m_attacking)
        {
            m_attacking = false;
            m_animator.SetTrigger("stopAttack");

            m_ragdoll.mainBody.GetComponent<Rigidbody2D>().constraints 
                = RigidbodyConstraints2D.None;
            m_attackBody.GetComponent<Rigidbody2D>().constraints 
                = RigidbodyConstraints2D.None;

            m_ragdoll.isInDeathRay = false;
            m_withoutDamage = false;
            m_ragdoll.RemoveHoldingWeapon(this);

            // Ammo at or below zero makes the ray empty. On, StartAttack and StartRay then refuse
            // to run until BuildingMode clears the flag.
            if (m_ammo <= 0)
            {
                m_isEmpty = true;
                Achievement86.Progress();
            }
            StopRay();

            SetActiveIdleSound(false);
        }
    }

    public void SetActiveIdleSound(bool value)
    {
        if (value)
        {
            if (_audioSource != null)
            {
                SoundManager.SetIdleSound(_audioSource, WeaponSoundType.DEATHRAY_IDLE, 1f, false, 1.1f);
            }
        }
        else
        {
            if ((_audioSource != null) && _audioSource.isPlaying)
            {
                _audioSource.Stop();
            }
        }
    }

    /// <summary>
    /// Runs only while attacking and while GetPartsOfRagdoll(true) returns at least one part,
    /// because that list is also the source of a replacement target.
    /// </summary>
    void UpdateAttack()
    {
        if (m_attacking && m_ragdoll.GetPartsOfRagdoll(true).Count > 0)
        {
            m_currentAttackTime += Time.deltaTime;

            // For example, with 0.02-second fixed steps the attack ends after 100 steps, when the
            // gathered time reaches 2 seconds.
            if (m_isEmpty || m_currentAttackTime >= m_attackTime)
            {
                m_currentAttackTime = 0;
                StopAttack();
                return;
            }
            else if(m_attackBody.GetComponent<RagdollPart>().isDead)
            {
                m_attackBody.GetComponent<Rigidbody2D>().constraints
                    = RigidbodyConstraints2D.None;
                m_attackBody = m_ragdoll.GetPartsOfRagdoll(true)[0].gameObject;
            }
            // A slow main body, under 1 unit per second, gets half the push. On the floor, (0,2,0)
            // becomes (0,1,0), and after the ×3 scale below the part receives (0,3,0) at scale 1
            // and time speed 1.
            Vector3 force = m_impulsVector;
            if ((m_ragdoll.mainBody.GetComponent<Rigidbody2D>().velocity.magnitude < 1f))
            {
                force.x *= 0.5f;
                force.y *= 0.5f;
            }

            // Returning here skips the damage tick, the push and the side-to-side correction
            // together.
            if (m_withoutDamage) return;

            m_timeToAttack += Time.deltaTime;

            // !!!! m_attackBody.transform.position - деталь, в которую попал луч
            if (m_timeToAttack > m_attackDelay)
            {
                m_timeToAttack = 0;
                Attack(m_attackBody.GetComponent<RagdollPart>(), 0);
                // Ammo rises by one after each damage tick.
                m_ammo++;
            }
            Achievement87.DeathrayOn();

            m_attackBody.GetComponent<RagdollPart>().SetImpuls(force * 3f * m_ragdoll.currentScale * m_game.m_timeSpeed);

            // For a floor mount, with factor 1, a main body less than 0.7 units to the right of
            // the ray gets pushed right, and one more than 1.7 units to the right gets pushed
            // left. This keeps it near the beam.
            if (m_currentDirection == GridElement.PLACEMENT_CEILING || m_currentDirection == GridElement.PLACEMENT_FLOOR)
            {
                if ((m_ragdoll.mainBody.transform.position.x - transform.position.x) < m_directionFactor * 0.7f)
                {
                    m_ragdoll.mainBody.SetImpuls(new Vector2(1.0f, 0));
                    m_isLeft = true;
                }
                    if (m_isLeft)
                {
                    if ((m_ragdoll.mainBody.transform.position.x - transform.position.x) > m_directionFactor * 0.8f)
                    {
                        m_isLeft = false;
                    }
                }
                if ((m_ragdoll.mainBody.transform.position.x - transform.position.x) > m_directionFactor * 1.7f)
                {
                    m_ragdoll.mainBody.SetImpuls(new Vector2(-1.0f, 0));
                    m_isRight = true;
                }
                if (m_isRight)
                {
                    if ((m_ragdoll.mainBody.transform.position.x - transform.position.x) < m_directionFactor * 0.8f)
                    {
                        m_isRight = false;
                    }
                }
            }
            else
            {
                // Wall mounts measure the offset on y instead of x, with the same thresholds and
                // the same pair of impulses.
                if ((m_ragdoll.mainBody.transform.position.y - transform.position.y) < m_directionFactor * 0.7f )
                {
                    m_ragdoll.mainBody.SetImpuls(new Vector2(1.0f, 0));
                    m_isLeft = true;
                }
                if (m_isLeft)
                {
                    if ((m_ragdoll.mainBody.transform.position.y - transform.position.y) > m_directionFactor * 0.8f)
                    {
                        m_isLeft = false;
                    }
                }
                if ((m_ragdoll.mainBody.transform.position.y - transform.position.y) > m_directionFactor * 1.7f)
                {
                    m_ragdoll.mainBody.SetImpuls(new Vector2(-1.0f, 0));
                    m_isRight = true;
                }
                if (m_isRight)
                {
                    if ((m_ragdoll.mainBody.transform.position.y - transform.position.y) < m_directionFactor * 0.8f)
                    {
                        m_isRight = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns while the ray is already visible, so a new attack does not restart its growth.
    /// </summary>
    void StartRay()
    {
        if (m_isEmpty) return;

        if (m_ray.activeSelf) return;
        m_isUpdateRay = true;
        m_isStartRay = true;
        m_ray.SetActive(true);
    }
    /// <summary>
    /// Hides the end effect at once and switches UpdateRay to shrinking. It also clears the side
    /// flags used by the push correction.
    /// </summary>
    void StopRay()
    {
        m_rayEnd.SetActive(false);
        m_isUpdateRay = true;
        m_isStartRay = false;
        m_isStopRay = true;
        m_isLeft = false;
        m_isRight = false;
    }

    /// <summary>
    /// Growing adds 0.1 to y each frame. For a wall with target 2.35, starting from 0.1, the end
    /// effect appears once y reaches 1.88, which is 0.8 of the target, and growth stops at 2.35.
    /// Shrinking takes 0.2 from x each frame, so x goes 1.0, 0.8, 0.6, 0.4, 0.2, then about 0.0 and
    /// at most 0.1. At that point the ray hides and the teleport laser is destroyed.
    /// </summary>
    private void UpdateRay()
    {
        if (m_isUpdateRay)
        {
            if (m_isStartRay)
            {
                m_ray.transform.localScale = new Vector3(1.0f, m_ray.transform.localScale.y + 0.1f, 1.0f);

                if (m_ray.transform.localScale.y >= m_scaleRay * 0.8f
                    && m_rayEnd.activeSelf == false
                    && !m_isWithTeleport)
                {
                    m_rayEnd.SetActive(true);
                }
                if (m_ray.transform.localScale.y >= m_scaleRay)
                {
                    m_ray.transform.localScale = new Vector3(1.0f, m_scaleRay, 1.0f);
                    m_isUpdateRay = false;
                    m_isStartRay = false;
                }
            }
            if (m_isStopRay)
            {
                m_ray.transform.localScale = new Vector3(m_ray.transform.localScale.x - 0.2f, 1.0f, 1.0f);

                if (m_teleportLaser != null)
                {
                    m_teleportLaser.transform.localScale = new Vector3(m_teleportLaser.transform.localScale.x - 0.2f, 1.0f, 1.0f);
                }
                if (m_ray.transform.localScale.x <= 0.1f)
                {
                    m_ray.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
                    m_isUpdateRay = false;
                    m_isStopRay = false;


                    m_ray.SetActive(false);
                    Destroy(m_teleportLaser);
                    m_teleportLaser = null;
                }
            }

        }
    }

    /// <summary>
    /// Sets the push direction, the ray length, the threshold sign, the end position and the held
    /// part's freeze axis for the current placement. A placement that matches no case keeps the
    /// previous values, but the end still turns to -90 degrees.
    /// </summary>
    private void SetParameters()
    {
        switch (m_currentDirection)
        {
            case GridElement.PLACEMENT_FLOOR:
                m_impulsVector = new Vector3(0, m_impuls, 0);
                m_scaleRay = 1.0f;
                m_directionFactor = 1;
                m_rayEnd.transform.localPosition = new Vector3(8.2f, -1.0f, 0.0f);
                if (m_attackBody)
                {
                    m_attackBody.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
                }
                break;
            case GridElement.PLACEMENT_CEILING:
                m_impulsVector = new Vector3(0, -m_impuls, 0);
                m_scaleRay = 1.0f;
                m_directionFactor = -1;
                m_rayEnd.transform.localPosition = new Vector3(8.2f, -1.0f, 0.0f);
                if (m_attackBody)
                {
                    m_attackBody.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
                }
                break;
            case GridElement.PLACEMENT_L_WALL:
                m_impulsVector = new Vector3(m_impuls, 0, 0);
                m_scaleRay = 2.35f;
                m_directionFactor = -1;
                m_rayEnd.transform.localPosition = new Vector3(18.88f, -1.0f, 0.0f);
                if (m_attackBody)
                {
                    m_attackBody.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
                }
                break;
            case GridElement.PLACEMENT_R_WALL:
                m_impulsVector = new Vector3(-m_impuls, 0, 0);
                m_scaleRay = 2.35f;
                m_directionFactor = -1;
                m_rayEnd.transform.localPosition = new Vector3(18.88f, -1.0f, 0.0f);
                if (m_attackBody)
                {
                    m_attackBody.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
                }
                break;
        }
        m_rayEnd.transform.localEulerAngles = new Vector3(0, 0, -90);
    }

    /// <summary>
    /// Applies the teleport exit's placement to the held part's freeze axis and the push direction.
    /// While teleportPlace is still -1, nothing changes.
    /// </summary>
    public void StopDealDamage()
    {
        Rigidbody2D rb2d;
        switch (teleportPlace)
        {
            case 1:
                rb2d = m_attackBody.GetComponent<Rigidbody2D>();
                m_attackBody.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
                m_impulsVector.Set(0, m_impuls, 0);
                break;
            case 4:
                m_attackBody.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
                m_impulsVector.Set(0, -m_impuls, 0);
                break;
            case 2:
                m_attackBody.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
                m_impulsVector.Set(m_impuls, 0, 0);
                break;
            case 3:
                m_attackBody.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
                m_impulsVector.Set(-m_impuls, 0, 0);
                break;
        }
    }

    public int GetPlacement()
    {
        return m_gridElement.GetMyPlacement();
    }

    /// <summary>
    /// Runs at once until the first yield, and its caller depends on that. It waits 0.01 seconds
    /// for placements 1 and 4 and 0.15 seconds otherwise. It then fixes the main ray just past its
    /// target length, spawns the teleport laser at the exit point with a small offset, and stores
    /// where the ray end should appear.
    /// </summary>
    public IEnumerator CreateLaserTeleport(GameObject _teleport)
    {
        m_isWithTeleport = true;
        teleportPlace = _teleport.GetComponent<GridElement>().GetMyPlacement();
        if(teleportPlace == 1 || teleportPlace == 4)
        {
            yield return new WaitForSeconds(0.01f);
        }
        else
        {
            yield return new WaitForSeconds(0.15f);
        }
        // Setting the scale just above m_scaleRay and clearing the flags stops UpdateRay from
        // growing the ray further.
        m_ray.transform.localScale = new Vector3(1.0f, m_scaleRay + 0.1f, 1.0f);
        m_isUpdateRay = false;
        m_isStartRay = false;

        m_teleportLaser = Instantiate(m_laserPref);
        Vector3 pos = _teleport.transform.position;

        switch (teleportPlace)
        {
            case GridElement.PLACEMENT_FLOOR:
                m_teleportLaser.transform.eulerAngles = new Vector3(0, 0, 0);
                m_scaleTarget = 1.05f;
                pos.x++;
                m_rayEndPos.Set(pos.x, _teleport.transform.position.y + 8.3f, 0);
                m_rayEnd.transform.eulerAngles = new Vector3(0, 0, 0);
                m_rayEnd.transform.Find("mainEmittor0").gameObject.SetActive(false);
                m_rayEnd.transform.Find("mainEmittor1").gameObject.SetActive(true);
                break;
            case GridElement.PLACEMENT_CEILING:
                m_teleportLaser.transform.eulerAngles = new Vector3(0, 0, 180);
                m_scaleTarget = 1.05f;
                pos.x--;
                m_rayEndPos.Set(pos.x, _teleport.transform.position.y - 8.3f, 0);
                m_rayEnd.transform.eulerAngles = new Vector3(0, 0, 180);
                m_rayEnd.transform.Find("mainEmittor0").gameObject.SetActive(false);
                m_rayEnd.transform.Find("mainEmittor1").gameObject.SetActive(true);
                break;
            case GridElement.PLACEMENT_L_WALL:
                m_teleportLaser.transform.eulerAngles = new Vector3(0, 0, 270);
                m_scaleTarget = 2.4f;
                pos.y-=1;
                m_rayEndPos.Set(_teleport.transform.position.x + 18.8f, pos.y, 0);
                m_rayEnd.transform.eulerAngles = new Vector3(0, 0, 270);
                m_rayEnd.transform.Find("mainEmittor0").gameObject.SetActive(true);
                m_rayEnd.transform.Find("mainEmittor1").gameObject.SetActive(false);
                break;
            case GridElement.PLACEMENT_R_WALL:
                m_teleportLaser.transform.eulerAngles = new Vector3(0, 0, 90);
                m_scaleTarget = 2.4f;
                pos.y-=1;
                m_rayEndPos.Set(_teleport.transform.position.x - 18.8f, pos.y, 0);
                m_rayEnd.transform.eulerAngles = new Vector3(0, 0, 90);
                m_rayEnd.transform.Find("mainEmittor0").gameObject.SetActive(true);
                m_rayEnd.transform.Find("mainEmittor1").gameObject.SetActive(false);
                break;
        }
        m_teleportLaser.transform.position = pos;
        // The laser starts with zero height, and ScaleUpLaser grows it.
        m_teleportLeserScalse.Set(1, 0, 1);
        StartCoroutine(CreateLaserEnd());
    }
    /// <summary>
    /// Placement of the exit teleport. It stays -1 until a teleport is found.
    /// </summary>
    private int teleportPlace = -1;
    /// <summary>
    /// Waits for the laser to finish growing, then snaps it to the exact target height and shows
    /// the ray end at the stored far position.
    /// </summary>
    private IEnumerator CreateLaserEnd()
    {
        yield return StartCoroutine(ScaleUpLaser());
        m_teleportLeserScalse.y = m_scaleTarget;
        m_teleportLaser.transform.localScale = m_teleportLeserScalse;
        m_rayEnd.transform.position = m_rayEndPos;
        m_rayEnd.SetActive(true);
    }

    /// <summary>
    /// Adds 0.1 each frame while the height is below the target. A 1.05 target stops at 1.1 after
    /// 11 frames and CreateLaserEnd trims it to 1.05. A 2.4 target takes about 24 frames.
    /// </summary>
    private IEnumerator ScaleUpLaser()
    {
        while (m_teleportLaser.transform.localScale.y < m_scaleTarget)
        {
            m_teleportLeserScalse.y += 0.1f;
            m_teleportLaser.transform.localScale = m_teleportLeserScalse;
            yield return null;
        }
    }

    /// <summary>
    /// Takes 0.1 from the height each frame until it reaches zero or less. With no teleport laser
    /// it only waits one frame.
    /// </summary>
    private IEnumerator ScaleDownLaser()
    {
        if (m_teleportLaser == null)
        {
            yield return null;
        }
        else
        {
            while (m_teleportLaser.transform.localScale.y > 0f)
            {
                m_teleportLeserScalse.y -= 0.1f;
                m_teleportLaser.transform.localScale = m_teleportLeserScalse;
                yield return null;
            }
        }
    }

    private float m_scaleTarget;
    private Vector3 m_teleportLeserScalse;
    private Vector3 m_rayEndPos;

    /// <summary>
    /// Casts from a point one unit below the weapon in local space, along the beam's world
    /// direction. Every hit collider named bulletSensor starts a teleport laser to the partner of
    /// that sensor's grandparent teleport. With an unknown placement the direction stays zero.
    /// </summary>
    private void FindTeleport()
    {
        Vector2 direction = new Vector3(0, 0);
        switch (m_currentDirection)
        {
            case GridElement.PLACEMENT_FLOOR:
                direction.Set(0, 1);
                break;
            case GridElement.PLACEMENT_CEILING:
                direction.Set(0, -1);
                break;
            case GridElement.PLACEMENT_L_WALL:
                direction.Set(1, 0);
                break;
            case GridElement.PLACEMENT_R_WALL:
                direction.Set(-1, 0);
                break;
        }

        RaycastHit2D[] results = Physics2D.RaycastAll(transform.TransformPoint(new Vector3(0, -1)), direction);

        for (int i = 0; i < results.Length; i++)
        {
            if (results[i].collider.gameObject.name == "bulletSensor")
            {
                TeleportManager tManager = GameObject.Find("Managers").GetComponent<TeleportManager>();
                StartCoroutine(CreateLaserTeleport(tManager.GetOtherTeleport(results[i].collider.gameObject.transform.parent.parent.gameObject)));
            }
        }
    }

    /// <summary>
    /// Also moves the circle progressor to the given layer, keeping its own sort order.
    /// </summary>
    public override void SetProgressorLayer(string _layerName)
    {
        base.SetProgressorLayer(_layerName);
        transform.Find("deathray3000").Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
    }
    /// <summary>
    /// Does nothing more while the weapon is held by the mouse, so a dragged weapon keeps its
    /// layer.
    /// </summary>
    public override void ResetProgressorLayer()
    {
        base.ResetProgressorLayer();
        if (m_isInMouse) return;
        m_circleProgressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }

    /// <summary>
    /// Undoes the Dragon registration made in Start.
    /// </summary>
    private void OnDestroy()
    {
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
    }

}
