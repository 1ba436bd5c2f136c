/*
 * Drives a breath-weapon dragon that swings its head toward a ragdoll, breathes fire or frost
 * while it has ammo, and leaves fire or frost patches where the breath reaches a wall. PlayMode
 * spawns the wall particle and plays the show clip. DragonHideAnim.ReadyToAttack then calls Ready,
 * and only after that do Update and FixedUpdate run. Update aims the head through UpdateAngle and
 * casts the breath ray in UpdateRay; FixedUpdate turns the head back and plays the hide clip once
 * ammo is spent. Static lists shared by every Dragon let CreateParticlesOnWall keep patches off
 * wall-mounted weapons and let fire and frost cancel each other. BuildingMode tears all of this
 * down.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dragon : BaseWeapon 
{
    [Space(20)]
    [SerializeField]
    private GameObject              m_raycastPoint;
    [SerializeField]
    private Animator                m_mainAnim;
    [SerializeField]
    private Animator                m_headAnim;
    [SerializeField]
    private GameObject              m_distortion;
    [SerializeField]
    private List<ParticleSystem>    m_breath;
    [SerializeField]
    private GameObject              m_wallParticlePref;
    [SerializeField]
    private GameObject              m_particleOnWall;
    [SerializeField]
    private GameObject              m_wallsPref;

    [Header("параметры частиц на стенах")]
    [SerializeField]
    private float                   m_timeToOff = 1f;

    [SerializeField]
    private int                     m_ammoCount = 2;

    [SerializeField]
    private float                   m_particleDamage = 10f;
    [SerializeField]
    private DragonType              m_type;
    [SerializeField]
    private GameObject              m_intersectionObjectPref;
    [SerializeField]
    private AudioClip               m_breathEndAudio;
    [SerializeField]
    private AudioClip               m_snorting;

    /// <summary>
    /// Child "aim_pos"; the aim vector runs from here to the ragdoll.
    /// </summary>
    private Transform               m_aimPos;
    
    private GameObject              m_wallParticle;
    private ParticleSystem          m_wallParticlePS;

    /// <summary>
    /// Child particle systems of m_wallParticle, shown and hidden together; empty until PlayMode
    /// fills it.
    /// </summary>
    private List<ParticleSystem>    m_particlesSystemOnWall = new List<ParticleSystem>();

    /// <summary>
    /// Seconds of breath on a wall before wall effects begin: 1.4 for fire, 0.1 for frost (set in
    /// Start).
    /// </summary>
    private float                   m_particleDelay = 1.4f;
    private float                   m_headRotationSpeed = 50f;
    /// <summary>
    /// Accumulates breath time on a wall; ParticlesOn(false) resets it to 0.
    /// </summary>
    private float                   m_currentParticleDelay;
    private bool                    m_isAttackStarting = false;
    /// <summary>
    /// Set on the first shot of an attack; while set, each wall hit adds a distance-based head
    /// start to m_currentParticleDelay.
    /// </summary>
    private bool                    m_needFindDelayTime = false;
    private CircleProgressor        m_progressor;

    private Animator                m_hideAnim;
    private bool                    m_hiden = false;
    /// <summary>
    /// Latches once the hide sequence starts so FixedUpdate triggers it only once; BuildingMode
    /// clears it.
    /// </summary>
    private bool                    m_headInHideRotation;
    private Vector3                 m_dragonHeadLocalPos;
    private Transform               m_dragonHead;

    /// <summary>
    /// Gates Update and FixedUpdate; PlayMode clears it and Ready sets it.
    /// </summary>
    private bool                    m_ready;

    private MaskManager             m_maskmanager;

    /// <summary>
    /// Tracks whether the breath is showing, so UpdateAngle switches it on only once per attack.
    /// </summary>
    private bool m_particlesOn;

    protected override void Start() 
    {
        base.Start();

        // Must run before ParticlesOn below, which calls HideNow on the same material changers.
        InitBreathAnim();

        ParticlesOn(false, true);
        HideBreathParticles();

        m_aimPos = transform.Find("aim_pos");
        m_hideAnim = transform.Find("art").GetComponent<Animator>();
        m_hideAnim.enabled = true;

        m_progressor = transform.Find("art/circle_progressor").GetComponent<CircleProgressor>();

        // A dragon being dragged keeps its current progressor layer; otherwise sorting order 21 is
        // restored.
        if (m_isInMouse == false)
        ReturnProgressor();

        m_progressorLayer = "WeaponsDungeonBack";

        if (m_type == DragonType.FROST)
            m_particleDelay = 0.1f;

        // The intersection object is static, so the first dragon creates it and all dragons feed
        // their rays into that one DragonBreathIntersection.
        if (m_intersectionObject == null)
            m_intersectionObject = Instantiate(m_intersectionObjectPref);

        // Registers this dragon's own collider so wall patches will not spawn over it; OnDestroy
        // removes it.
        m_weaponsOnWalls.Add(transform.Find("particleCollider").gameObject);

        if (m_type == DragonType.FIRE)
        {
            m_dragonHead = transform.Find("art/m_dinofire_body");
        }
        else
        {
            m_dragonHead = transform.Find("art/m_dinofrost_body");
        }
        
        // Saved so BuildingMode can put the head back after the hide animation has moved it.
        m_dragonHeadLocalPos = m_dragonHead.localPosition;

        // Shared counter, paired with the decrement in OnDestroy.
        MaskManager.needMask++;
        m_maskmanager = GameObject.Find("MaskManager").GetComponent<MaskManager>();

    }
    
    protected override void FixedUpdate()
    {
        // A PlayMode request is deferred to the next physics step.
        if (m_needPlayModeOnNextFrame) 
        {
            m_needPlayModeOnNextFrame = false;
            PlayMode();
        }

        if (m_ready == false)
            return;

        base.FixedUpdate();

        // With no ammo left, the head is stepped toward the dragon's own x axis. When less than 1
        // degree remains, the hide clip takes over. Outside the follow radius UpdateAngle returns
        // 10000000, so the hide never starts there.
        if (m_ammo <= 0 && m_headInHideRotation == false)
        {
            float angle = UpdateAngle(transform.TransformVector(new Vector3(1, 0)), true);

            if (Mathf.Abs(angle) < 1f)
            {

                m_headRotationSpeed = 1f;
                m_headInHideRotation = true;
                m_hideAnim.enabled= true;
                m_hideAnim.Play("m_dino_hide", 0, 0);
                // The main animator is disabled so it stops overriding the pose set by the hide
                // clip.
                m_mainAnim.enabled = false;
            }
        }
    }

    protected override void Update()
    {
        if (m_ready == false)
            return;

        base.Update();

        // Aiming and ray checks happen only while Game.state is "play".
        if (Game.state != "play")
            return;

        if (m_ammo > 0)
        {
            // Aim is only refreshed while ammo remains; once it runs out, FixedUpdate steers the
            // head instead.
            Vector3 aim = m_ragdoll.GetPos() - m_aimPos.position;
            UpdateAngle(aim);
        }

        
        UpdateRay();
    }

    private void InitBreathAnim()
    {
        foreach (ParticleSystem breath in m_breath)
        {
            breath.GetComponent<DragonMaterialChanger>().Init();
        }
    }
    
    private void FindParticlesOnWalls()
    {

        m_particlesSystemOnWall = new List<ParticleSystem>(m_wallParticle.transform.GetComponentsInChildren<ParticleSystem>());
        m_particlesSystemOnWall.ForEach(x =>
        {
            x.GetComponent<DragonMaterialChanger>().Init();
        });
    }

    /// <summary>
    /// Casts a 30-unit ray and applies burn or freeze to each goblin, fish or bug hit before the
    /// first wall in the hit array. A wall hit returns early until the breath has lasted
    /// m_particleDelay, so hits past the wall are never processed. Once the delay is reached, the
    /// ray is sent to the intersection object and a wall patch may be spawned.
    /// </summary>
    private void UpdateRay()
    {
        if(IsAttacking() == false)
        {
            return;
        }
        
        var raycasts = Physics2D.RaycastAll(m_raycastPoint.transform.position, m_raycastPoint.transform.right * transform.localScale.x, 30);
        Debug.DrawLine(m_raycastPoint.transform.position, m_raycastPoint.transform.position + (m_raycastPoint.transform.right * transform.localScale.x * 30));


        // Only a breathCollider that comes before the wall in the hit array suppresses the wall
        // effects below.
        bool isParticlesOnWall = false;
        for (int i = 0; i < raycasts.Length; i++)
        {
            if (raycasts[i].collider.name == "breathCollider")
            {
                isParticlesOnWall = true;
            }
            
            if (raycasts[i].collider.name == "goblin")
            {
                Goblin gb = raycasts[i].collider.GetComponent<Goblin>();

                if (m_type == DragonType.FIRE)
                {
                    gb.Burn();
                }
                else
                {
                    gb.Freez();
                }
            }

            if (raycasts[i].collider.gameObject.tag == "water_fish")
            {
                Fish fish = raycasts[i].collider.GetComponent<Fish>();
                if (m_type == DragonType.FIRE)
                {
                    fish.Burn();
                }
                else
                {
                    fish.Freez();
                }
            }

            if (raycasts[i].collider.name == "Bugs")
            {
                // The Monstro sits on the collider's parent, and Freez is called for both dragon
                // types.
                Monstro monstro = raycasts[i].collider.transform.parent.GetComponent<Monstro>();
                monstro.Freez();

            }
            

            // находим ближайшую стену, по которой бьет дракон
            if (raycasts[i].collider.tag == "walls")// попали в стену
            {
                if (m_needFindDelayTime)
                {

                    // Nearer walls get a bigger head start. For fire at distance 8.5: 1.4 -
                    // 1.4*8.5/17 = 0.7. At distance 17 or more the result is clamped to 0.
                    float d = m_particleDelay - (m_particleDelay * raycasts[i].distance) / 17;
                    if (d < 0)
                        d = 0;
                    m_currentParticleDelay += d;
                }


                m_currentParticleDelay += Time.deltaTime;

                // Returning here, rather than breaking, also skips every hit after this wall.
                if (m_currentParticleDelay < m_particleDelay)
                    return;
                
                    
                //частицы огня на стене
                m_intersectionObject.GetComponent<DragonBreathIntersection>().SetRay(new DragonBreathRay(m_raycastPoint.transform.position, raycasts[i].point));

                // A breathCollider in front of the wall stops the wall particle and creates no
                // patch.
                if(isParticlesOnWall)
                {
                    if (m_wallParticlePS.isPlaying)
                        m_wallParticlePS.Stop();
                    
                    break; 
                }

                PlayParticlesOnWall();
                if ((m_wallParticlePS.isStopped))
                {
                    m_wallParticlePS.Play();
                }
                            
                m_wallParticle.transform.position = raycasts[i].point;
                Vector3 objectSizes = raycasts[i].collider.bounds.center;
                
                Vector3 rotation = new Vector3(0,-90,90);
                Vector3 normalVal = raycasts[i].normal;
                // A patch is created only when the angle between Vector3.left and the hit normal
                // is exactly 0, 180, 90 or -90. Any other normal only orients the wall particle.
                rotation.x = HandyFunctions.AngleBetweenVector(Vector3.left,normalVal);

                if (rotation.x == 0)
                {
                    // Angle 0 is passed as Vector2.right, which CreateParticlesOnWall snaps to x =
                    // 9.15.
                    CreateParticlesOnWall(m_lvl, raycasts[i].point, Vector2.right, m_type, m_particleOnWall, m_particleDamage, m_gridElement.GetWeaponType());
                }
                else if (rotation.x == 180)
                {
                    CreateParticlesOnWall(m_lvl, raycasts[i].point, Vector2.left, m_type, m_particleOnWall, m_particleDamage, m_gridElement.GetWeaponType());
                }
                else if (rotation.x == 90)
                {
                    CreateParticlesOnWall(m_lvl, raycasts[i].point, Vector2.up, m_type, m_particleOnWall, m_particleDamage, m_gridElement.GetWeaponType());
                }
                else if (rotation.x == -90)
                {
                    CreateParticlesOnWall(m_lvl, raycasts[i].point, Vector2.down, m_type, m_particleOnWall, m_particleDamage, m_gridElement.GetWeaponType());
                }
                m_wallParticle.transform.eulerAngles = rotation;

                break;
            }        
        }
    }

    /// <summary>
    /// Maps the aim to a head angle and returns how far the current pose is from it. The reference
    /// axis depends on the grid placement; placement 3 uses the unsigned Vector3.Angle. The pose is
    /// then fixed by playing the rotation clip at needAngle/180.
    /// </summary>
    private float UpdateAngle(Vector3 aim, bool bySpeed = false)
    {
        // Sentinel returned when the dragon is outside the follow radius; FixedUpdate's 1-degree
        // test can never pass on it.
        float targetAngle = 10000000f;
        if (m_isInFollowRadius)
        {
            if (m_mainAnim.speed == 0)
            {
                m_mainAnim.speed = 1f;
            }

            float angle = 0f;
            int myPlacement = m_gridElement.GetMyPlacement();
            if (myPlacement == 2)
            {
                angle = HandyFunctions.AngleBetweenVector(aim, Vector3.up);
            }
            else if (myPlacement == 3)
            {
                angle = Vector3.Angle(aim, Vector3.up);
            }
            else if (myPlacement == 4)
            {
                angle = HandyFunctions.AngleBetweenVector(aim, Vector3.right);
            }
            else
            {
                angle = HandyFunctions.AngleBetweenVector(aim, Vector3.left);
            }

            AnimatorStateInfo animationState = m_mainAnim.GetCurrentAnimatorStateInfo(0);
            
            // Only the fractional part counts: a normalizedTime of 2.25 gives 0.25 * 180 = 45
            // degrees.
            float curAngle = (animationState.normalizedTime % 1) * 180;


            targetAngle = angle - curAngle;
            

            float needAngle = angle;
            if (bySpeed)
            {
                // A fixed-size step toward the target. From 45 degrees with a negative difference,
                // speed 50 and a fixedDeltaTime of 0.02, the step is 45 - 50*0.02*1.6 = 43.4.
                needAngle = curAngle + Mathf.Sign(targetAngle) * m_headRotationSpeed * Time.fixedDeltaTime * 1.6f;
            }

            m_maskmanager.NeedGenerateMask();

            if (m_isInAttackRadius)
            {
                // Head angles below 5 or above 165 end the attack.
                if (needAngle > 165 || needAngle < 5)
                {
                    m_isCanAttack = false;
                    m_isInAttackRadius = false;
                    StopAttaking();
                }
                else
                {
                    if (m_ammo > 0)
                    {
                        m_isCanAttack = true;
                        m_isInAttackRadius = true;
                        if (m_particlesOn == false)
                        {
                            ParticlesOn(true);
                            m_headAnim.SetBool("isAttacking", true);               
                        }
                        m_wasAttaking = true;
                    }
                }
            }
            
            if (m_type == DragonType.FIRE)
            {
                // Plays at a fixed normalized time to pin the pose; for example, 90 degrees gives
                // 0.5.
                m_mainAnim.Play("m_dinofire_rotation", 0, needAngle / 180f);
            }
            else
            {
                m_mainAnim.Play("m_dinofrost_rotation", 0, needAngle / 180f);
            }
        }
        else
        {
            if (m_mainAnim.speed >= 0)
            {
                m_mainAnim.speed = 0;
            }
        }
        return targetAngle;
    }


    /// <summary>
    /// Static fields shared by every Dragon instance. m_particlesOnWalls holds the spawned patches;
    /// m_weaponsOnWalls holds colliders that patches must not overlap, including each dragon's
    /// particleCollider.
    /// </summary>
    static private GameObject                   m_intersectionObject = null;
    static private GameObject                   m_walls = null;
    static private List<GameObject>             m_particlesOnWalls = new List<GameObject>();
    static public List<GameObject>              m_weaponsOnWalls = new List<GameObject>();
    
    /// <summary>
    /// Does nothing at level 1. The direction snaps the patch to a fixed wall coordinate (x =
    /// ±9.1x, y = 3.7 or -4.2), keeps the hit point's other coordinate, and rotates it to face
    /// inward. A zero direction leaves the hit point and rotation 0 unchanged.
    /// </summary>
    static public void CreateParticlesOnWall(int lvl, Vector3 pos, Vector2 direction, DragonType dragonType, GameObject particleOnWall, float damage, int weaponType)
    {
        if (lvl == 1)
        {
            return;
        }
        

        Vector3 spawnPos = pos;
        float rotation = 0f;
        if (direction.x > 0)
        {
            rotation = 180f;
            spawnPos.x = 9.15f;
        }
        else if(direction.x < 0)
        {
            rotation = 0;
            spawnPos.x = -9.1f;
        }
        else if(direction.y > 0)
        {
            rotation = 270;
            spawnPos.y = 3.7f;
        }
        else if(direction.y < 0)
        {
            rotation = 90;
            spawnPos.y = -4.2f;
        }
                

        List<GameObject> particles = new List<GameObject>();
        particles.AddRange(m_weaponsOnWalls);
        particles.AddRange(m_particlesOnWalls);

        bool doSpawn = true;
        for (int i = 0; i < particles.Count; i++)
        {
            // Every entry in both lists must have a Collider2D. Bounds are compared with z set to
            // 0, so depth is ignored.
            Bounds wpBounds = particles[i].GetComponent<Collider2D>().bounds;
            wpBounds.center = new Vector3(wpBounds.center.x, wpBounds.center.y, 0);

            // The probe box is 1x1 for fire and 0.25x0.25 for frost.
            Bounds partBounds = new Bounds(spawnPos, new Vector3(1, 1));
            if (dragonType == DragonType.FROST)
            {
                partBounds = new Bounds(spawnPos, new Vector3(0.25f, 0.25f));
            }

            partBounds.center = new Vector3(partBounds.center.x, partBounds.center.y, 0);

            // An overlap with an opposite-element patch that is not already fading starts its
            // fade, and the check goes on. Any other overlap (same element, a wall weapon, or a
            // patch already fading) cancels the spawn. So fire over frost melts the frost and
            // still places fire.
            if (wpBounds.Intersects(partBounds) == true)
            {
                if (dragonType == DragonType.FIRE)
                {
                    FrostOnWall frost = particles[i].GetComponent<FrostOnWall>();
                    if (frost != null && frost.isDisappearing == false)
                    {
                        frost.StartDisappear();

                    }
                    else
                    {
                        doSpawn = false;
                        break;
                    }
                }
                else
                {
                    FireOnWall fire = particles[i].GetComponent<FireOnWall>();
                    if (fire != null && fire.isFading == false)
                    {
                        fire.StartFade();

                    }
                    else
                    {
                        doSpawn = false;
                        break;
                    }
                }
            }        
        }

        if (doSpawn)
        {
            GameObject onWall = GameObject.Instantiate(particleOnWall);
            
            if (dragonType == DragonType.FIRE)
            {
                onWall.GetComponent<FireOnWall>().Init(damage, weaponType);
            }
            else
            {
                onWall.GetComponent<FrostOnWall>().Init(damage, weaponType);
            }

            m_particlesOnWalls.Add(onWall);
            onWall.transform.position = spawnPos;
            onWall.transform.eulerAngles = new Vector3(0f, 0f, rotation);

            if (dragonType == DragonType.FROST)
            {
                onWall.transform.eulerAngles = new Vector3(0f, 0f, rotation + Random.Range(-7f, 7f));
                Vector2 offsetFrost = new Vector2(0.15f, 0.1f);
                // Frost gets a random tilt of ±7 degrees and a local offset of x in [-0.35, -0.05]
                // and y in [-0.1, 0.1], measured in the patch's own rotated frame.
                onWall.transform.position = onWall.transform.TransformPoint(new Vector3(Random.Range(-offsetFrost.x, offsetFrost.x) - 0.2f, Random.Range(-offsetFrost.y, offsetFrost.y))); 

            }
        }
    }

    protected override void Attack(RagdollPart _part, float distance)
    {
        // Starts the breath on the first attack if UpdateAngle has not already done so.
        if (m_wasAttaking == false)
        {
            ParticlesOn(true);
            m_headAnim.SetBool("isAttacking", true);
        }

        base.Attack(_part, distance);
    }

    protected override void OnShot(RagdollPart _part, float distance)
    {
        base.OnShot(_part, distance);

        ChangeState(S_HIDE);

        // Only the first shot of an attack turns on the distance-based head start used in
        // UpdateRay.
        if (m_isAttackStarting == false)
        {
            m_needFindDelayTime = true;
            m_isAttackStarting = true;
        }

        // A fire hit on a non-box part sets the whole ragdoll burning.
        if (m_type == DragonType.FIRE && _part.IsBoxPartType() == false)
        {
            _part.GetRagdoll().AllAlivePartsStartBurn();
        }

        m_progressor.SetVals(m_ammo, m_maxAmmo);
    }

    protected override void StopAttaking()
    {
        // ParticlesOn reads m_wasAttaking to pick the end sound, so calling it first lets it see
        // the value from before base.StopAttaking.
        ParticlesOn(false);
        base.StopAttaking();
        
        m_headAnim.SetBool("isAttacking", false);

        m_isAttackStarting = false;
        
        // Needs the wall particle that PlayMode creates.
        m_wallParticlePS.Stop();

    }

    /// <summary>
    /// On start it plays the start sound, then loops the breath audio after 0.2 s; on stop it plays
    /// the end one-shot. The sounds depend on m_wasAttaking. isFast hides the breath instantly.
    /// fromBuildingMode skips resetting the wall delay and hiding the wall systems, since
    /// BuildingMode destroys the wall particle anyway.
    /// </summary>
    private void ParticlesOn(bool _val, bool isFast = false, bool fromBuildingMode = false)
    {
        if(_val == true)
        {
            if(m_wasAttaking == false)
            {
                if (m_type == DragonType.FIRE)
                {
                    _audioSource.loop = false;
                    SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.FIRE_DRAGON_START_ATTACK, 1f, true);
                }
                else if (m_type == DragonType.FROST)
                {
                    _audioSource.loop = false;
                    SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.FROST_DRAGON_START_ATTACK, 1f, true);
                }

                _audioSource.loop = true;
                _audioSource.PlayDelayed(0.2f);
            }
        }
        else
        {
            if(m_wasAttaking == true)
            {
                _audioSource.Stop();
                _audioSource.loop = false;
                _audioSource.PlayOneShot(m_breathEndAudio, 0.7f);
            }
        }

        m_particlesOn = _val;
        foreach(ParticleSystem breath in m_breath)
        {
            if(breath.gameObject.activeSelf == false && _val == true)
            {
                breath.gameObject.SetActive(true);
            }            

            if (_val == true)
            {
                breath.GetComponent<DragonMaterialChanger>().Show();
            }
            else
            {
                if(isFast == true)
                {
                    breath.GetComponent<DragonMaterialChanger>().HideNow();
                }
                else
                {
                    breath.GetComponent<DragonMaterialChanger>().Hide();
                }
            }
        }

        if(_val == false && fromBuildingMode == false)
        {
            m_currentParticleDelay = 0;
            m_particlesSystemOnWall.ForEach(x =>
            {
                x.GetComponent<DragonMaterialChanger>().Hide();
            });
        }
    }

    private void PlayParticlesOnWall()
    {
        m_particlesSystemOnWall.ForEach(x =>
        {
            x.GetComponent<DragonMaterialChanger>().Show();
        });
    }

    /// <summary>
    /// Resets the head to angle 0 and returns the animators to idle. Destroys the patches of every
    /// dragon (the list is static), deactivates the breath and removes the wall particle. Sets the
    /// progressor to full (1/1) and puts the dragon back in the hidden pose with its head at the
    /// saved position.
    /// </summary>
    public override void BuildingMode()
    {
        base.BuildingMode();
        m_mainAnim.Play("m_dinofrost_rotation", 0, 0);
        
        m_headAnim.SetBool("isAttacking", false);
        m_mainAnim.enabled = true;
        m_mainAnim.Play("m_dinofrost_idle");
        m_mainAnim.SetBool("follow", false);

        m_particlesOnWalls.ForEach(x =>
        {
            Destroy(x);
        });
        m_particlesOnWalls.Clear();

        if (m_walls != null)
        {
            Destroy(m_walls);
            m_walls = null;
        }

        ParticlesOn(false, false, true);

        foreach (ParticleSystem breath in m_breath)
        {
            breath.gameObject.SetActive(false);
        }

        if (m_wallParticle != null)
        {
            Destroy(m_wallParticle);
            m_wallParticle = null;
        }
                
        m_progressor.SetVals(1,1);

        m_hiden = false;
        m_hideAnim.enabled = true;
        m_hideAnim.Play("m_dino_hiden", 0, 0);
        m_headInHideRotation = false;
        m_dragonHead.localPosition = m_dragonHeadLocalPos;

    }

    public override void PlayMode()
    {
        base.PlayMode();
        m_isCanAttack = true;
        foreach (ParticleSystem breath in m_breath) 
        {
            breath.gameObject.SetActive(true);
            // The scale is truncated to int, so an x scale of -1 or 1 mirrors the breath along
            // with the dragon.
            breath.transform.localScale = new Vector3((int)transform.localScale.x, 1, 1);
        }

        m_wallParticle = GameObject.Instantiate(m_wallParticlePref);
        m_wallParticlePS = m_wallParticle.GetComponent<ParticleSystem>();
        m_wallParticlePS.Stop();

        FindParticlesOnWalls();

        m_headRotationSpeed = 50f;
        m_maskmanager.NeedGenerateMask();

        // Stays false until the show clip finishes and DragonHideAnim.ReadyToAttack calls Ready.
        m_ready = false;
        
        m_hideAnim.Play("m_dino_show", 0, 0);
        ParticlesOn(false);
        HideBreathParticles();
    }

    static public void DestroyParticleOnWall(GameObject obj)
    {
        // Removed before destruction so later overlap checks never read a destroyed patch.
        m_particlesOnWalls.Remove(obj);
        Destroy(obj);
    }

    public float particleTimeToOff
    {
        get
        {
            return m_timeToOff;
        }
    }

    public float particleDamage
    {
        get
        {
            return m_particleDamage;
        }
    }

    public int particleAmmoCount
    {
        get
        {
            return m_ammoCount;
        }
    }
    
    static public GameObject walls
    {
        get
        {
            return m_walls;
        }
    }
    
    private void OnDestroy()
    {
        // Keeps the shared counter from going below zero.
        if(MaskManager.needMask > 0)
        {
            MaskManager.needMask--;
        }
        m_weaponsOnWalls.Remove(transform.Find("particleCollider").gameObject);
    }

    public void Ready()
    {
        m_ready = true;
        ReturnProgressor();
    }

    private void HideBreathParticles()
    {
        foreach (ParticleSystem breath in m_breath)
        {
            breath.gameObject.SetActive(false);
        }
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;
        switch (m_lvl)
        {
            case 1:
                break;
            case 2:
                // Level 2 damage: for a base of 10 this gives 17.3 for fire or 15.78 for frost.
                // Other levels keep the current damage.
                m_damage = m_baseDamage * 1.73f;
                
                if (m_type == DragonType.FROST)
                {
                    m_damage = m_baseDamage * 1.578f;
                }
                
                m_gridElement.SetMyPlacementMode(13);

                break;

            default:
                break;
        }
        // Grid zones are shown for every level, not only level 2.
        m_grid.SetZonesVisible(true);
    }

    /// <summary>
    /// Other weapons register their wall colliders here so dragon patches never spawn on top of
    /// them.
    /// </summary>
    static public void AddWeaponOnWall(GameObject obj)
    {
        Dragon.m_weaponsOnWalls.Add(obj);
    }

    static public void RemoveWeaponOnWall(GameObject obj)
    {
        Dragon.m_weaponsOnWalls.Remove(obj);
    }

    public void PlaySnort()
    {
        _audioSource.PlayOneShot(m_snorting,0.5f);
    }


    public void ProgressorOnTop()
    {
        // Sorting order 139 places the progressor above the art; ReturnProgressor restores 21.
        m_progressor.SetLayer("WeaponsDungeonBack", 139);
    }

    public void ReturnProgressor()
    {
        m_progressor.SetLayer("WeaponsDungeonBack", 21);
    }

    protected override void ResetForBuildingMode()
    {

        ReturnProgressor();
    }

    public override void SetProgressorLayer(string _layerName)
    {
        // Uses Find instead of m_progressor, so it works even before Start has cached the field.
        transform.Find("art/circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
    }

    public override void ResetProgressorLayer()
    {
        // Skipped while the dragon is being dragged, so the dragged layer stays in place.
        if (m_isInMouse == true)
        {
            return;
        }
        m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }

    static public int WallParts()
    {
        // Counts patches from all dragons, not just this one.
        return m_particlesOnWalls.Count;
    }
}
