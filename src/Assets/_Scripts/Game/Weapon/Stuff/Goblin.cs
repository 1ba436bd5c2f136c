/*
 * Runs one spawned goblin. Each frame a swappable state object (a GoblinBaseState subclass) gets
 * Update(this), then timers run for disappearing, jumping, the wall-check cooldown, burning,
 * freezing and an upside-down achievement check. The states and this component share flags through
 * public properties: timers and contact callbacks raise requests such as needJump and needAttack,
 * and the states act on them. Touching a live "Player" part locks it as the target. AttackTarget,
 * called from an animation event, then deals damage through whichever cannon SetCannon or
 * SetHMCannon assigned. Start resolves the state and the child objects by name, and the Update
 * helpers depend on that.
 */
using System.Collections.Generic;
using UnityEngine;

public class Goblin : MonoBehaviour
{
    /// <summary>
    /// SetAnim raises this with the same change it makes on the Animator: the kind ("trigger" or
    /// "bool"), the parameter name and the value.
    /// </summary>
    public delegate void OnAnimChanged(string type, string name, bool val);

    public event OnAnimChanged OnAnimChangedEvent;

    [Space(10)]
    [SerializeField]
    private GameObject m_disappearPref;
    [SerializeField]
    private AudioClip m_puff;

    [Space(20)]
    [SerializeField]
    private List<SpriteRenderer> m_spriteToTop = new List<SpriteRenderer>();
    [SerializeField]
    private List<SpriteRenderer> m_spriteToBot = new List<SpriteRenderer>();

    /// <summary>
    /// Seconds spent in ATTACK before the puff effect spawns; the goblin is destroyed 0.4 s after
    /// that.
    /// </summary>
    [SerializeField]
    private float m_timeToDisappear = 1f;
    [SerializeField]
    private float m_speedOnFloor = 1f;
    [SerializeField]
    private float m_maxSpeed = 1f;
    /// <summary>
    /// Seconds of unfrozen RUN that UpdateJump counts before it raises needJump.
    /// </summary>
    [SerializeField]
    private float m_timeToJump = 2f;
    [SerializeField]
    private Vector2 m_jumpVector = Vector2.zero;
    [SerializeField]
    private float m_jumpForce = 100f;

    /// <summary>
    /// Grows only while in ATTACK, and this class resets it only at destruction; other code can
    /// reset it through currentTimeToDisappear.
    /// </summary>
    private float m_currentTimeToDisappear;
    private float m_currentTimeToJump;
    private bool m_canDisappear = true;

    private Rigidbody2D m_rigBody;
    private Collider2D m_collider;
    private Animator m_animator;
    private Vector2 m_direction = Vector2.right;
    private bool m_isHitWalls;
    private bool m_onFloor;
    /// <summary>
    /// Set by the first HitPlayer and never cleared here, so each goblin keeps the one ragdoll part
    /// it first touched.
    /// </summary>
    private RagdollPart m_target;
    private GoblinCannon m_parentCannon;
    private HM_Goblin m_hm_parentCannon;

    private bool m_needJump;
    private bool m_needAttack;

    private GoblinBaseState m_state;

    private bool m_isJump;

    /// <summary>
    /// Set when a block raycast turns the goblin; UdpateCollisionWithWall clears it after
    /// m_timeToCheckWalls seconds.
    /// </summary>
    private bool m_timeoutCheckWalls;
    private float m_currentTimeToCheckWalls;
    private float m_timeToCheckWalls = 1f;

    /// <summary>
    /// The spawned puff instance; while it is non-null the puff has already happened, so it spawns
    /// only once.
    /// </summary>
    GameObject m_disappearPS;

    bool m_onFire;
    float m_currFireTime;
    /// <summary>
    /// Burning lasts this long after the most recent Burn call, because each call restarts
    /// m_currFireTime.
    /// </summary>
    const float m_fireTime = 3f;

    bool m_inFreez;
    float m_currFreezTime;
    /// <summary>
    /// Freezing lasts this long after the most recent Freez call.
    /// </summary>
    const float m_freezTime = 5f;
    ParticleSystem m_iceSpark;
    ParticleSystem m_fire1;
    ParticleSystem m_fire2;
    SpriteRenderer m_iceSprite;

    Transform m_trail1;
    Transform m_trail2;

    AudioSource m_audioSource;
    AudioSource m_audioSourceAttack;
    /// <summary>
    /// Offset captured before the audio source is unparented. FixedUpdate uses it to keep the
    /// source following the goblin. Because the source is no longer a child, destroying the goblin
    /// does not destroy it.
    /// </summary>
    Vector3 m_audioSourceLocalPos;

    bool m_inWater;

    bool m_jumpedFromWater = false;
    /// <summary>
    /// A one-time window after spawn; when it drops below zero, jumpedFromWater is cleared once.
    /// </summary>
    float m_waterFixDelay = 0.1f;

    bool m_landed;

    /// <summary>
    /// Makes sure the laugh chance is rolled only on the first AttackTarget call.
    /// </summary>
    bool hehePlayed;

    /// <summary>
    /// m_achFreez counts this goblin toward Achievement289 only on its first freeze. m_inAch
    /// records whether it is currently counted as upside down for Achievement185.
    /// </summary>
    bool m_achFreez;
    bool m_inAch;

    public bool jumpedFromWater
    {
        get { return m_jumpedFromWater; }
        set { m_jumpedFromWater = value; }
    }

    public bool landed
    {
        get { return m_landed; }
        set { m_landed = value; }
    }

    void Start()
    {
        m_rigBody = GetComponent<Rigidbody2D>();
        m_collider = GetComponent<Collider2D>();
        // Children are looked up by exact name; a renamed child makes Find return null, and the
        // GetComponent call then throws.
        m_animator = transform.Find("goblin_animation").GetComponent<Animator>();
        m_rigBody.constraints = RigidbodyConstraints2D.FreezeRotation;
        // m_state is still null here, so ChangeState creates and enters the state without calling
        // Exit.
        ChangeState(GoblinState.FLY_TO_ATTACK);

        gameObject.name = "goblin";

        m_iceSprite = transform.Find("ice").GetComponent<SpriteRenderer>();
        m_iceSpark = transform.Find("ice").Find("ice_sparks").GetComponent<ParticleSystem>();
        m_fire1 = transform.Find("fire").GetComponent<ParticleSystem>();
        m_fire2 = transform.Find("fire_2").GetComponent<ParticleSystem>();
        // The effect objects are switched on and then stopped or made transparent right away, so
        // they start active but invisible. StopFreez and StopBurn use these references, so they
        // must follow the Find calls.
        m_fire1.gameObject.SetActive(true);
        m_fire2.gameObject.SetActive(true);
        m_iceSprite.gameObject.SetActive(true);
        StopFreez();
        StopBurn();

        m_trail1 = transform.Find("trail1");
        m_trail2 = transform.Find("trail2");

        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
        m_audioSourceLocalPos = m_audioSource.transform.localPosition;
        // Detached so the puff sound can outlive the goblin; see FixedUpdate and UpdateDissappear.
        m_audioSource.transform.parent = null;

        m_audioSourceAttack = transform.Find("audioSource_attack").GetComponent<AudioSource>();
    }

    void Update()
    {
        // The state runs first, so a needJump raised later this frame by UpdateJump reaches it on
        // the next frame.
        if (m_state != null)
            m_state.Update(this);

        UpdateDissappear();
        UpdateJump();

        UdpateCollisionWithWall();

        UpdateFire();
        UpdateFreez();
        UpdateAch();

        // m_waterFixDelay starts at 0.1 and only counts down. Once it is negative, this block
        // never runs again.
        if (m_waterFixDelay > 0)
        {
            m_waterFixDelay -= Time.deltaTime;
            if (m_waterFixDelay < 0)
                m_jumpedFromWater = false;
        }
    }

    /// <summary>
    /// Triggered through GoblinAttackEvent.Attack. Damage is dealt only while the ragdoll's part of
    /// the target's type is alive. If both cannons are set, both deal damage. Blood spawns even
    /// when the part is already dead.
    /// </summary>
    public void AttackTarget()
    {
        if (m_target == null || Game.instance.GetRagdoll() == null)
            return;

        // The part is looked up by type on the current game ragdoll rather than through m_target
        // itself, and that lookup decides both the null check and the isDead check.
        if (Game.instance.GetRagdoll().GetPartByType(m_target.GetPartType()) == null)
            return;

        if (!Game.instance.GetRagdoll().GetPartByType(m_target.GetPartType()).isDead)
        {
            if (m_parentCannon != null)
            {
                // The GoblinCannon supplies both the damage and the weapon type. An HM_Goblin
                // cannon supplies only m_damage, and the weapon type is reported as UNKNOWN.
                Game.instance.GetRagdoll().DealDamage(m_target.GetPartType(), m_parentCannon.GetDamage(), m_parentCannon.GetWeaponType(), Vector2.zero, false, gameObject, 0);
            }
            if (m_hm_parentCannon != null)
            {
                Game.instance.GetRagdoll().DealDamage(m_target.GetPartType(), m_hm_parentCannon.m_damage, (int)WeaponType.UNKNOWN, Vector2.zero, false, gameObject, 0);
            }
        }

        DecalManager.instance.SpawnAllBlood(m_target, m_target.transform.position, transform.right, 1f);

        if (!hehePlayed)
        {
            // Range(0f, 1f) below 0.4 gives about a 40% chance. hehePlayed is set even on a miss,
            // so a failed roll is final.
            float rand = UnityEngine.Random.Range(0f, 1f);
            if (rand < 0.4f)
                PlayHAHA();

            hehePlayed = true;
        }
    }

    public void PlayHAHA()
    {
        SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.GOBLIN_LAUGH);
    }

    public void SetCannon(GoblinCannon cannon)
    {
        m_parentCannon = cannon;
    }

    public void SetHMCannon(HM_Goblin cannon)
    {
        m_hm_parentCannon = cannon;
    }

    public void SetForce(Vector3 force)
    {
        // Fetches the Rigidbody2D directly instead of using m_rigBody, so this works even before
        // Start has cached it.
        GetComponent<Rigidbody2D>().AddForce(force);
    }

    /// <summary>
    /// Asking for the current state does nothing. Otherwise the old state's Exit runs first, and
    /// then a fresh state object is created and entered, so each entry starts with new per-state
    /// data.
    /// </summary>
    public void ChangeState(GoblinState state)
    {
        if (m_state == null || state != m_state.state)
        {
            if (m_state != null)
                m_state.Exit(this);

            switch (state)
            {
                case GoblinState.RUN:
                    m_state = new GoblinRun();
                    break;
                case GoblinState.JUMP:
                    m_state = new GoblinJump();
                    break;
                case GoblinState.FALL_DOWN:
                    m_state = new GoblinFallDown();
                    break;
                case GoblinState.FLY_TO_ATTACK:
                    m_state = new GoblinFlyToAttack();
                    break;
                case GoblinState.ATTACK:
                    m_state = new GoblinAttack();
                    break;
                case GoblinState.CHANGE_ANGLE:
                    m_state = new GoblinChangeAngle();
                    break;
                case GoblinState.SWIM_UP:
                    m_state = new GoblinSwimUp();
                    break;
                case GoblinState.SWIM_DOWN:
                    m_state = new GoblinSwimDown();
                    break;
            }

            m_state.Enter(this);
        }
    }

    public float DistanceToFloor()
    {
        // The ray has no length limit and follows the current gravity direction, so it points at
        // the floor under any gravity.
        List<RaycastHit2D> hits = new List<RaycastHit2D>(Physics2D.RaycastAll(transform.position, Physics2D.gravity.normalized));
        int index = hits.FindIndex(x => x.transform.tag == "walls");

        if (index > 0)
            return hits[index].distance;
        // Returned as a "no floor found" value when no hit is tagged "walls".
        return 999f;
    }

    public bool IsSawUnderGoblin()
    {
        // A 0.2-unit ray along gravity. Any hit whose parents include a BaseWeapon of type SAWS or
        // NEW_BLADES counts as a saw underneath.
        var checkSawResults = new List<RaycastHit2D>(Physics2D.RaycastAll(transform.position, Physics2D.gravity.normalized, 0.2f));
        for (int i = 0; i < checkSawResults.Count; i++)
        {
            BaseWeapon weapon = checkSawResults[i].collider.gameObject.GetComponentInParent<BaseWeapon>();
            if (weapon != null)
            {
                if (weapon.GetWeaponType() == (int)WeaponType.SAWS || weapon.GetWeaponType() == (int)WeaponType.NEW_BLADES)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Repeated calls restart the 3-second timer. Particles are played only if they are stopped, so
    /// emission already under way is not restarted.
    /// </summary>
    public void Burn()
    {
        m_onFire = true;
        m_currFireTime = 0f;

        if (m_fire2.isStopped)
            m_fire2.Play();

        if (m_fire1.isStopped)
            m_fire1.Play();
    }

    void StopBurn()
    {
        m_onFire = false;

        if (!m_fire2.isStopped)
            m_fire2.Stop();
        if (!m_fire1.isStopped)
            m_fire1.Stop();
    }

    /// <summary>
    /// Velocity is halved once on each call, the 5-second timer restarts, the ice becomes opaque
    /// and the animation pauses at speed 0. UpdateFreez keeps damping horizontal speed after that.
    /// </summary>
    public void Freez()
    {
        if (m_rigBody != null)
        {
            m_rigBody.velocity *= 0.5f;
        }

        m_inFreez = true;
        m_currFreezTime = 0;

        if (m_iceSpark.isStopped)
        {
            m_iceSpark.Play();
        }

        m_iceSprite.color = new Color(1f, 1f, 1f, 1f);

        m_animator.speed = 0f;

        // Each goblin adds to Achievement289 progress only once, however often it is frozen.
        if (!m_achFreez)
        {
            m_achFreez = true;
            Achievement289.ProgressGoblins();
        }
    }

    void StopFreez()
    {
        if (!m_iceSpark.isStopped)
            m_iceSpark.Stop();
        m_inFreez = false;

        m_iceSprite.color = new Color(1f, 1f, 1f, 0f);
        m_animator.speed = 1f;
    }

    void UpdateFire()
    {
        if (m_onFire)
        {
            m_currFireTime += Time.deltaTime;
            if (m_currFireTime >= m_fireTime)
            {
                StopBurn();
            }
        }
    }

    void UpdateFreez()
    {
        if (m_inFreez)
        {
            // Example: an x velocity of 2 becomes 1, then 0.5, 0.25, 0.125 and 0.0625 on later
            // frames. The last value is at most 0.1, so it is set to 0. The y velocity is left to
            // gravity.
            m_currFreezTime += Time.deltaTime;

            if (m_rigBody)
            {
                Vector2 freezVelocity = m_rigBody.velocity;
                freezVelocity.x *= 0.5f;
                if (freezVelocity.x <= 0.1f)
                {
                    freezVelocity.x = 0;
                }
                m_rigBody.velocity = freezVelocity;
            }

            if (m_currFreezTime >= m_freezTime)
            {
                StopFreez();
            }
        }
    }

    /// <summary>
    /// Timeline in ATTACK with m_timeToDisappear at 1: at 1.0 s the puff spawns, every child sprite
    /// is hidden and the puff sound plays. At 1.4 s the counters are decremented and the goblin is
    /// destroyed.
    /// </summary>
    void UpdateDissappear()
    {
        if (!m_canDisappear) return;

        if (m_state.state == GoblinState.ATTACK)
        {
            m_currentTimeToDisappear += Time.deltaTime;

            if (m_currentTimeToDisappear >= m_timeToDisappear && m_disappearPS == null)
            {
                m_disappearPS = GameObject.Instantiate(m_disappearPref);
                m_disappearPS.transform.position = transform.position;
                // In fatality mode the effect is moved to the "fatality" layer, as is done for
                // weapons there.
                if (Game.state == "fatality")
                {
                    BaseWeapon.SetLayerRecursively(m_disappearPS, "fatality");
                }

                var list = new List<SpriteRenderer>(transform.GetComponentsInChildren<SpriteRenderer>());
                list.ForEach(x => x.enabled = false);

                HandyFunctions.PlayOneShotWithRandom(m_audioSource, m_puff, 0.5f);

                if (m_audioSource)
                {
                    // The detached audio source is handed to SelfDestroyAudioSource with 2
                    // seconds, so it can finish the puff after the goblin is gone.
                    m_audioSource.GetComponent<SelfDestroyAudioSource>().Init(2f);
                }
            }

            if (m_currentTimeToDisappear >= m_timeToDisappear + 0.4f)
            {
                m_currentTimeToDisappear = 0;
                // Balances the IncGoblins and IncGoblin(1) calls made when HitPlayer locked the
                // target.
                m_target.DecGoblins();
                Achievement165.IncGoblin(-1);

                GameObject.Destroy(m_disappearPS);
                GameObject.Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Wall triggers clear jumpedFromWater. Player triggers count as hits only when the part is
    /// alive and the goblin is not frozen. A "Player"-tagged object is expected to carry a
    /// RagdollPart.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log(" name: " + collision.name);

        if (collision.tag == "walls")
        {
            m_jumpedFromWater = false;
            HitWalls();
        }
        else if (collision.tag == "Player" && !collision.gameObject.GetComponent<RagdollPart>().isDead)
        {
            if (!inFreez)
            {
                HitPlayer(collision.gameObject);
            }
        }
    }

    /// <summary>
    /// Solid collisions with a live player part are treated the same way as triggers, so either
    /// kind of collider can start an attack.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" && !collision.gameObject.GetComponent<RagdollPart>().isDead)
        {
            if (!inFreez)
            {
                HitPlayer(collision.gameObject);
            }
        }
    }

    void HitWalls()
    {
        if (!m_isHitWalls)
        {
            m_isHitWalls = true;
        }
    }

    /// <summary>
    /// The first contact locks the target, adds to both goblin counters and plays the flesh sound
    /// at 0.4 volume. Later contacts only raise needAttack again.
    /// </summary>
    void HitPlayer(GameObject obj)
    {
        if (m_target == null)
        {
            m_target = obj.GetComponent<RagdollPart>();
            m_target.IncGoblins();
            Achievement165.IncGoblin(1);

            SoundManager.PlaySoundWeapon(m_audioSourceAttack, WeaponSoundType.GOBLIN_FLESH, 0.4f);
        }

        m_needAttack = true;
    }

    public void SetOnFloor()
    {
        m_onFloor = true;
        transform.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        // The facing comes from the sign of scale.x, which ChangeDirection sets to ±1. A scale of
        // -1 gives -transform.right.
        m_direction = transform.right * ((int)transform.localScale.x < 0 ? -1 : 1);
        ChangeState(GoblinState.RUN);
    }

    /// <summary>
    /// Maps a side (±1) and a gravity direction to a sprite flip and a travel direction. Example
    /// with gravity DOWN and dir 1: scale.x becomes -1 and the goblin moves along (-1, 0). DOWN and
    /// UP give the same travel for the same dir and differ only in the flip. Scale y and z are
    /// reset to 1.
    /// </summary>
    public void ChangeDirection(int dir, GravityDirection gravDir)
    {
        Vector3 scale = Vector3.one;
        Vector2 newDirection = Vector2.zero;

        switch (gravDir)
        {
            case GravityDirection.DOWN:
                scale.x = -dir;
                newDirection.x = -dir;
                break;
            case GravityDirection.UP:
                scale.x = dir;
                newDirection.x = -dir;
                break;
            case GravityDirection.LEFT:
                scale.x = dir;
                newDirection.y = -dir;
                break;
            case GravityDirection.RIGHT:
                scale.x = -dir;
                newDirection.y = -dir;
                break;
        }

        transform.localScale = scale;
        direction = new Vector2(newDirection.x, newDirection.y);
    }

    public float speedOnFloor
    {
        // Reads 0 while frozen, so anything moving the goblin by this speed stops it.
        get { return inFreez ? 0f : m_speedOnFloor; }
    }

    public float maxSpeed
    {
        get { return m_maxSpeed; }
    }

    public Vector2 direction
    {
        get { return m_direction; }
        set { m_direction = value; }
    }

    public void SetAnim(GoblinState state)
    {
        switch (state)
        {
            case GoblinState.RUN:
                m_animator.SetTrigger("run");
                if(OnAnimChangedEvent != null)
                {
                    OnAnimChangedEvent.Invoke("trigger", "run", true);
                }
                break;
            case GoblinState.JUMP:
                m_animator.SetBool("jump", true);
                if (OnAnimChangedEvent != null)
                {
                    OnAnimChangedEvent.Invoke("bool", "jump", true);
                }
                break;
            case GoblinState.FALL_DOWN:
                m_animator.SetBool("jump", false);
                if (OnAnimChangedEvent != null)
                {
                    OnAnimChangedEvent.Invoke("bool", "jump", false);
                }
                break;
            // FLY_TO_ATTACK and ATTACK change no Animator parameter and raise no event. The same
            // holds for CHANGE_ANGLE.
            case GoblinState.FLY_TO_ATTACK:
                break;
            case GoblinState.ATTACK:
                break;
            case GoblinState.SWIM_DOWN:
                m_animator.SetBool("swim_up", false);
                if (OnAnimChangedEvent != null)
                {
                    OnAnimChangedEvent.Invoke("bool", "swim_up", false);
                }
                break;
            case GoblinState.SWIM_UP:
                m_animator.SetBool("swim_up", true);
                if (OnAnimChangedEvent != null)
                {
                    OnAnimChangedEvent.Invoke("bool", "swim_up", true);
                }
                break;
        }
    }

    public Animator animator
    {
        get { return m_animator; }
    }


    /// <summary>
    /// Fixed arena bounds are checked first: x within ±9 under vertical gravity, y within [-3.9,
    /// 3.4] under horizontal gravity. Leaving them turns the goblin back but returns false. Only a
    /// block hit returns true.
    /// </summary>
    public bool CheckCollisionWithWall()
    {
        GravityDirection direction = GravityManager.instance.GetGravityDirection();

        float wallsX = 9f;
        float wallsXMin = -9f;
        float wallsYMax = 3.4f;
        float wallsYMin = -3.9f;

        float raycasxLength = 0.4f;

        if (Physics2D.gravity.x != 0)
        {
            if (transform.position.y < wallsYMin)
            {
                ChangeDirection(-1, direction);
            }
            else if (transform.position.y > wallsYMax)
            {
                ChangeDirection(1, direction);
            }
        }
        else
        {
            if (transform.position.x < wallsXMin)
            {
                // Past the left bound with gravity DOWN, dir -1 gives a travel direction of (1,
                // 0), back into the arena.
                ChangeDirection(-1, direction);
            }
            else if (transform.position.x > wallsX)
            {
                ChangeDirection(1, direction);
            }
        }

        // Rays start 0.3 units above the pivot and run 0.4 units along world right and then world
        // left, whatever the gravity. They look for spawned blocks by their clone names.
        List<RaycastHit2D> hits = new List<RaycastHit2D>(Physics2D.RaycastAll(transform.position + new Vector3(0, 0.3f, 0), Vector2.right, raycasxLength));
        int index = hits.FindIndex(x => x.transform.name == "block(Clone)" || x.transform.name == "m_block(Clone)");

        Debug.DrawLine(transform.position + new Vector3(0, 0.3f, 0), transform.position + new Vector3(0, 0.3f, 0) + Vector3.right);
        Debug.DrawLine(transform.position + new Vector3(0, 0.3f, 0), transform.position + new Vector3(0, 0.3f, 0) + Vector3.left);
        if (index > 0)
        {
            m_timeoutCheckWalls = true;
            // A block on the right gives dir 1; with gravity DOWN that means a travel direction of
            // (-1, 0), away from the block.
            ChangeDirection(1, direction);
            return true;
        }

        hits = new List<RaycastHit2D>(Physics2D.RaycastAll(transform.position + new Vector3(0, 0.3f, 0), Vector2.left, raycasxLength));
        index = hits.FindIndex(x => x.transform.name == "block(Clone)" || x.transform.name == "m_block(Clone)");

        if (index > 0)
        {
            ChangeDirection(-1, direction);
            m_timeoutCheckWalls = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts the wall-check cooldown and clears the flag after m_timeToCheckWalls seconds.
    /// </summary>
    void UdpateCollisionWithWall()
    {
        if (m_timeoutCheckWalls)
        {
            m_currentTimeToCheckWalls += Time.deltaTime;

            if (m_currentTimeToCheckWalls >= m_timeToCheckWalls)
            {
                m_currentTimeToCheckWalls = 0;
                m_timeoutCheckWalls = false;
            }
            else
            {
                return;
            }
        }
    }

    void UpdateJump()
    {
        // The timer is not reset when RUN ends, so time carries over into the next RUN. With the
        // default of 2 s, a jump is requested every 2 s of running.
        if (m_state.state != GoblinState.RUN || inFreez)
            return;

        m_currentTimeToJump += Time.deltaTime;
        if (m_currentTimeToJump >= m_timeToJump)
        {
            m_currentTimeToJump = 0;
            m_needJump = true;
        }
    }

    public bool canDisappear
    {
        get { return m_canDisappear; }
        set { m_canDisappear = value; }
    }

    public float currentTimeToDisappear
    {
        get { return m_currentTimeToDisappear; }
        set { m_currentTimeToDisappear = value; }
    }

    public bool needJump
    {
        get { return m_needJump; }
        set { m_needJump = value; }
    }

    public bool needAttack
    {
        get { return m_needAttack; }
        set { m_needAttack = value; }
    }

    public Vector2 jumpVector
    {
        get { return m_jumpVector; }
    }

    public float jumpForce
    {
        get { return m_jumpForce; }
    }

    public Collider2D collider
    {
        get { return m_collider; }
    }

    public RagdollPart target
    {
        get { return m_target; }
    }

    public List<SpriteRenderer> spriteToTop
    {
        get { return m_spriteToTop; }
    }

    public List<SpriteRenderer> spriteToBot
    {
        get { return m_spriteToBot; }
    }

    public bool inFreez
    {
        get { return m_inFreez; }
    }

    void FixedUpdate()
    {
        if (m_audioSource != null)
        {
            m_audioSource.transform.position = transform.TransformPoint(m_audioSourceLocalPos);
        }
    }

    /// <summary>
    /// Skipped once an attack has been requested. Otherwise the body's up vector is compared with
    /// world down. Under 5° counts the goblin as upside down; it is uncounted only after passing
    /// 170°, so jitter near 5° does not count it again and again.
    /// </summary>
    void UpdateAch()
    {
        if (m_needAttack)
        {
            return;
        }

        Vector2 up = transform.TransformVector(new Vector3(0, 1));
        Vector2 down = new Vector2(0, -1);

        float angle = Mathf.Abs(HandyFunctions.AngleBetweenVector(up, down));

        if (angle < 5 && !m_inAch)
        {
            m_inAch = true;
            Achievement185.Progress(1);
        }

        if(m_inAch && angle > 170)
        {
            m_inAch = false;
            Achievement185.Progress(-1);
        }
    }

    Transform oldTrail;
    Transform newTrail;

    /// <summary>
    /// Two trail children take turns. The trail now attached is left behind in the world, and the
    /// other is moved to its local position, cleared and kept hidden. SwapTrailsEnd must follow
    /// this, because it uses newTrail.
    /// </summary>
    public void SwapTrailsBegin()
    {
        if (m_trail1.transform.parent == transform)
        {
            oldTrail = m_trail1;
            newTrail = m_trail2;
        }
        else
        {
            oldTrail = m_trail2;
            newTrail = m_trail1;
        }

        newTrail.gameObject.SetActive(false);
        newTrail.transform.parent = transform;
        newTrail.transform.localPosition = oldTrail.transform.localPosition;
        TrailRenderer trail = newTrail.GetComponent<TrailRenderer>();
        trail.Clear();

        oldTrail.parent = null;
    }

    public void SwapTrailsEnd()
    {
        newTrail.gameObject.SetActive(true);
    }

    public bool IsInJump()
    {
        return m_state.state == GoblinState.JUMP;
    }

    bool m_canSetOnFloor;

    void OnDestroy()
    {
        // Destroyed explicitly, since one trail may be detached and would not go away with the
        // goblin.
        if (m_trail1 != null)
            GameObject.Destroy(m_trail1.gameObject);
        if (m_trail2 != null)
            GameObject.Destroy(m_trail2.gameObject);

        // In hand mode the goblin is removed from the water pool's records, if the game and the
        // pool still exist.
        if (GameMode.IsHandMode() && Game.instance &&
            Game.instance.GetHMWaterPool())
        {
            Game.instance.GetHMWaterPool().GetComponent<WaterPool>().RemoveGoblin(gameObject);
        }
    }

    public bool IsInAttack()
    {
        // Null-safe, unlike IsInJump, so it can be called before Start has set the state.
        if (m_state != null)
        {
            return m_state.state == GoblinState.ATTACK;
        }
        return false;
    }

    /// <summary>
    /// Entering water registers the goblin with Achievement258 and starts SWIM_DOWN. Leaving it
    /// unregisters the goblin and switches to FALL_DOWN.
    /// </summary>
    public void SetInWater(bool flag)
    {
        m_inWater = flag;
        m_animator.SetBool("swim", flag);
        if (flag)
        {
            Achievement258.AddGoblins(this);

            ChangeState(GoblinState.SWIM_DOWN);
        }
        else
        {
            Achievement258.RemoveGoblins(this);

            ChangeState(GoblinState.FALL_DOWN);
        }
    }

    public bool inWater
    {
        get { return m_inWater; }
    }

    public void SwimUpImpulse()
    {
        if (m_rigBody != null)
        {
            // The local vector (0.25, 3.7) times 10 is (2.5, 37). TransformVector applies rotation
            // and scale, so the forward part follows the flip in scale.x.
            Vector3 impulse = transform.TransformVector(new Vector3(0.25f, 3.7f, 0f)) * 10;
            m_rigBody.AddForce(impulse);
        }
    }

    /// <summary>
    /// Once the feet have lined up with gravity, the angle is left alone unless the goblin is in
    /// water. Until then each call tilts the body about 9.5° toward its facing side, since right
    /// becomes the normalised 1.2·facing + 0.2·up.
    /// </summary>
    public void UpdateAngle()
    {
        if (m_canSetOnFloor && !m_inWater)
        {
            return;
        }

        Vector3 gravityDown = Physics2D.gravity.normalized;

        Vector3 goblinRight = transform.right;
        goblinRight *= transform.localScale.x;

        Vector3 goblinFootVector = -transform.up;

        Vector3 goblinUpNormal = Vector3.zero;

        if (gravityDown.y < 0)
        {
            goblinUpNormal = Vector3.right;
            goblinUpNormal.x *= transform.localScale.x;
        }
        else if(gravityDown.y > 0)
        {
            // The small y offset keeps the target from being exactly opposite world right, so the
            // right setter turns the body about z.
            goblinUpNormal = new Vector3(-1,-0.01f);
            goblinUpNormal.x *= transform.localScale.x;
        }
        else if (gravityDown.x < 0)
        {
            goblinUpNormal = Vector3.down;
            goblinUpNormal.y *= transform.localScale.x;
        }
        else if (gravityDown.x > 0)
        {
            goblinUpNormal = Vector3.up;
            goblinUpNormal.y *= transform.localScale.x;
        }

        goblinUpNormal.Normalize();

        Debug.DrawLine(transform.position, transform.position + goblinUpNormal , Color.cyan);
        Debug.DrawLine(transform.position, transform.position + goblinFootVector , Color.blue);
        Debug.DrawLine(transform.position, transform.position + goblinRight, Color.black);//get moving direction

        Vector3 vectorFootToRight = (goblinRight - goblinFootVector);
        Debug.DrawLine(transform.position + goblinFootVector, transform.position + goblinFootVector + vectorFootToRight, Color.red);
        float lala = vectorFootToRight.magnitude;
        // This keeps 20% of the foot-to-facing vector and adds it to the facing direction below.
        vectorFootToRight = vectorFootToRight.normalized * (lala * 0.2f);
        Debug.DrawLine(transform.position + goblinFootVector, transform.position + goblinFootVector + vectorFootToRight);

        // When the feet are within 5° of gravity, the body snaps upright for the current gravity
        // and m_canSetOnFloor stops further tilting.
        if (Vector3.Angle(gravityDown, -transform.up) <= 5)
        {
            transform.right = goblinUpNormal.normalized * transform.localScale.x;
            m_canSetOnFloor = true;

            return;
        }

        Vector3 norm = (transform.position + goblinRight + vectorFootToRight) - transform.position;
        transform.right = norm.normalized * transform.localScale.x;
    }

    public void TeleportBalloon(Vector3 pos)
    {
        // Forwards the teleport to every balloon that Game reports as attached to this goblin.
        var list = Game.instance.GetBalloonsOnObj(gameObject);
        list.ForEach(
            x => {
                x.TeleportationoOnObject(pos);
            }
        );
    }

    public virtual void CacheBalloonPos()
    {
        // Has every balloon attached to this goblin store its current position.
        var list = Game.instance.GetBalloonsOnObj(gameObject);
        list.ForEach(
            x => {
                x.CachePosition();
            }
            );
    }
}
