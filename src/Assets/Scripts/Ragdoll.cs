/*
 * Manages a multi-part ragdoll: it finds the twelve fixed body segments, gives them health scaled
 * by game mode, routes each hit through a damage-spreading tree, and keeps the flags and counters
 * that hazards and weapons set on it (hooks, zero gravity, water, fire, scaling, holding weapons).
 * Damage enters through DealDamage, which looks up a RagdollPart, splits the amount between that
 * part, its neighbours and the body segments, then returns how much total damage grew. Three lists
 * are shared across methods: every part ever attached, the parts still alive (shrunk by SetAsDead
 * and emptied by TurnOnFatality), and the parts picked for a fire fatality. Update runs every
 * frame: it tracks distance for achievements, batches damage for display, detects the end of a
 * round, eases scaling, and keeps the ragdoll standing in hand mode. Init must run once before the
 * rest, since nearly every method reads the part fields it fills.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Most public methods loop over the live-parts list, so after a fatality clears it, calls such as
/// SetPosition, StartShock or Stop act on no parts at all.
/// </summary>
public class Ragdoll : MonoBehaviour
{
    /// <summary>
    /// Spawned by CreateIceSpark at a given point.
    /// </summary>
    public GameObject m_iceSparksPrefab;
    /// <summary>
    /// Spawned by CreateWebOnWall, which then rotates the copy to the wall angle.
    /// </summary>
    public GameObject m_webOnWallPrefab;

    bool m_inAcidFatality = false;

    /// <summary>
    /// Straight-up aim vector, public and static so other code can use it for damage aimed upward.
    /// </summary>
    public static Vector2 UP_DAMAGE_AIM = new Vector2(0, 1);

    bool m_isOnRocket = false;
    bool m_isInDethRay = false;
    bool m_isOnStake = false;
    bool m_isOnHook = false;
    bool m_isOnSpikes = false;
    bool m_inBlackhole = false;
    bool m_inZeroG = false;
    bool m_inGravityGun = false;
    bool m_inTeleport = false;
    bool m_isOnMovingHook = false;
    /// <summary>
    /// Counts overlapping gravity-gun holds; m_inGravityGun is cleared only when this drops back to
    /// zero in OutGravityGun.
    /// </summary>
    int m_inGravityGuns = 0;
    /// <summary>
    /// Counts overlapping hook attachments; the isOnHook setter clears m_isOnHook only when this
    /// reaches zero.
    /// </summary>
    int m_countHook = 0;

    GameObject m_rocket = null;
    GameObject m_deathRay = null;
    GameObject m_fish = null;
    GameObject m_spear = null;

    bool m_isTeleportation = false;

    DecalManager m_decalManager;

    bool m_inShock = false;

    FatalityManager m_fatalityManager;

    const float HEALTH_MULTIPLER = 10;


    /// <summary>
    /// Sum of the base segment healths set in InitHealth: 1500 + 3×1600 + 2×1500 + 2×1300 + 2×1300
    /// + 2×800 = 16100.
    /// </summary>
    public const float TOTAL_HEALTH_NORMAL_RAGDOLL = 16100f;
    /// <summary>
    /// Same value as the literal passed by InitHealthForSandboxMode; 16100 × 3.1056 ≈ 50000 total
    /// health.
    /// </summary>
    public const float SANDBOX_HEALTH_MULTIPLER = 3.1056f;
    /// <summary>
    /// Same value as the literal passed by InitHealthForHandMode, giving 8050 total health.
    /// </summary>
    public const float HANDMODE_HEALTH_MULTIPLER = 0.5f;
    public const float DESTROYERMODE_HEALTH_MULTIPLER = 1f;

    const float SOME_BODY_DAMAGE_MUL = 0.15f;

    /// <summary>
    /// Incremented each time DealDamage acts on ChBt.NEED_CH; static, so it counts across all
    /// ragdolls.
    /// </summary>
    static int CH_ID = 0;

    RagdollPart m_head;
    RagdollPart m_body0;
    RagdollPart m_body1;
    RagdollPart m_body2;
    RagdollPart m_legL0;
    RagdollPart m_legL1;
    RagdollPart m_legR0;
    RagdollPart m_legR1;
    RagdollPart m_armL0;
    RagdollPart m_armL1;
    RagdollPart m_armR0;
    RagdollPart m_armR1;
    /// <summary>
    /// Starts true so no round end fires before Drop clears it; Update sets it back once the
    /// ragdoll has been still and undamaged long enough.
    /// </summary>
    bool m_roundEnded = true;
    /// <summary>
    /// Body0 position last saved by Update; only replaced once the body has moved more than
    /// PREV_POS_CHANGE_DELTA from it, so distance is counted in steps of at least 0.1.
    /// </summary>
    Vector3 m_prevPos = new Vector3();
    bool m_inFatality = false;
    DamagesManager m_damagesManager;

    float m_timeSinceLastDamage = 0.0f;
    float m_timeSincePosChanged = 0.0f;

    /// <summary>
    /// Minimum body movement, in world units, before Update counts it as a position change.
    /// </summary>
    const float PREV_POS_CHANGE_DELTA = 0.1f;
    /// <summary>
    /// Seconds with neither damage nor movement before Update ends the round.
    /// </summary>
    const float WAIT_TIME_TO_SCENE_END = 2.0f;

    /// <summary>
    /// Weapons currently holding the ragdoll; kept free of duplicates by AddHoldingWeapon and read
    /// by isHanging to block standing.
    /// </summary>
    List<BaseWeapon> m_holdingWeapons = new List<BaseWeapon>();

    /// <summary>
    /// Number of parts in water, kept between 0 and part count − 1 by PartEnterWater and
    /// PartExitWater.
    /// </summary>
    int m_partsInWater = 0;
    /// <summary>
    /// Count of active zero-gravity sources; ZeroG raises it and ReduceZeroG lowers it, restoring
    /// gravity at zero.
    /// </summary>
    int m_zeroG = 0;
    ZeroGEffect m_zeroGEffect;

    /// <summary>
    /// Every part, dead or alive, including parts added by AddExternalPart; index 1 is body0, which
    /// mainBody relies on.
    /// </summary>
    List<RagdollPart> m_arrPartOfRagdoll = new List<RagdollPart>();
    /// <summary>
    /// Parts still alive; starts as a copy of the full list, loses parts through SetAsDead and
    /// RemoveExternalPart, and is emptied by TurnOnFatality.
    /// </summary>
    List<RagdollPart> m_arrNotDeadPartOfRagdoll = new List<RagdollPart>();
    /// <summary>
    /// Parts picked by TurnOnFatality for the fatality; SetGravityScale2, NewStop and StartBurn act
    /// only on these.
    /// </summary>
    List<RagdollPart> m_fireFatalityBurnList = new List<RagdollPart>();

    /// <summary>
    /// Damage gathered through IncDamageOnThisUpdate and handed to the damages manager in batches
    /// by Update.
    /// </summary>
    float m_damageOnThisUpdate = 0;
    /// <summary>
    /// Seconds since the last batch was sent; reset only when a batch is flushed.
    /// </summary>
    float m_damageWaitTime = 0;
    /// <summary>
    /// Seconds since DealDamage last ran; DealDamage resets it, so it stays low during a burst of
    /// hits.
    /// </summary>
    float m_noDamageTime = 0;

    Wheel m_onWheel = null;

    int m_inWebOnWall = 0; // колличество попаданий на стену
    int m_inWebOnRoof = 0; // колличество попаданий на потолок

    AudioSource _audioSource;

    const float TIMEOT_ELECTRICK_DECALE = 0.4f;
    /// <summary>
    /// Starts above TIMEOT_ELECTRICK_DECALE so the first StartShock always spawns a shock decal.
    /// </summary>
    float _lastTimeoutElectrickShock = 1f;

    /// <summary>
    /// Must be called once before use; it fills the part fields by fixed child names, so a prefab
    /// missing any of the head, body, legL, legR, armL or armR children or their numbered segments
    /// throws here.
    /// </summary>
    public void Init()
    {

        // Hand mode is the only case that lets the ragdoll stand; Update checks m_standIfCan each
        // frame.
        if (GameMode.IsHandMode())
        {
            m_standIfCan = true;
        }


        m_head = transform.Find("head").gameObject.GetComponent<RagdollPart>();
        m_body0 = transform.Find("body").Find("body0").gameObject.GetComponent<RagdollPart>();
        m_body1 = transform.Find("body").Find("body1").gameObject.GetComponent<RagdollPart>();
        m_body2 = transform.Find("body").Find("body2").gameObject.GetComponent<RagdollPart>();
        m_legL0 = transform.Find("legL").Find("legL0").gameObject.GetComponent<RagdollPart>();
        m_legL1 = transform.Find("legL").Find("legL1").gameObject.GetComponent<RagdollPart>();
        m_legR0 = transform.Find("legR").Find("legR0").gameObject.GetComponent<RagdollPart>();
        m_legR1 = transform.Find("legR").Find("legR1").gameObject.GetComponent<RagdollPart>();
        m_armL0 = transform.Find("armL").Find("armL0").gameObject.GetComponent<RagdollPart>();
        m_armL1 = transform.Find("armL").Find("armL1").gameObject.GetComponent<RagdollPart>();
        m_armR0 = transform.Find("armR").Find("armR0").gameObject.GetComponent<RagdollPart>();
        m_armR1 = transform.Find("armR").Find("armR1").gameObject.GetComponent<RagdollPart>();

        // The insertion order fixes the list indices: head at 0, body0 at 1, which mainBody
        // returns.
        m_arrPartOfRagdoll.Add(m_head);
        m_arrPartOfRagdoll.Add(m_body0);
        m_arrPartOfRagdoll.Add(m_body1);
        m_arrPartOfRagdoll.Add(m_body2);
        m_arrPartOfRagdoll.Add(m_legL0);
        m_arrPartOfRagdoll.Add(m_legL1);
        m_arrPartOfRagdoll.Add(m_legR0);
        m_arrPartOfRagdoll.Add(m_legR1);
        m_arrPartOfRagdoll.Add(m_armL0);
        m_arrPartOfRagdoll.Add(m_armL1);
        m_arrPartOfRagdoll.Add(m_armR0);
        m_arrPartOfRagdoll.Add(m_armR1);

        // The checks run in priority order: game mode 3 first, then sandbox, then hand mode, with
        // play mode as the fallback.
        if (GameMode.GetGameMode() == 3)
        {
			InitHealthForDestroyerMode ();
		}
        else if (GameMode.GetInSandbox())
        {
            InitHealthForSandboxMode();
		}
        else if (GameMode.IsHandMode())
        {
			InitHealthForHandMode ();
        } else
        {
            InitHealthForPlayMode();
		}

        // The live list is filled only after health is set, so it starts with all twelve segments.
        for (int i = 0; i < m_arrPartOfRagdoll.Count; i++)
        {
            m_arrNotDeadPartOfRagdoll.Add(m_arrPartOfRagdoll[i]);
        }

        // Pins the body, head and upper arms in place until Drop unfreezes these same four parts.
        m_body0.FreezAll();
        m_head.FreezAll();
        m_armL0.FreezAll();
        m_armR0.FreezAll();

        // Sets global layer collision rules for the whole 2D physics scene, not only for this
        // ragdoll.
        Physics2D.IgnoreLayerCollision(9, 11);
        Physics2D.IgnoreLayerCollision(11, 12);
        Physics2D.IgnoreLayerCollision(11, 11);
        Physics2D.IgnoreLayerCollision(12, 12);
        Physics2D.IgnoreLayerCollision(9, 9);
        Physics2D.IgnoreLayerCollision(9, 12);

        // Each manager is taken from the Game singleton first and looked up by scene object name
        // only if that is null, so the named object must exist in that case.
        m_decalManager = Game.instance.decalManager;
        if (m_decalManager == null)
        {
            m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        }

        m_fatalityManager = Game.instance.fatalityManager;
        if (m_fatalityManager == null)
        {
            m_fatalityManager = GameObject.Find("FatalityManager").GetComponent<FatalityManager>();
        }

        m_zeroGEffect = ZeroGEffect.instance;
        if (m_zeroGEffect == null)
        {
            GameObject go = GameObject.Find("ZeroGEffect");
            m_zeroGEffect = go.GetComponent<ZeroGEffect>();
        }

        // Keeps the ragdoll alive across scene loads, so Init should not run again for the same
        // object.
        DontDestroyOnLoad(gameObject);

        m_damagesManager = Game.instance.damagesManager;
        if (m_damagesManager == null)
        {
            m_damagesManager = GameObject.Find("DamagesManager").GetComponent<DamagesManager>();
        }

        // Requires at least two AudioSources under the ragdoll: the first becomes the main source,
        // the second the idle source.
        AudioSource[] sources = GetComponentsInChildren<AudioSource>();
        _audioSource = sources[0];
        SoundManager.SetRagdollAudioSource(sources[0]);
        SoundManager.SetRagdollAudioSourceIdle(sources[1]);

        HelmetManager.instance.SetCurrentHelmet(false);

        m_vodooEffect = GameObject.Find("VodooEffect").GetComponent<VodooEffect>();

        // Target joints on body0 and head drive standing; UpdateStandPos enables them and
        // StopStand disables them.
        m_bodyTargetJoint = m_body0.GetComponent<TargetJoint2D>();
        m_headTargetJoint = m_head.GetComponent<TargetJoint2D>();
    }

    /// <summary>
    /// Each InitHealthFor method sets segment health with its mode multiplier and then asks the
    /// health GUI on the Canvas object to refresh its record positions.
    /// </summary>
    public void InitHealthForPlayMode()
    {
        InitHealth(1f);
        GameObject.Find("Canvas").GetComponent<GUIManager>().GetHealthGUI().UpdateRecordPos(true, true);
    }

    public void InitHealthForSandboxMode()
    {
        InitHealth(3.1056f);
        GameObject.Find("Canvas").GetComponent<GUIManager>().GetHealthGUI().UpdateRecordPos(true, true);
    }

    public void InitHealthForHandMode()
    {
        InitHealth(0.5f);
        GameObject.Find("Canvas").GetComponent<GUIManager>().GetHealthGUI().UpdateRecordPos(true, true);
    }

	public void InitHealthForDestroyerMode()
	{
		InitHealth (1f);
		GameObject.Find ("Canvas").GetComponent<GUIManager> ().GetHealthGUI ().UpdateRecordPos (true, true);
	}

    /// <summary>
    /// Multiplies each segment's base health by mult; with mult 1 the twelve values add up to
    /// TOTAL_HEALTH_NORMAL_RAGDOLL.
    /// </summary>
    void InitHealth(float mult)
    {
        m_head.Init(1500f * mult, RagdollPart.T_HEAD);
        m_body0.Init(1600 * mult, RagdollPart.T_BODY_0);
        m_body1.Init(1600 * mult, RagdollPart.T_BODY_1);
        m_body2.Init(1600 * mult, RagdollPart.T_BODY_2);
        m_legL0.Init(1500 * mult, RagdollPart.T_LEG_L_0);
        m_legL1.Init(1300 * mult, RagdollPart.T_LEG_L_1);
        m_legR0.Init(1500 * mult, RagdollPart.T_LEG_R_0);
        m_legR1.Init(1300 * mult, RagdollPart.T_LEG_R_1);
        m_armL0.Init(1300 * mult, RagdollPart.T_ARM_L_0);
        m_armL1.Init(800 * mult, RagdollPart.T_ARM_L_1);
        m_armR0.Init(1300 * mult, RagdollPart.T_ARM_R_0);
        m_armR1.Init(800 * mult, RagdollPart.T_ARM_R_1);
    }


    /// <summary>
    /// Frame loop: movement tracking and achievements, round-end detection, sandbox damage
    /// achievements, damage batching, scale easing, and hand-mode standing, in that order.
    /// </summary>
    void Update()
    {
        float dt = Time.deltaTime;
        m_timeSinceLastDamage += dt;
        m_timeSincePosChanged += dt;


        // Grows without limit; StartShock compares it with TIMEOT_ELECTRICK_DECALE and zeroes it
        // when a decal spawns.
        _lastTimeoutElectrickShock += dt;

        float delta = 0.0f;
        if (m_body0)
        {
            delta = Vector3.Distance(m_prevPos, m_body0.transform.position);
        }

        // Distance is taken from the last saved position, not the previous frame, so slow drift
        // adds up until it passes 0.1, and the whole step is then credited at once.
        if (delta > PREV_POS_CHANGE_DELTA)
        {
            float delta2 = Vector3.Distance(m_body0.transform.position, m_prevPos);
            m_prevPos = m_body0.transform.position;
            m_timeSincePosChanged = 0.0f;

            if (mFishCollider.RAGDOLL_IS_ON_FLYING_FISH > 0)
            {
                Achievement164.Progress(delta2);
                Achievement141.Progress(delta2);
            }

            Achievement156.Progress(delta2);

            // Achievement134 only advances while gravity points anywhere other than down.
            if (GravityManager.instance.GetGravityDirection() != GravityDirection.DOWN)
            {
                Achievement134.Progress(delta2);
            }

            if (GameMode.IsHandMode())
            {
                // Movement counts for Achievement262 only while a living part carries a balloon
                // and no part touches a wall.
                if (IsOnBaloon() && !HaveCollisionWithWalls())
                {
                    Achievement262.Progress(delta2);
                }

                if (IsFrozen())
                {
                    Achievement290.Progress(delta2);
                }

                // Achievement305 is told the hook-flight state on each counted move, and advances
                // by distance only while that flight is on.
                Achievement305.UpdateFlight(m_inHookFlight);
                if (m_inHookFlight)
                {
                    Achievement305.Progress(delta2);
                }

            }
        }



        if (GameMode.IsHandMode())
        {
            // Achievement290 needs unbroken frozen movement; any frame with no frozen part resets
            // it.
            if (!IsFrozen())
            {
                Achievement290.Reset();
            }

            Achievement316.SetOn(m_onWheel);

        }




        // The round ends only after Drop has cleared m_roundEnded and then both 2-second timers
        // run out; for example, a hit at 1.5 s restarts the damage timer, so the end waits until
        // 3.5 s even if the body is still.
        if (m_timeSinceLastDamage > WAIT_TIME_TO_SCENE_END && m_timeSincePosChanged > WAIT_TIME_TO_SCENE_END && !m_roundEnded)
        {
            m_roundEnded = true;
            GameObject.Find("Game").GetComponent<Game>().RoundEnd();
        }

        m_damageWaitTime += Time.deltaTime;
        m_noDamageTime += Time.deltaTime;

        // Sandbox only: total damage across non-box parts of 20000 or more opens achievement 31,
        // 30000 or more opens 32; each is checked first so it is opened once.
        if (GameMode.GetInSandbox())
        {
            float damage = GetTotalDamage();

            if (damage >= 20000)
            {
                if (!GameSave.IsSteamAchievementOpened(31))
                {
                    GameSave.OpenSteamAchievement(31);
                }
            }

            if (damage >= 30000)
            {
                if (!GameSave.IsSteamAchievementOpened(32))
                {
                    GameSave.OpenSteamAchievement(32);
                }
            }

        }

        // Flushes batched damage every 0.5 s during a steady stream of hits, or 0.3 s after the
        // last hit; for example hits at 0.0, 0.2 and 0.4 s are shown together at 0.7 s.
        if (m_damageWaitTime > 0.5f || m_noDamageTime > 0.3f)
        {
            if (m_damageOnThisUpdate > 0)
            {
                m_damagesManager.AddDamage(m_body0.transform.position, m_damageOnThisUpdate);
                m_damageOnThisUpdate = 0;
                m_damageWaitTime = 0;
                m_noDamageTime = 0;
            }
        }


        // Counts down frames after ResetTeleportDelayForScale sets it to 2; on reaching 0 it turns
        // the position helpers back on if scaling is still running. The starting value −1 keeps
        // this idle.
        if (m_teleportDelayForScale > 0)
        {
            m_teleportDelayForScale--;
            if (m_teleportDelayForScale == 0)
            {
                if (m_inScale)
                {
                    PositionHelperOn(true);
                }
            }
        }

        // Achievement137 gains time whenever the ragdoll is smaller than normal size.
        if (m_currentScale < 1)
        {
            Achievement137.Progress(Time.deltaTime);
        }

        // Scaling advances only while position helpers are on, so turning them off pauses the
        // easing.
        if (m_inScale)
        {
            if (m_positionHelper)
            {
                // Eases multiplicatively: current ×= 1 + 0.12 × (target − current); for current 1
                // and target 2 this gives 1.12, then 1.12 × 1.1056 ≈ 1.238, and so on.
                float scale_delta = m_targetScale - m_currentScale;
                scale_delta *= 0.12f;
                // Once the step falls below 0.0001 the scale snaps to the target, the helpers turn
                // off, and a return to size 1 forgets the voodoo that caused it.
                if (Mathf.Abs(scale_delta) < 0.0001f)
                {
                    m_inScale = false;
                    PositionHelperOn(false);

                    m_currentScale = m_targetScale;

                    if (m_targetScale == 1)
                    {
                        m_voodoo = null;
                    }

                    if (m_onWheel != null)
                    {
                        m_onWheel.BlinkJoints(false);
                    }

                }
                else
                {
                    scale_delta += 1;
                    m_currentScale *= scale_delta;
                }

                ScaleAllParts(m_currentScale);
            }
        }


        if (m_isOnHook)
        {
            Achievement144.Progress(Time.deltaTime);
        }


        // Always true, so standing depends only on the other conditions.
        bool inSwing = true;

        // Standing needs at least two of the lower legs and forearms alive and on the floor, and
        // no weapon holding the ragdoll.
        if (m_standIfCan && !isDead() && inSwing && !isHanging)
        {
            int standPartsCountMin = 0;

            if (m_legL1.onFloor && !m_legL1.isDead)
            {
                standPartsCountMin++;
            }

            if (m_legR1.onFloor && !m_legR1.isDead)
            {
                standPartsCountMin++;
            }

            if (m_armL1.onFloor && !m_armL1.isDead)
            {
                standPartsCountMin++;
            }

            if (m_armR1.onFloor && !m_armR1.isDead)
            {
                standPartsCountMin++;
            }

            if (standPartsCountMin >= 2)
            {
                // A stand starts only while the head is alive; the target is body1's x at the
                // fixed height m_standPosY.
                if (!m_inStand)
                {
                    if (!m_head.isDead)
                    {
                        m_inStand = true;

                        m_standPos = m_body1.GetPosition();
                        m_standPos.y = m_standPosY;

                        UpdateStandPos();
                    }
                }

                // A dead head ends any stand already in progress even when enough limbs are on the
                // floor.
                if (m_head.isDead)
                {
                    StopStand();
                }
            }
            else
            {
                StopStand();
            }
        }

        UpdateTestDamageRocord();


    }

    /// <summary>
    /// Rolling buffer of typed characters used by the debug-build test commands.
    /// </summary>
    string m_printDamageStr = string.Empty;
    /// <summary>
    /// Runs only in debug builds; keystrokes are appended each frame and matched against print
    /// commands first, then test-damage commands.
    /// </summary>
    void UpdateTestDamageRocord()
    {
        if (Debug.isDebugBuild)
        {
            m_printDamageStr += Input.inputString;
            PrintDamageRecord();
            DealTestDamage();
        }
    }

    void PrintDamageRecord()
    {
        // Each matched command clears the buffer, so one typed command triggers once.
        if (m_printDamageStr.Contains("pa"))
        {
            RagdollDamageChecker.PrintAll();
            Debug.Log("done: " + RagdollDamageChecker.IsDamageTypeRecorded(RagdollDamageChecker.DamageType.ALL));
            m_printDamageStr = string.Empty;
        }

        if (m_printDamageStr.Contains("pcold"))
        {
            RagdollDamageChecker.PrintByType(RagdollDamageChecker.DamageType.COLD);
            Debug.Log("done: " + RagdollDamageChecker.IsDamageTypeRecorded(RagdollDamageChecker.DamageType.COLD));
            m_printDamageStr = string.Empty;
        }

        if (m_printDamageStr.Contains("pelemental"))
        {
            RagdollDamageChecker.PrintByType(RagdollDamageChecker.DamageType.ELEMENTAL);
            Debug.Log("done: " + RagdollDamageChecker.IsDamageTypeRecorded(RagdollDamageChecker.DamageType.ELEMENTAL));
            m_printDamageStr = string.Empty;
        }

        if (m_printDamageStr.Contains("pfire"))
        {
            RagdollDamageChecker.PrintByType(RagdollDamageChecker.DamageType.FIREARMS);
            Debug.Log("done: " + RagdollDamageChecker.IsDamageTypeRecorded(RagdollDamageChecker.DamageType.FIREARMS));
            m_printDamageStr = string.Empty;
        }

        if (m_printDamageStr.Contains("pexp"))
        {
            RagdollDamageChecker.PrintByType(RagdollDamageChecker.DamageType.EXPLOSIVE);
            Debug.Log("done: " + RagdollDamageChecker.IsDamageTypeRecorded(RagdollDamageChecker.DamageType.EXPLOSIVE));
            m_printDamageStr = string.Empty;
        }

        if (m_printDamageStr.Contains("pother"))
        {
            RagdollDamageChecker.PrintByType(RagdollDamageChecker.DamageType.OTHER);
            Debug.Log("done: " + RagdollDamageChecker.IsDamageTypeRecorded(RagdollDamageChecker.DamageType.OTHER));
            m_printDamageStr = string.Empty;
        }

        // Keeps only the last 10 characters, enough for the longest command "pelemental".
        if (m_printDamageStr.Length > 10)
        {
            m_printDamageStr = m_printDamageStr.Remove(0, 1);
        }
    }

    /// <summary>
    /// Checked after the buffer is trimmed; each match deals test damage of one type through
    /// RagdollDamageChecker and clears the buffer.
    /// </summary>
    void DealTestDamage()
    {
        if (m_printDamageStr.Contains("cd"))
        {
            RagdollDamageChecker.DealTestDamage(RagdollDamageChecker.DamageType.COLD);
            m_printDamageStr = string.Empty;
        }

        if (m_printDamageStr.Contains("eld"))
        {
            RagdollDamageChecker.DealTestDamage(RagdollDamageChecker.DamageType.ELEMENTAL);
            m_printDamageStr = string.Empty;
        }

        if (m_printDamageStr.Contains("ed"))
        {
            RagdollDamageChecker.DealTestDamage(RagdollDamageChecker.DamageType.EXPLOSIVE);
            m_printDamageStr = string.Empty;
        }

        if (m_printDamageStr.Contains("fd"))
        {
            RagdollDamageChecker.DealTestDamage(RagdollDamageChecker.DamageType.FIREARMS);
            m_printDamageStr = string.Empty;
        }

        if (m_printDamageStr.Contains("od"))
        {
            RagdollDamageChecker.DealTestDamage(RagdollDamageChecker.DamageType.OTHER);
            m_printDamageStr = string.Empty;
        }

        if (m_printDamageStr.Contains("ad"))
        {
            RagdollDamageChecker.DealTestDamage(RagdollDamageChecker.DamageType.ALL);
            m_printDamageStr = string.Empty;
        }
    }


    /// <summary>
    /// Safe to call before the joints are found, since each joint is checked before it is disabled.
    /// </summary>
    void StopStand()
    {
        m_inStand = false;

        if (m_bodyTargetJoint)
        {
            m_bodyTargetJoint.enabled = false;
        }

        if (m_headTargetJoint)
        {
            m_headTargetJoint.enabled = false;
        }
    }

    /// <summary>
    /// Points both target joints at m_standPos, with the head aimed 0.35 units above the body.
    /// </summary>
    void UpdateStandPos()
    {

        m_bodyTargetJoint.enabled = true;
        m_bodyTargetJoint.target = m_standPos;

        m_headTargetJoint.enabled = true;
        m_headTargetJoint.target = new Vector2(m_standPos.x, m_standPos.y + 0.35f);
    }

    void FixedUpdate()
    {
        UpdateAngle();
    }

    bool m_standIfCan = false;
    bool m_inStand = false;
    float m_standPosTimeToReset = 0;
    TargetJoint2D m_bodyTargetJoint;
    TargetJoint2D m_headTargetJoint;

    /// <summary>
    /// Public tuning values exposed to the inspector; m_standPosY is the fixed height used as the
    /// stand target.
    /// </summary>
    public float m_standForce = 100;
    public float m_standPosY = -2.688f;
    Vector2 m_standPos = new Vector2();

    void UpdateAngle()
    {
    }

    public AudioSource audioSourceMain
    {

        get
        {
            return _audioSource;
        }
    }

    /// <summary>
    /// With withBoxes true this returns the live list itself, so changes a caller makes to it
    /// change the ragdoll; with false it returns a new copy without the four box part types.
    /// </summary>
    public List<RagdollPart> GetPartsOfRagdoll(bool withBoxes = true)
    {
        if (!withBoxes)
        {
            List<RagdollPart> arr = new List<RagdollPart>();
            arr = new List<RagdollPart>(m_arrNotDeadPartOfRagdoll);

            arr.Remove(GetPartByType(RagdollPart.T_BOX_1));
            arr.Remove(GetPartByType(RagdollPart.T_BOX_2));
            arr.Remove(GetPartByType(RagdollPart.T_BOX_3));
            arr.Remove(GetPartByType(RagdollPart.T_BOX_4));

            return arr;
        }

        return m_arrNotDeadPartOfRagdoll;
    }

    /// <summary>
    /// Builds a shuffled copy by drawing random indices and skipping parts already taken, looping
    /// until the copy has as many entries as the live list.
    /// </summary>
    public List<RagdollPart> GetPartsOfRagdollRandomOrder()
    {
        List<RagdollPart> arr = new List<RagdollPart>();

        while (arr.Count != m_arrNotDeadPartOfRagdoll.Count)
        {
            int index = UnityEngine.Random.Range(0, m_arrNotDeadPartOfRagdoll.Count);
            if (!arr.Contains(m_arrNotDeadPartOfRagdoll[index]))
            {
                arr.Add(m_arrNotDeadPartOfRagdoll[index]);
            }
        }

        return arr;
    }

    /// <summary>
    /// Called when a part dies; removing it from the live list takes it out of every later loop
    /// over live parts, and only non-box parts play the torn-limb sound.
    /// </summary>
    public void SetAsDead(RagdollPart _part)
    {
        m_arrNotDeadPartOfRagdoll.Remove(_part);
        if (_part.IsBoxPartType())
        {
        } else
        {
            SoundManager.PlayTornLimb(1);
        }
    }

    /// <summary>
    /// Applies to live parts only; dead parts keep their own gravity scale.
    /// </summary>
    public void SetGravityScale(float _scale)
    {
        for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
        {
            m_arrNotDeadPartOfRagdoll[i].gameObject.GetComponent<Rigidbody2D>().gravityScale = _scale;
        }
    }

    /// <summary>
    /// Acts on the fatality parts; with resetSpeeds it cuts linear velocity to a tenth and sets
    /// angular velocity to 0.1 before changing gravity.
    /// </summary>
    public void SetGravityScale2(float _scale, bool resetSpeeds)
    {
        for (int i = 0; i < m_fireFatalityBurnList.Count; i++)
        {
            Rigidbody2D rigidbody2D = m_fireFatalityBurnList[i].gameObject.GetComponent<Rigidbody2D>();
            if (resetSpeeds)
            {
                rigidbody2D.velocity *= 0.1f;
                rigidbody2D.angularVelocity = 0.1f;
            }
            rigidbody2D.gravityScale = _scale;
        }
    }

    public void ResetConstraints()
    {
        for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
        {
            m_arrNotDeadPartOfRagdoll[i].rigidbody.constraints = RigidbodyConstraints2D.None;
        }
    }

    /// <summary>
    /// Index 1 is body0 because of the order in Init.
    /// </summary>
    public RagdollPart mainBody
    {
        get
        {
            return m_arrPartOfRagdoll[1];
        }
    }

    public bool isTeleportation
    {
        get
        {
            return m_isTeleportation;
        }
    }

    public bool isInTeleport
    {
        get
        {
            return m_inTeleport;
        }
        set
        {
            m_inTeleport = value;
        }
    }

    public bool isInAcidInFatality
    {
        get
        {
            return m_inAcidFatality;
        }
        set
        {
            m_inAcidFatality = value;
        }
    }

    /// <summary>
    /// Clears the teleportation flag read by isTeleportation.
    /// </summary>
    public void AfterTeleportation()
    {
        m_isTeleportation = false;
    }

    /// <summary>
    /// Turns hinge limits on or off for live parts that have a HingeJoint2D; parts without one are
    /// skipped.
    /// </summary>
    public void JointLimitsOn(bool _val)
    {
        for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
        {
            if (m_arrNotDeadPartOfRagdoll[i].GetComponent<HingeJoint2D>())
            {

                m_arrNotDeadPartOfRagdoll[i].GetComponent<HingeJoint2D>().useLimits = _val;
            }
        }
    }

    bool m_positionHelper = false;
    /// <summary>
    /// Does nothing when the requested state already holds; otherwise it sets every
    /// RagdollPartPositionHelper on live parts and every balloon on the ragdoll to that state.
    /// </summary>
    public void PositionHelperOn(bool _val)
    {
        if (_val != m_positionHelper)
        {
            m_positionHelper = _val;
            for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
            {
                RagdollPartPositionHelper[] helpers = m_arrNotDeadPartOfRagdoll[i].GetComponents<RagdollPartPositionHelper>();
                for (int j = 0; j < helpers.Length; j++)
                {
                    helpers[j].active = _val;
                }
            }

            List<HM_Balloon> balloons = Game.instance.GetBalloonsOnRagdoll();
            balloons.ForEach((HM_Balloon x) =>
            {
                x.PositionHelper(_val);
            });
        }

    }

    /// <summary>
    /// Sets x and y scale on non-box parts; on the way back to size 1 it covers dead parts too and
    /// skips any part whose x scale is already 1.
    /// </summary>
    public void ScaleAllParts(float scale)
    {

        List<RagdollPart> arr = m_arrNotDeadPartOfRagdoll;
        if (m_targetScale == 1)
        {
            arr = m_arrPartOfRagdoll;
        }

        for (int i = 0; i < arr.Count; i++)
        {
            if (!arr[i].IsBoxPartType())
            {
                Transform obj = arr[i].transform;

                if (m_targetScale == 1)
                {

                    if (obj.transform.localScale.x == 1)
                    {
                        continue;
                    }
                }

                obj.transform.localScale = new Vector3(scale, scale, 1);

            }
        }
    }

    /// <summary>
    /// Routes damage to a part and its neighbours and returns how much total damage rose, nested
    /// calls included. lvl is 0 only for the outer call; it is raised before any recursion, so
    /// recording, the ChBt check and the mode-2 cold-weapon bonus run once per hit.
    /// </summary>
    public float DealDamage(int partType, float damage, int weaponType, Vector2 impulse, bool dontSpreadBodyDamage = false, GameObject weap = null, int lvl = 0)
    {
        // While a fatality runs, every hit is ignored and reports 0.
        if (m_inFatality)
        {
            return 0;
        }

        if (lvl == 0)
        {
            RagdollDamageChecker.RecordDamage(weaponType);

            if (isOnSpear)
            {
                if (weaponType == 46)
                {
                    Achievement158.Progress();
                }
            }

            // The flag is cleared before the nested 99999 body hit, so that call at level 0 does
            // not repeat this branch.
            if (ChBt.NEED_CH)
            {
                ChBt.NEED_CH = false;

                DealDamage(RagdollPart.T_BODY_0, 99999, weaponType, impulse, dontSpreadBodyDamage, weap, 0);

                CH_ID++;
            }

            // In game mode 2, damage from weapon types that RagdollDamageChecker counts as cold is
            // multiplied by 1.7, e.g. 100 becomes 170.
            if (GameMode.GetGameMode() == 2)
            {
                if (RagdollDamageChecker.IsColdWeaponType(weaponType))
                {
                    damage *= 1.7f;
                }
            }
        }

        lvl++;

        // Both timers reset even if the part is missing, which holds off the round end and the
        // batch flush.
        m_noDamageTime = 0;
        m_timeSinceLastDamage = 0;

        RagdollPart part = GetPartByType(partType);

        if (part == null)
        {
            return 0;
        }

        float defDamage = 0;

        float bodyDamage = 0;

        // Taken before any damage so the return value and the Achievement102 ratio cover the whole
        // spread of this hit.
        float prevHealth = GetTotalHealth();
        float prevDamage = GetTotalDamage();

        // In hand mode a hit on a non-box part from any weapon type other than 1 breaks a stand.
        if (m_standIfCan)
        {
            if (m_inStand)
            {
                if (weaponType != 1)
                {
                    if (!part.IsBoxPartType())
                    {
                        StopStand();
                    }
                }
            }
        }

        switch (partType)
        {
            // The head passes 15% to the body as non-spreading damage and takes the rest; 100
            // damage gives 15 to the body (5 per segment) and 85 to the head.
            case RagdollPart.T_HEAD:
                bodyDamage = damage * 0.15f;
                DealDamage(RagdollPart.T_BODY_0, bodyDamage, weaponType, impulse, true, weap, lvl);
                defDamage = damage - bodyDamage;
                part.TakeDamage(defDamage, weaponType, impulse, weap);
                break;
            case RagdollPart.T_BODY_0:
            case RagdollPart.T_BODY_1:
            case RagdollPart.T_BODY_2:
                {
                    int notDeadParts = 0;
                    if (!m_armL0.isDead) notDeadParts++;
                    if (!m_armR0.isDead) notDeadParts++;
                    if (!m_legL0.isDead) notDeadParts++;
                    if (!m_legR0.isDead) notDeadParts++;
                    if (!m_head.isDead) notDeadParts++;
                    defDamage = damage;

                    bodyDamage = 0;

                    // Spreading hits keep a third for the body and share two thirds among living
                    // head and upper limbs; non-spreading hits, or hits with none alive, keep
                    // everything for the body.
                    if (notDeadParts > 0 && !dontSpreadBodyDamage)
                    {
                        bodyDamage = defDamage * 0.33f;
                    }
                    else if (notDeadParts == 0 || dontSpreadBodyDamage)
                    {
                        bodyDamage = defDamage;
                    }

                    defDamage -= bodyDamage;

                    // The body's share goes straight to the three body segments only for
                    // non-spreading hits or when at most one neighbour lives; e.g. 300 spreading
                    // damage with five neighbours alive sends 201/5 = 40.2 to each, and the body
                    // is then hit only through the 15% each of those calls passes back.
                    if (dontSpreadBodyDamage)
                    {
                        m_body0.TakeDamage(bodyDamage / 3, weaponType, impulse, weap);
                        m_body1.TakeDamage(bodyDamage / 3, weaponType, impulse, weap);
                        m_body2.TakeDamage(bodyDamage / 3, weaponType, impulse, weap);
                    }
                    else if (notDeadParts <= 1)
                    {
                        m_body0.TakeDamage(bodyDamage / 3, weaponType, impulse, weap);
                        m_body1.TakeDamage(bodyDamage / 3, weaponType, impulse, weap);
                        m_body2.TakeDamage(bodyDamage / 3, weaponType, impulse, weap);
                    }

                    // Each alive neighbour gets an equal part through a nested call at the next
                    // level; notDeadParts is above 0 whenever any of these calls run.
                    if (!dontSpreadBodyDamage)
                    {
                        if (!m_armL0.isDead) DealDamage(RagdollPart.T_ARM_L_0, defDamage / notDeadParts, weaponType, impulse, false, weap, lvl);
                        if (!m_armR0.isDead) DealDamage(RagdollPart.T_ARM_R_0, defDamage / notDeadParts, weaponType, impulse, false, weap, lvl);
                        if (!m_legL0.isDead) DealDamage(RagdollPart.T_LEG_L_0, defDamage / notDeadParts, weaponType, impulse, false, weap, lvl);
                        if (!m_legR0.isDead) DealDamage(RagdollPart.T_LEG_R_0, defDamage / notDeadParts, weaponType, impulse, false, weap, lvl);
                        if (!m_head.isDead) DealDamage(RagdollPart.T_HEAD, defDamage / notDeadParts, weaponType, impulse, false, weap, lvl);
                    }
                }

                break;
            // An upper leg keeps half of what is left after the 15% body share and passes the
            // other half to the lower leg while it lives, else it takes that half too; 100 damage
            // gives body 15, thigh 42.5, lower leg 42.5 (less its own 15% body share).
            case RagdollPart.T_LEG_L_0:

                bodyDamage = damage * 0.15f;
                DealDamage(RagdollPart.T_BODY_0, bodyDamage, weaponType, impulse, true, weap, lvl);
                defDamage = damage - bodyDamage;

                part.TakeDamage(defDamage / 2, weaponType, impulse, weap);
                defDamage = defDamage - (defDamage / 2);

                if (!m_legL1.isDead && defDamage > 0)
                {
                    DealDamage(RagdollPart.T_LEG_L_1, defDamage, weaponType, impulse, false, weap, lvl);
                    defDamage = 0;
                }

                part.TakeDamage(defDamage, weaponType, impulse, weap);
                break;
            // A lower leg takes its share and then runs the upper leg's path with zero damage;
            // since that passes nothing back down, the recursion stops there.
            case RagdollPart.T_LEG_L_1:

                bodyDamage = damage * 0.15f;
                DealDamage(RagdollPart.T_BODY_0, bodyDamage, weaponType, impulse, true, weap, lvl);
                defDamage = damage - bodyDamage;

                part.TakeDamage(defDamage, weaponType, impulse, weap);
                DealDamage(RagdollPart.T_LEG_L_0, 0, weaponType, impulse, false, weap, lvl);
                break;
            case RagdollPart.T_LEG_R_0:
                bodyDamage = damage * 0.15f;
                DealDamage(RagdollPart.T_BODY_0, bodyDamage, weaponType, impulse, true, weap, lvl);
                defDamage = damage - bodyDamage;

                part.TakeDamage(defDamage / 2, weaponType, impulse, weap);
                defDamage = defDamage - (defDamage / 2);

                if (!m_legR1.isDead && defDamage > 0)
                {
                    DealDamage(RagdollPart.T_LEG_R_1, defDamage, weaponType, impulse, false, weap, lvl);
                    defDamage = 0;
                }

                part.TakeDamage(defDamage, weaponType, impulse, weap);
                break;
            case RagdollPart.T_LEG_R_1:
                bodyDamage = damage * 0.15f;
                DealDamage(RagdollPart.T_BODY_0, bodyDamage, weaponType, impulse, true, weap, lvl);
                defDamage = damage - bodyDamage;
                part.TakeDamage(defDamage, weaponType, impulse, weap);
                DealDamage(RagdollPart.T_LEG_R_0, 0, weaponType, impulse, false, weap, lvl);
                break;
            // Same split as the upper legs: half stays, half goes to the forearm while it lives,
            // otherwise the upper arm takes it as well.
            case RagdollPart.T_ARM_L_0:
                bodyDamage = damage * 0.15f;
                DealDamage(RagdollPart.T_BODY_0, bodyDamage, weaponType, impulse, true, weap, lvl);
                defDamage = damage - bodyDamage;
                part.TakeDamage(defDamage / 2, weaponType, impulse, weap);
                defDamage /= 2;

                if (!m_armL1.isDead && defDamage > 0)
                {
                    DealDamage(RagdollPart.T_ARM_L_1, defDamage, weaponType, impulse, false, weap, lvl);
                    defDamage = 0;
                }
                part.TakeDamage(defDamage, weaponType, impulse, weap);
                break;
            case RagdollPart.T_ARM_L_1:
                bodyDamage = damage * 0.15f;
                DealDamage(RagdollPart.T_BODY_0, bodyDamage, weaponType, impulse, true, weap, lvl);
                defDamage = damage - bodyDamage;

                part.TakeDamage(defDamage, weaponType, impulse, weap);
                DealDamage(RagdollPart.T_ARM_L_0, 0, weaponType, impulse, false, weap, lvl);
                break;

            case RagdollPart.T_ARM_R_0:
                bodyDamage = damage * 0.15f;
                DealDamage(RagdollPart.T_BODY_0, bodyDamage, weaponType, impulse, true, weap, lvl);
                defDamage = damage - bodyDamage;

                part.TakeDamage(defDamage / 2, weaponType, impulse, weap);
                defDamage /= 2;

                if (!m_armR1.isDead && defDamage > 0)
                {
                    DealDamage(RagdollPart.T_ARM_R_1, defDamage, weaponType, impulse, false, weap, lvl);
                    defDamage = 0;
                }
                part.TakeDamage(defDamage, weaponType, impulse, weap);
                break;

            case RagdollPart.T_ARM_R_1:
                bodyDamage = damage * 0.15f;
                DealDamage(RagdollPart.T_BODY_0, bodyDamage, weaponType, impulse, true, weap, lvl);
                defDamage = damage - bodyDamage;
                part.TakeDamage(defDamage, weaponType, impulse, weap);
                DealDamage(RagdollPart.T_ARM_R_0, 0, weaponType, impulse, false, weap, lvl);
                break;
            // Part types 14 and 15 only take damage from the weapon types listed; types 13 and 16
            // take any damage, and other unmatched types take none.
            case 14:
                if (weaponType == 21 ||
                    weaponType == 50 ||
                        weaponType == 32 ||
                        weaponType == 64)
                {
                    part.TakeDamage(damage, weaponType, impulse, weap);
                }
                break;
            case 15:
                if (weaponType == 14 ||
                    weaponType == 16 ||
                    weaponType == 54 ||
                        weaponType == 23)
                {
                    part.TakeDamage(damage, weaponType, impulse, weap);
                }
                break;
            case 13:
            case 16:
                part.TakeDamage(damage, weaponType, impulse, weap);
                break;
            default:

                break;
        }

        float curDamage = GetTotalDamage();

        // Ratio of total damage to total health before this hit, e.g. 8050 damage on a 16100
        // ragdoll reports 0.5.
        Achievement102.Progress(curDamage / prevHealth);

        float accumulateDamage = curDamage - prevDamage;

        return accumulateDamage;
    }

    /// <summary>
    /// The twelve fixed segments come from their fields even when dead; other types are searched
    /// only in the live list, so a dead or removed extra part gives null.
    /// </summary>
    public RagdollPart GetPartByType(int partType)
    {
        switch (partType)
        {
            case RagdollPart.T_HEAD:
                return m_head;
            case RagdollPart.T_BODY_0:
                return m_body0;
            case RagdollPart.T_BODY_1:
                return m_body1;
            case RagdollPart.T_BODY_2:
                return m_body2;
            case RagdollPart.T_LEG_L_0:
                return m_legL0;
            case RagdollPart.T_LEG_L_1:
                return m_legL1;
            case RagdollPart.T_LEG_R_0:
                return m_legR0;
            case RagdollPart.T_LEG_R_1:
                return m_legR1;
            case RagdollPart.T_ARM_L_0:
                return m_armL0;
            case RagdollPart.T_ARM_L_1:
                return m_armL1;
            case RagdollPart.T_ARM_R_0:
                return m_armR0;
            case RagdollPart.T_ARM_R_1:
                return m_armR1;
            default:

                foreach (RagdollPart part in m_arrNotDeadPartOfRagdoll)
                {
                    if (part.GetPartType() == partType)
                    {
                        return part;
                    }
                }

                break;
        }

        return null;
    }

    /// <summary>
    /// Cached total health, reused while the part count is unchanged; the starting count of −1
    /// forces a computation on the first call.
    /// </summary>
    int _totalHealthCashed = 100500;
    int _countRagdollPart = -1;
    /// <summary>
    /// Sums the maximum health of non-box parts; adding or removing an external part changes the
    /// count and triggers a recount.
    /// </summary>
    public int GetTotalHealth()
    {
        int curentCount = m_arrPartOfRagdoll.Count;
        if(curentCount == _countRagdollPart)
        {
            return _totalHealthCashed;
        }
        else
        {
            _countRagdollPart = curentCount;
        }

        float sum = 0;
        for (int i = 0; i < curentCount; i++)
        {
            if (!m_arrPartOfRagdoll[i].IsBoxPartType())
            {
                sum += m_arrPartOfRagdoll[i].GetMaxHealth();
            }
        }

        _totalHealthCashed = (int)sum;

        return _totalHealthCashed;
    }

    /// <summary>
    /// The per-limb getters below read health straight from the matching segments, summing segments
    /// where a method covers a whole body or arm.
    /// </summary>
    public float GetBodyMaxHealth()
    {
        return m_body0.GetMaxHealth() + m_body1.GetMaxHealth() + m_body2.GetMaxHealth();
    }

    public float GetCurrBodyHealth()
    {
        float curHealth = m_body0.GetCurrHealth() + m_body1.GetCurrHealth() + m_body2.GetCurrHealth();
        return curHealth;
    }


    public float GetHeadMaxHealth()
    {
        return m_head.GetMaxHealth();
    }

    public float GetCurrHeadHealth()
    {
        float curHealth = m_head.GetCurrHealth();
        return curHealth;
    }


    public float GetLHandMaxHealth()
    {
        return m_armL0.GetMaxHealth() + m_armL1.GetMaxHealth();
    }

    public float GetCurrLHandHealth()
    {
        float curHealth = m_armL0.GetCurrHealth() + m_armL1.GetCurrHealth();
        return curHealth;
    }

    public float GetLLeg0MaxHealth()
    {
        return m_legL0.GetMaxHealth();
    }

    public float GetLLeg1MaxHealth()
    {
        return m_legL1.GetMaxHealth();
    }

    public float GetCurrLLeg0Health()
    {
        float curHealth = m_legL0.GetCurrHealth();
        return curHealth;
    }

    public float GetCurrLLeg1Health()
    {
        float curHealth = m_legL1.GetCurrHealth();
        return curHealth;
    }

    public float GetRHand0MaxHealth()
    {
        return m_armR0.GetMaxHealth();
    }

    public float GetRHand1MaxHealth()
    {
        return m_armR1.GetMaxHealth();
    }

    public float GetCurrRHandHealth()
    {
        float curHealth = m_armR0.GetCurrHealth() + m_armR1.GetCurrHealth();
        return curHealth;
    }

    public float GetCurrRHand0Health()
    {
        float curHealth = m_armR0.GetCurrHealth();
        return curHealth;
    }

    public float GetCurrRHand1Health()
    {
        float curHealth = m_armR1.GetCurrHealth();
        return curHealth;
    }

    public float GetLHand0MaxHealth()
    {
        return m_armL0.GetMaxHealth();
    }

    public float GetLHand1MaxHealth()
    {
        return m_armL1.GetMaxHealth();
    }

    public float GetCurrLHand0Health()
    {
        float curHealth = m_armL0.GetCurrHealth();
        return curHealth;
    }

    public float GetCurrLHand1Health()
    {
        float curHealth = m_armL1.GetCurrHealth();
        return curHealth;
    }

    public float GetRLeg0MaxHealth()
    {
        return m_legR0.GetMaxHealth();
    }

    public float GetRLeg1MaxHealth()
    {
        return m_legR1.GetMaxHealth();
    }

    public float GetCurrRLeg0Health()
    {
        float curHealth = m_legR0.GetCurrHealth();
        return curHealth;
    }

    public float GetCurrRLeg1Health()
    {
        float curHealth = m_legR1.GetCurrHealth();
        return curHealth;
    }


    /// <summary>
    /// Sums damage taken by every non-box part, dead ones included, so the total never drops when a
    /// part dies.
    /// </summary>
    public float GetTotalDamage()
    {
        float sum = 0;

        for (int i = 0, len = m_arrPartOfRagdoll.Count; i < len; i++)
        {
            if (!m_arrPartOfRagdoll[i].IsBoxPartType())
            {
                sum += m_arrPartOfRagdoll[i].GetDamage();
            }
        }

        return sum;
    }

    /// <summary>
    /// Moves each live part so that its offset from body0 is kept; a part 1 unit left of body0 ends
    /// 1 unit left of _pos.
    /// </summary>
    public void SetPosition(Vector2 _pos)
    {
        Vector2 dif = new Vector2();
        for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
        {
            dif = m_body0.GetPosition() - m_arrNotDeadPartOfRagdoll[i].GetPosition();
            m_arrNotDeadPartOfRagdoll[i].rigidbody.MovePosition(_pos - dif);
        }
    }

    public bool isOnRocket
    {
        get
        {
            return m_isOnRocket;
        }
        set
        {
            m_isOnRocket = value;
        }
    }

    public bool isInDeathRay
    {
        get
        {
            return m_isInDethRay;
        }
        set
        {
            m_isInDethRay = value;
        }
    }

    public bool isOnStake
    {
        get
        {
            return m_isOnStake;
        }
        set
        {
            m_isOnStake = value;
        }
    }

    public bool isOnHook
    {
        get
        {
            return m_isOnHook;
        }
        // True raises the hook count and sets the flag; in hand mode a new hook during a hook
        // flight completes Achievement305.
        set
        {
            if (value)
            {
                m_isOnHook = value;
                m_countHook++;

                if (GameMode.IsHandMode() && m_inHookFlight)
                {
                    Achievement305.Complete();
                }

            }
            else
            {
                if (m_countHook > 0)
                {
                    m_countHook--;
                    if (m_countHook == 0)
                    {
                        m_isOnHook = value;

                        if (GameMode.IsHandMode() && !HaveCollisionWithWalls())
                        {
                            m_inHookFlight = true;
                            Achievement305.Reset();
                        }
                    }
                }
            }
        }
    }

    bool m_inHookFlight = false;
    public bool inHookFlight
    {
        get
        {
            return m_inHookFlight;
        }
        set
        {
            m_inHookFlight = value;
        }
    }

    public bool isOnSpear
    {
        get
        {
            return spear != null;
        }
    }

    public bool isOnMovingHook
    {
        get
        {
            return m_isOnMovingHook;
        }
        set
        {
            m_isOnMovingHook = value;
        }
    }

    public bool isOnFish
    {
        get
        {
            return fish != null;
        }
    }

    public GameObject spear
    {
        get
        {
            return m_spear;
        }
        set
        {
            m_spear = value;
        }
    }

    public GameObject fish
    {
        get
        {
            return m_fish;
        }
        set
        {
            m_fish = value;
        }
    }


    public GameObject rocket
    {
        get
        {
            return m_rocket;
        }
        set
        {
            m_rocket = value;
        }
    }

    public GameObject deathRay
    {
        get
        {
            return m_deathRay;
        }
        set
        {
            m_deathRay = value;
        }
    }

    /// <summary>
    /// Zeroes live parts' motion and sets drag to 20 to hold them; Unfreez or
    /// UnfreezForFireFatality sets drag back to 0.
    /// </summary>
    public void Stop()
    {
            for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
            {
                m_arrNotDeadPartOfRagdoll[i].rigidbody.velocity = new Vector2(0, 0);
                m_arrNotDeadPartOfRagdoll[i].rigidbody.angularVelocity = 0;
                m_arrNotDeadPartOfRagdoll[i].rigidbody.angularDrag = 0;
                m_arrNotDeadPartOfRagdoll[i].rigidbody.drag = 20;
            }
    }

    /// <summary>
    /// Damps only the fatality parts to 1% of their speed and removes their drag, so they keep
    /// drifting slowly.
    /// </summary>
    public void NewStop()
    {
            for (int i = 0; i < m_fireFatalityBurnList.Count; i++)
            {
                m_fireFatalityBurnList[i].rigidbody.velocity *= 0.01f;
                m_fireFatalityBurnList[i].rigidbody.angularVelocity *= 0.01f;
                m_fireFatalityBurnList[i].rigidbody.angularDrag = 0;
                m_fireFatalityBurnList[i].rigidbody.drag = 0;
            }
    }

    public void Unfreez()
    {
        for (int i = 0; i < m_arrPartOfRagdoll.Count; i++)
        {
            m_arrPartOfRagdoll[i].rigidbody.drag = 0;
        }
    }

    public void UnfreezForFireFatality()
    {
            for (int i = 0; i < m_arrPartOfRagdoll.Count; i++)
            {
                m_arrPartOfRagdoll[i].rigidbody.drag = 0;
                m_arrPartOfRagdoll[i].UnfreezPos();
            }
    }

    /// <summary>
    /// Spawns at most one full-body shock decal per 0.4 s, then starts the shock on every live part
    /// with the given time.
    /// </summary>
    public void StartShock(float initTime)
    {

        if(_lastTimeoutElectrickShock > TIMEOT_ELECTRICK_DECALE)
        {
            m_decalManager.SpawnRagdollShockDecal(m_head.cachedTransform.position,
            m_head.cachedTransform.rotation,
            m_head.isDead, m_head.transform.localScale.x,
            m_body0.cachedTransform.position,
            m_body0.cachedTransform.rotation,
            m_body0.isDead,
            m_body0.transform.localScale.x,
            m_armL0.cachedTransform.position,
            m_armL0.cachedTransform.rotation,
            m_armL0.isDead,
            m_armL0.transform.localScale.x,
            m_armL1.cachedTransform.position,
            m_armL1.cachedTransform.rotation,
            m_armL1.isDead,
            m_armL1.transform.localScale.x,
            m_armR0.cachedTransform.position,
            m_armR0.cachedTransform.rotation,
            m_armR0.isDead,
            m_armR0.transform.localScale.x,
            m_armR1.cachedTransform.position,
            m_armR1.cachedTransform.rotation,
            m_armR1.isDead,
            m_armR1.transform.localScale.x,
            m_legL0.cachedTransform.position,
            m_legL0.cachedTransform.rotation,
            m_legL0.isDead,
            m_legL0.transform.localScale.x,
            m_legL1.cachedTransform.position,
            m_legL1.cachedTransform.rotation,
            m_legL1.isDead,
            m_legL1.transform.localScale.x,
            m_legR0.cachedTransform.position,
            m_legR0.cachedTransform.rotation,
            m_legR0.isDead,
            m_legR0.transform.localScale.x,
            m_legR1.cachedTransform.position,
            m_legR1.cachedTransform.rotation,
            m_legR1.isDead,
            m_legR1.transform.localScale.x);

            _lastTimeoutElectrickShock = 0f;
        }

        m_inShock = true;
        for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
        {
            m_arrNotDeadPartOfRagdoll[i].StartShock(initTime);
        }
    }

    /// <summary>
    /// Like StartShock but without a decal and on every part, dead ones included.
    /// </summary>
    public void AllPartsStartShock(float time)
    {
        m_inShock = true;
        for (int i = 0; i < m_arrPartOfRagdoll.Count; i++)
        {
            m_arrPartOfRagdoll[i].StartShock(time);
        }
    }

    public void StopShock()
    {
        m_inShock = false;
    }

    public Vector3 GetPos()
    {
        return m_body0.transform.position;
    }

    /// <summary>
    /// Starts with body0 so it is returned when no living part is closer; on equal distance the
    /// earlier part in the list wins.
    /// </summary>
    public RagdollPart GetClosestPart(Vector3 pos)
    {
        RagdollPart part = m_body0;
        float dist = Vector3.Distance(m_body0.GetPosition(), pos);
        foreach (RagdollPart p in m_arrPartOfRagdoll)
        {
            if (!p.isDead)
            {
                float curr = Vector3.Distance(p.GetPosition(), pos);
                if (curr < dist)
                {
                    dist = curr;
                    part = p;
                }
            }
        }
        return part;
    }

    public void StartBurn()
    {
        for (int i = 0; i < m_fireFatalityBurnList.Count; i++)
        {
            m_fireFatalityBurnList[i].StartBurn(0);
        }
    }

    /// <summary>
    /// Starts burn, shock and freeze effects on the three body segments only.
    /// </summary>
    public void ElementalityAllFX()
    {
        List<RagdollPart> bodyParts = new List<RagdollPart>();
        bodyParts.Add(m_body0);
        bodyParts.Add(m_body1);
        bodyParts.Add(m_body2);

        foreach (RagdollPart bodyPart in bodyParts)
        {
            bodyPart.StartBurn(0);
            bodyPart.StartShock(0);
            bodyPart.StartFreez(0);
        }
    }

    public void AllAlivePartsStartBurn()
    {
        for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
        {
            if (!m_arrNotDeadPartOfRagdoll[i].IsBoxPartType())
            {
                m_arrNotDeadPartOfRagdoll[i].StartBurn(0);
            }
        }
    }

    public void HideBody()
    {
        SetActiveRecursively(m_body0.gameObject, false);
        SetActiveRecursively(m_body1.gameObject, false);
        SetActiveRecursively(m_body2.gameObject, false);
    }

    /// <summary>
    /// Walks the whole child hierarchy and sets each object active or inactive.
    /// </summary>
    public static void SetActiveRecursively(GameObject obj, bool active)
    {
        obj.gameObject.SetActive(active);
        foreach (Transform child in obj.transform)
        {
            SetActiveRecursively(child.gameObject, active);
        }
    }

    /// <summary>
    /// Releases the four parts pinned in Init, moves the whole hierarchy to the "ragdoll" layer,
    /// and starts the round-end timers; until this runs, Update never ends a round.
    /// </summary>
    public void Drop()
    {
        m_body0.UnfreezPos();
        m_head.UnfreezPos();
        m_armL0.UnfreezPos();
        m_armR0.UnfreezPos();
        BaseWeapon.SetLayerRecursively(gameObject, "ragdoll");
        m_timeSinceLastDamage = 0.0f;
        m_timeSincePosChanged = 0.0f;
        m_roundEnded = false;
    }

    /// <summary>
    /// Unparents any "mine(Clone)" child of a part, so a mine stuck to the ragdoll is not destroyed
    /// with it.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < m_arrPartOfRagdoll.Count; i++)
        {
            if (m_arrPartOfRagdoll[i] != null)
            {
                Transform t = m_arrPartOfRagdoll[i].cachedTransform.Find("mine(Clone)");
                if (t != null)
                {
                    t.parent = null;
                }
            }
        }
    }

    /// <summary>
    /// The number display lives at body/body0/number; SetId, SetNumberColor and HideNumber all
    /// expect that child.
    /// </summary>
    public void SetId(int i)
    {
        RagdollNumber number = transform.Find("body").Find("body0").Find("number").GetComponent<RagdollNumber>();
        number.UpdateNumber(i);
    }

    public void SetNumberColor(Color _color)
    {
        transform.Find("body").Find("body0").Find("number").GetComponent<TextMesh>().color = _color;
    }

    public void HideNumber()
    {
        transform.Find("body").Find("body0").Find("number").gameObject.SetActive(false);
    }
    bool m_inScale = false;

    /// <summary>
    /// Capped at one less than the part count, e.g. 11 for the base 12 parts.
    /// </summary>
    public void PartEnterWater()
    {
        m_partsInWater++;

        if (m_partsInWater > m_arrPartOfRagdoll.Count - 1)
        {
            m_partsInWater = m_arrPartOfRagdoll.Count - 1;
        }
    }

    public void PartExitWater()
    {
        m_partsInWater--;
        if (m_partsInWater < 0)
        {
            m_partsInWater = 0;
        }
    }

    public void ResetPartsInWater()
    {
        m_partsInWater = 0;
    }


    public int GetInWaterParts()
    {
        return m_partsInWater;
    }


    /// <summary>
    /// Each call counts one more zero-gravity source and plays the effect again; the ragdoll leaves
    /// zero gravity only when ReduceZeroG brings the count back to 0.
    /// </summary>
    public void ZeroG()
    {
        m_zeroGEffect.Play();

        if (m_zeroG == 0)
        {
        }

        m_inZeroG = true;
        Achievement112.Start();
        Achievement306.SetZeroG(true);

        m_zeroG++;
    }

    public void SetInGravityGun()
    {
        m_inGravityGun = true;
        m_inGravityGuns++;
        Achievement57.Start();
    }

    /// <summary>
    /// The last release clears the gravity-gun flag and stops both gravity-gun achievements.
    /// </summary>
    public void OutGravityGun()
    {
        m_inGravityGuns--;
        if (m_inGravityGuns == 0)
        {
            m_inGravityGuns = 0;
            m_inGravityGun = false;
            Achievement58.Stop();
            Achievement57.Stop();
        }
    }

    /// <summary>
    /// At zero sources this restores gravity scale 1 on all parts unless a gravity gun still holds
    /// the ragdoll, and always resets gravity and drag on dead parts, then stops the effect.
    /// </summary>
    public void ReduceZeroG()
    {
        m_zeroG--;
        if (m_zeroG <= 0)
        {
            m_zeroG = 0;
            m_inZeroG = false;
            Achievement112.Stop();
            Achievement306.SetZeroG(false);
        }

        if (m_zeroG == 0)
        {
            if (!GetInGravityGun() && !GetInZeroG())
            {
                for (int i = 0; i < m_arrPartOfRagdoll.Count; i++)
                {
                    m_arrPartOfRagdoll[i].rigidbody.gravityScale = 1;
                }
            }

            for (int i = 0; i < m_arrPartOfRagdoll.Count; i++)
            {
                if (m_arrPartOfRagdoll[i].isDead)
                {
                    m_arrPartOfRagdoll[i].rigidbody.gravityScale = 1;
                    m_arrPartOfRagdoll[i].rigidbody.drag = 0;
                }
            }

            m_zeroGEffect.Stop(false);
            Achievement111.Stop();
        }
    }

    /// <summary>
    /// Only adds to the batch; Update decides when it is shown.
    /// </summary>
    public void IncDamageOnThisUpdate(float val)
    {
        m_damageOnThisUpdate += val;
    }

    /// <summary>
    /// Blocks further damage; with exactly three non-box parts alive they become the fatality parts
    /// and the fatality is created at body1. The live list is emptied in every case.
    /// </summary>
    public void TurnOnFatality(int weaponType, GameObject weap)
    {
        m_inFatality = true;
        if (Only3PartsLeft())
        {
            foreach (RagdollPart part in m_arrNotDeadPartOfRagdoll)
            {
                if (!part.IsBoxPartType())
                {
                    m_fireFatalityBurnList.Add(part);
                }
            }
            m_fatalityManager.Create(weaponType, GetPartByType(RagdollPart.T_BODY_1), weap);
        }
        m_arrNotDeadPartOfRagdoll.Clear();
    }

    /// <summary>
    /// Counts live non-box parts; true only for exactly three.
    /// </summary>
    public bool Only3PartsLeft()
    {
        int partsCoun = 0;
        foreach (RagdollPart part in m_arrNotDeadPartOfRagdoll)
        {
            if (!part.IsBoxPartType())
            {
                partsCoun++;
            }
        }
        if (partsCoun == 3)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Pushes each body segment with its own random horizontal impulse between −1 and 1.
    /// </summary>
    public void ShadeForBuletality()
    {
        float bitletalityImpulse = 0.5f;
        Vector2 impulse1 = new Vector2(UnityEngine.Random.Range(-1f, 1), 0);
        Vector2 impulse2 = new Vector2(UnityEngine.Random.Range(-1f, 1), 0);
        Vector2 impulse3 = new Vector2(UnityEngine.Random.Range(-1f, 1), 0);

        m_body0.SetImpuls(impulse1);
        m_body1.SetImpuls(impulse2);
        m_body2.SetImpuls(impulse3);

    }

    public void UnfreezAllPartsPos()
    {
        for (int i = 0; i < m_arrPartOfRagdoll.Count; i++)
        {
            m_arrPartOfRagdoll[i].UnfreezPos();
        }
    }

    bool m_breaked = false;

    /// <summary>
    /// Runs once; marks every non-box part dead and removes its joint, so the ragdoll falls apart.
    /// </summary>
    public void BreakApart()
    {
        if (!m_breaked)
        {
            m_breaked = true;
            for (int i = 0; i < m_arrPartOfRagdoll.Count; i++)
            {
                if (!m_arrPartOfRagdoll[i].IsBoxPartType())
                {
                    m_arrPartOfRagdoll[i].SetDead(0, true);
                    m_arrPartOfRagdoll[i].DestroyJoint();
                }
            }
        }
    }

    /// <summary>
    /// Same as BreakApart, plus parts within radius are pushed away from center with force impulse
    /// / distance; impulse 10 at distance 0.5 gives 20. A zero distance is raised to 0.001.
    /// </summary>
    public void BreakApartWithImpulse(Vector3 center, float radius, float impulse)
    {
        if (!m_breaked)
        {
            m_breaked = true;
            for (int i = 0; i < m_arrPartOfRagdoll.Count; i++)
            {
                RagdollPart part = m_arrPartOfRagdoll[i];
                if (!part.IsBoxPartType())
                {
                    part.SetDead(0, true);
                    part.DestroyJoint();

                    float dist = Vector3.Distance(center, part.GetPosition());
                    if (dist <= 0)
                    {
                        dist = 0.001f;
                    }

                    if (dist < radius)
                    {
                        Vector3 aim = new Vector2(part.GetPosition().x - center.x, part.GetPosition().y - center.y);
                        aim.Normalize();

                        part.SetImpuls(aim * impulse / dist);
                        part.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-10f, 10f));
                    }
                }
            }
        }
    }


    public void SetOnSpikes(bool flag)
    {
        m_isOnSpikes = flag;
    }

    public bool IsOnSpikes()
    {
        return m_isOnSpikes;
    }

    public bool inFatality
    {
        get
        {
            return m_inFatality;
        }
    }

    public void SetInBlackhole(bool flag)
    {
        m_inBlackhole = flag;
    }

    public bool IsInBlackhole()
    {
        return m_inBlackhole;
    }

    public bool IsBurning()
    {
        return m_body0.IsInBurn();
    }

    /// <summary>
    /// Each live part gets the full amount through DealDamage, so the spreading there adds more on
    /// top, mostly to the body.
    /// </summary>
    public void AllAlivePartsTakeDamage(float dmg, int weaponType, Vector2 impulse, GameObject weap)
    {
        for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
        {
            DealDamage(m_arrNotDeadPartOfRagdoll[i].GetPartType(), dmg, weaponType, impulse, false, weap);
        }
    }

    /// <summary>
    /// Non-box parts are always frozen; box parts are frozen too only when onlyBox is true.
    /// </summary>
    public void FreezAllParts(float time, bool onlyBox = false)
    {
        for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
        {
            if (!m_arrNotDeadPartOfRagdoll[i].IsBoxPartType())
            {
                m_arrNotDeadPartOfRagdoll[i].StartFreez(time);
            }

            if (onlyBox && m_arrNotDeadPartOfRagdoll[i].IsBoxPartType())
            {
                m_arrNotDeadPartOfRagdoll[i].StartFreez(time);
            }
        }

        Achievement113.Start();
    }

    public bool GetInZeroG()
    {
        return m_inZeroG;
    }

    public bool GetInGravityGun()
    {
        return m_inGravityGun;
    }

    public bool IsInWater()
    {
        if (m_partsInWater > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsOnFire()
    {
        for (int i = 0, len = m_arrNotDeadPartOfRagdoll.Count; i < len; i++)
        {
            if (m_arrNotDeadPartOfRagdoll[i].IsInBurn())
            {
                return true;
            }
        }

        return false;
    }

    public bool IsFrozen()
    {
        for (int i = 0, len = m_arrNotDeadPartOfRagdoll.Count; i < len; i++)
        {
            if (m_arrNotDeadPartOfRagdoll[i].IsFrozen())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Share of all parts, dead and box parts included, that are poisoned; 3 of 12 gives 0.25.
    /// </summary>
    public float GetPoisonPrc()
    {
        int poisonedParts = 0;
        int len = m_arrPartOfRagdoll.Count;

        for (int i = 0; i < len; i++)
        {
            if (m_arrPartOfRagdoll[i].IsInPoison())
            {
                poisonedParts++;
            }
        }

        float prc = poisonedParts / (float)len;

        return prc;
    }

    /// <summary>
    /// Starts acid on each live part closer than radius to pos.
    /// </summary>
    public void PutOnPoison(Vector3 pos, float radius)
    {

        int count = m_arrNotDeadPartOfRagdoll.Count;

        float d = 0;
        for (int i = 0; i < count; i++)
        {
            d = Vector3.Distance(pos, m_arrNotDeadPartOfRagdoll[i].GetPosition());
            if (d < radius)
            {
                m_arrNotDeadPartOfRagdoll[i].StartAcid(0);
            }
        }
    }

    /// <summary>
    /// Plays on forceSource when one is given, otherwise on the main ragdoll source.
    /// </summary>
    public void PlaySoundHitOfWall(bool isFrozen, float volumeJump, AudioSource forceSource = null)
    {
        if (forceSource != null)
        {
            WeaponSound.PlayRagdollHit(forceSource, isFrozen, volumeJump);
        }
        else
        {
            WeaponSound.PlayRagdollHit(_audioSource, isFrozen, volumeJump);
        }
    }

    public void CreateIceSpark(Vector3 pos)
    {
        Instantiate(m_iceSparksPrefab, pos, new Quaternion());
    }

    public GameObject CreateWebOnWall(Vector3 pos, float angle)
    {
        GameObject web = Instantiate(m_webOnWallPrefab, pos, new Quaternion());
        web.transform.eulerAngles = new Vector3(0, 0, angle);
        return web;
    }

    public void PlayAcidSound()
    {
        WeaponSound.PlayAcidHit(_audioSource, 1);
    }

    int _countFireingParts = 0;
    bool _playFireIdleNow = false;

    /// <summary>
    /// Counts burning parts; the idle fire sound starts on the first one only.
    /// </summary>
    public void PlayFireIdle()
    {
        _countFireingParts++;

        if (!_playFireIdleNow)
        {
            _playFireIdleNow = true;
            SoundManager.PlayRagdollIdleFire(true, _countFireingParts);
        }
    }

    /// <summary>
    /// The count is kept at 0 or above, and the sound stops when it returns to 0.
    /// </summary>
    public void StopFireIdle()
    {
        _countFireingParts--;

        if (_countFireingParts < 0)
        {
            _countFireingParts = 0;
        }

        if (_countFireingParts == 0 && _playFireIdleNow)
        {
            _playFireIdleNow = false;
            SoundManager.PlayRagdollIdleFire(false, _countFireingParts);
        }
    }

    /// <summary>
    /// Puts every live part at the world origin with no velocity, so parts overlap at one point.
    /// </summary>
    public void TeleportToCenter()
    {
        for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
        {
            m_arrNotDeadPartOfRagdoll[i].rigidbody.position = Vector2.zero;
            m_arrNotDeadPartOfRagdoll[i].rigidbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// True when every non-box part is dead; a ragdoll with only box parts also counts as dead.
    /// </summary>
    public bool isDead()
    {
        bool flag = true;

        for (int i = 0; i < m_arrPartOfRagdoll.Count; i++)
        {
            if (!m_arrPartOfRagdoll[i].isDead && !m_arrPartOfRagdoll[i].IsBoxPartType())
            {
                flag = false;
                break;
            }
        }
        return flag;
    }

    WaterPool m_waterPool = null;

    /// <summary>
    /// A null pool is dropped only when no parts remain in water, so leaving one pool while partly
    /// submerged keeps the reference.
    /// </summary>
    public void SetWater(WaterPool water)
    {
        if (water != null)
        {
            m_waterPool = water;
        }
        else
        {
            if (m_partsInWater == 0)
            {
                m_waterPool = null;
            }
        }
    }

    /// <summary>
    /// Passes damage to the current pool, if any, for its blood amount.
    /// </summary>
    public void WaterPoolIncDamage(float dmg)
    {
        if (m_waterPool != null)
        {
            m_waterPool.IncBloodDamage(dmg);
        }
    }

    public List<RagdollPart> allPart
    {
        get
        {
            return m_arrPartOfRagdoll;
        }
    }

    /// <summary>
    /// Extra parts join both lists, so they take part in loops, damage lookups and health totals.
    /// </summary>
    public void AddExternalPart(RagdollPart part)
    {
        m_arrPartOfRagdoll.Add(part);
        m_arrNotDeadPartOfRagdoll.Add(part);
    }

    public void RemoveExternalPart(RagdollPart part)
    {
        m_arrPartOfRagdoll.Remove(part);
        m_arrNotDeadPartOfRagdoll.Remove(part);
    }


    public List<RagdollPart> fatalityParts
    {
        get
        {
            return m_fireFatalityBurnList;
        }
    }

    public bool HaveCollisionWithWalls()
    {
        foreach (RagdollPart part in m_arrNotDeadPartOfRagdoll)
        {
            if (part.collisionWithWalls && !part.IsBoxPartType())
            {
                return true;
            }
        }

        return false;
    }

    public Wheel onWheel
    {
        get
        {
            return m_onWheel;
        }
        set
        {
            m_onWheel = value;
        }
    }

    /// <summary>
    /// Only living non-box parts count.
    /// </summary>
    public bool IsOnBaloon()
    {
        foreach (RagdollPart part in m_arrPartOfRagdoll)
        {
            if (!part.isDead && !part.IsBoxPartType())
            {
                if (part.baloonsCount > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public int GetBaloonsCount()
    {
        int count = 0;

        foreach (RagdollPart part in m_arrPartOfRagdoll)
        {
            if (!part.isDead && !part.IsBoxPartType())
            {
                if (part.baloonsCount > 0)
                {
                    count += part.baloonsCount;
                }
            }
        }

        return count;
    }

    VodooEffect m_vodooEffect;
    ScaleVoodo m_voodoo;
    float m_targetScale = 1;
    float m_currentScale = 1;


    /// <summary>
    /// Starts easing toward newScale: turns on position helpers, shows or hides the voodoo effect,
    /// blinks wheel joints when growing on a wheel, and sets per-part FX; Update does the actual
    /// resizing.
    /// </summary>
    public void ScaleTo(ScaleVoodo voodoo, float newScale)
    {
        m_voodoo = voodoo;

        PositionHelperOn(true);

        if (newScale != 1)
        {
            m_vodooEffect.On();
        }
        else
        {
            m_vodooEffect.Off();
        }

        m_inScale = true;
        m_targetScale = newScale;
        if (m_onWheel != null && newScale > m_currentScale)
        {
            m_onWheel.BlinkJoints(true);
        }

        List<RagdollPart> arr = m_arrNotDeadPartOfRagdoll;
        // Returning to size 1 resets FX on dead parts as well, matching ScaleAllParts.
        if (newScale == 1)
        {
            arr = m_arrPartOfRagdoll;
        }

        foreach (RagdollPart part in arr)
        {
            if (newScale > 1)
            {
                part.StartVoodooBigFX();
            }
            else if (newScale < 1)
            {
                part.StartVoodooSmallFX();
            }
            else
            {
                part.StopVoodooFX();
            }
        }
    }

    public bool GetOnSpear()
    {
        foreach (RagdollPart part in m_arrNotDeadPartOfRagdoll)
        {
            if (part.onSpear)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the voodoo that started the current scale can undo it.
    /// </summary>
    public void ScaleToOriginal(ScaleVoodo voodoo)
    {
        if (m_voodoo == voodoo)
        {
            ScaleTo(m_voodoo, 1);
        }
    }

    public bool inScale
    {
        get
        {
            return m_inScale;
        }
    }

    public float currentScale
    {
        get
        {
            return m_currentScale;
        }
    }

    public float targetScale
    {
        get
        {
            return m_targetScale;
        }
    }

    int m_teleportDelayForScale = -1;

    /// <summary>
    /// Two frames, counted down in Update before position helpers come back on.
    /// </summary>
    public void ResetTeleportDelayForScale()
    {
        m_teleportDelayForScale = 2;
    }

    /// <summary>
    /// Moves the saved position to the body so a jump, such as a teleport, is not counted as
    /// travelled distance.
    /// </summary>
    public void SilentUpdateDeltaPos()
    {
        m_prevPos = m_body0.rigidbody.position;
    }

    public int inWebOnWall
    {
        get
        {
            return m_inWebOnWall;
        }
        set
        {
            m_inWebOnWall = value;
        }
    }

    public int inWebOnRoof
    {
        get
        {
            return m_inWebOnRoof;
        }
        set
        {
            m_inWebOnRoof = value;
        }
    }

    /// <summary>
    /// Averages hayLvl over live parts and divides by 3; 12 parts at hayLvl 3 give 36 / 3 / 12 = 1.
    /// </summary>
    public float GetMaxHayPrcOnParts()
    {
        float maxPerc = 0;
        foreach (RagdollPart part in m_arrNotDeadPartOfRagdoll)
        {
            maxPerc += part.hayLvl;
        }
        maxPerc /= 3;
        maxPerc /= m_arrNotDeadPartOfRagdoll.Count;
        return maxPerc;
    }

    /// <summary>
    /// Uses GetPartByType, which returns null for a dead or unknown extra part type.
    /// </summary>
    public GameObject GetOulineObject(int type)
    {
        return GetPartByType(type).outlineObj;
    }

    public List<GameObject> GetOulineObjects()
    {
        List<GameObject> res = new List<GameObject>();
        for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
        {
            res.Add(m_arrNotDeadPartOfRagdoll[i].outlineObj);
        }
        return res;
    }

    public void RemoveNotBaseJoints()
    {
        m_arrPartOfRagdoll.ForEach((RagdollPart x) =>
        {
            x.RemoveNotBaseJoint();
        });
    }

    public void PlayHeadEmotion(int val)
    {
        m_head.GetComponent<SkinSwitcher>().NeedSwitchEmotion(val);
    }

    /// <summary>
    /// Adds the weapon only once, so isHanging stays true until RemoveHoldingWeapon takes it out.
    /// </summary>
    public void AddHoldingWeapon(BaseWeapon weap)
    {
        if (!m_holdingWeapons.Contains(weap))
        {
            Debug.Log(("AddHoldingWeapon"));
            m_holdingWeapons.Add(weap);
        }
    }

    public void RemoveHoldingWeapon(BaseWeapon weap)
    {
        if (m_holdingWeapons.Remove(weap))
        {
            Debug.Log(("-"));
        }
    }

    public bool IsHangInWeapoin(BaseWeapon weap)
    {
        return m_holdingWeapons.Contains(weap);
    }

    /// <summary>
    /// True if any holding weapon reports the given weapon type.
    /// </summary>
    public bool IsHangInWeapoinByType(int type)
    {
        for (int i = 0; i < m_holdingWeapons.Count; i++)
        {
            if (m_holdingWeapons[i].GetWeaponType() == type)
            {
                return true;
            }
        }

        return false;
    }

    public bool isHanging
    {
        get
        {
            return m_holdingWeapons.Count > 0;
        }
    }

    public bool isBreaked
    {
        get
        {
            return m_breaked;
        }
    }

    /// <summary>
    /// True if any live part is touching a block.
    /// </summary>
    public bool CollisionWithBlock()
    {
        for (int i = 0; i < m_arrNotDeadPartOfRagdoll.Count; i++)
        {
            if (m_arrNotDeadPartOfRagdoll[i].collisionWithBlock)
            {
                return true;
            }
        }

        return false;
    }

}
