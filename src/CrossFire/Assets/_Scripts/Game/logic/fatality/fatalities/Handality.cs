/*
 * Runs a ragdoll fatality in stages driven by Update and coroutines. After a short delay the
 * ragdoll is broken apart and its parts tremble. They may rise, then fly one by one to the local
 * positions and angles copied from a pose object placed at m_targetPos. Once every part is in
 * place a heal phase restores each part's health, after which a coroutine fires a magic bullet
 * from the hand weapon at the ragdoll. On impact the parts are killed and scattered, the game is
 * briefly slowed, and the fatality text drops in and tilts. Boolean flags and countdown fields
 * carry the stage between frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Handality : MonoBehaviour
{
    [SerializeField] private GameObject m_textPref;

    /// <summary>
    /// World position this object is moved to in Start; each part's target is this plus its cached
    /// pose offset.
    /// </summary>
    [Space(10), SerializeField] private Vector3 m_targetPos = Vector3.zero;

    /// <summary>
    /// Lift raises each part m_liftHeight units above where it stood when lifting began, at
    /// m_liftSpeed units per second; with 1 and 2 the rise takes about half a second.
    /// </summary>
    [SerializeField] private float m_liftHeight = 1f;
    [SerializeField] private float m_liftSpeed = 2f;
    [Space(10)]

    [SerializeField] private GameObject m_magic;
    [SerializeField] private GameObject m_healMagic;
    [SerializeField] private GameObject m_magic_bullet;
    [SerializeField] private GameObject m_magic_hit;
    [Space(10)]
    [SerializeField] private GameObject m_ragdollPose;
    [SerializeField] private GameObject m_logPose;
    [Space(10)]
    [SerializeField] private bool m_isLift;

    private List<RagdollPart> m_parts = new List<RagdollPart>();
    /// <summary>
    /// Keyed by part name, like the dictionaries below; every ragdoll part name must be present or
    /// the lookups throw.
    /// </summary>
    private Dictionary<string, PartInitState> m_targetPosAndAngle = new Dictionary<string, PartInitState>();
    private Dictionary<string, Vector3> m_posBeforeMoving = new Dictionary<string, Vector3>();
    /// <summary>
    /// Per-part delay in seconds before MovePart starts on that part, counted down in place: torso
    /// parts start at once, the head after 0.2 s, the second arm segments last at 1.3 s. Only the
    /// twelve names added in Start exist.
    /// </summary>
    private Dictionary<string, float> m_movingOffset = new Dictionary<string, float>();
    private Dictionary<string, GameObject> m_magics = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> m_healMagics = new Dictionary<string, GameObject>();

    private GameObject m_ragdollPart;

    private bool m_allLifted = false;
    private bool m_isMovingToTarget = false;

    /// <summary>
    /// Countdowns in seconds: the delay before the ragdoll breaks apart, the delay before lifting,
    /// the pause after the lift, the bullet delay and the delay before healing. m_offsetBolletMove
    /// starts at zero, so the bullet moves from its first active frame.
    /// </summary>
    private float m_offsetMoving = 1f;
    private float m_offsetLifting = 2f;
    private float m_offsetAfterLifting = 0.5f;
    private float m_offsetBolletMove = 0;
    private float m_offsetHeal = 1f;

    /// <summary>
    /// Stage flags: the break-apart happens once, torn marks the burst and stops reassembly, boomed
    /// stops the bullet, and in place switches from moving to healing.
    /// </summary>
    private bool m_isRagdollBreak = false;
    private bool m_isRagdollTorn = false;
    private bool m_isBoomed = false;
    private bool m_ragdollInPlace = false;

    private FatalityText m_text;

    private bool m_isTilted = false;
    private bool m_needCreateBullet = false;

    private bool m_needMagicBallMove = false;

    private GameObject m_magicPos;

    private Hand m_hand;

    /// <summary>
    /// Torso part the hand weapon follows every frame.
    /// </summary>
    private RagdollPart m_centerBody;

    /// <summary>
    /// The heal effects are started once and stopped once.
    /// </summary>
    private bool m_healMagicActivated = false;
    private bool m_healStoped = false;

    /// <summary>
    /// Target for one part: the local offset and z angle read from the pose, plus a flag MovePart
    /// sets once the part has reached both.
    /// </summary>
    class PartInitState
    {
        public bool m_inPlace;
        public Vector3 m_pos;
        public float m_angle;

        public PartInitState(Vector3 pos, float angle)
        {
            m_pos = pos;
            m_angle = angle;
            m_inPlace = false;
        }
    }

    void Start()
    {
        m_movingOffset.Add("body0", 0f);
        m_movingOffset.Add("body1", 0f);
        m_movingOffset.Add("body2", 0f);
        m_movingOffset.Add("head", 0.2f);
        m_movingOffset.Add("legL0", 0.5f);
        m_movingOffset.Add("legR0", 0.6f);
        m_movingOffset.Add("armL0", 0.7f);
        m_movingOffset.Add("armR0", 0.8f);
        m_movingOffset.Add("legL1", 1f);
        m_movingOffset.Add("legR1", 1.1f);
        m_movingOffset.Add("armL1", 1.2f);
        m_movingOffset.Add("armR1", 1.3f);

        // The effects created below are one per part, keyed by name, so two parts with the same
        // name would make Dictionary.Add throw.
        m_parts = Game.instance.GetRagdoll().allPart;

        for(int i = 0; i < m_parts.Count; i++)
        {
            GameObject magic = Instantiate(m_magic);
            magic.SetActive(false);
            m_magics.Add(m_parts[i].name, magic);

            GameObject healMagic = Instantiate(m_healMagic);
            healMagic.SetActive(false);
            m_healMagics.Add(m_parts[i].name, healMagic);
        }

        m_ragdollPart = m_logPose;
        m_ragdollPart = m_ragdollPose;

        // SetPosition moves this object to m_targetPos without displacing the parts;
        // CachePosAndAngle then records each pose child's local position and z angle.
        SetPosition();
        CachePosAndAngle();

        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0, 7, 0);
        m_text.endPoint = new Vector3(0, 1, 0);

        // The serialized templates are hidden. The per-part copies stand in for the magic
        // templates, while the bullet and hit objects are used directly.
        m_magic.SetActive(false);
        m_magic_bullet.SetActive(false);
        m_magic_hit.SetActive(false);
        m_healMagic.SetActive(false);

        m_centerBody = Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_1);
    }

    /// <summary>
    /// Takes the weapon object to drive. It starts the weapon's particles, attack animation and
    /// sound, moves it to the fatality layer and finds the fixed child path the bullet later spawns
    /// from. Update uses m_hand, so this must run before the first frame.
    /// </summary>
    public void SetWeapon(GameObject _weap)
    {
        m_hand = _weap.GetComponent<Hand>();
        m_hand.PlayParticles();
        m_hand.m_rotationSpeed = 8;
        m_hand.PlayAttackAnim();
        m_hand.PlaySFX();

        BaseWeapon.SetLayerRecursively(_weap, "fatality");

        m_magicPos = _weap.transform.Find("art/hand/hand1/hand2/hand2_anim/rayStartPoint").gameObject;
    }

    private void CachePosAndAngle()
    {
        // Looks up the pose child with each part's name; a part without a matching child throws
        // here.
        for (int i = 0; i < m_parts.Count; i++)
        {
            Transform buffPart = m_ragdollPart.transform.Find(m_parts[i].name);
            m_targetPosAndAngle.Add(m_parts[i].name, new PartInitState(buffPart.transform.localPosition,
                                                                       buffPart.transform.localEulerAngles.z));
        }
    }

    /// <summary>
    /// Records every part's world position, moves this object, then writes the positions back, so
    /// parts that move with this object stay where they were.
    /// </summary>
    private void SetPosition()
    {
        List<Vector3> worldPos = new List<Vector3>();
        m_parts.ForEach(x => worldPos.Add(x.GetPosition()));

        transform.position = m_targetPos;

        for (int i = 0; i < m_parts.Count; i++)
        {
            m_parts[i].transform.position = worldPos[i];
        }
    }

    /// <summary>
    /// Order per frame: the hand tracks the torso, then the bullet, assembly and healing stages
    /// advance, then the text moves and may tilt.
    /// </summary>
    void Update()
    {
        m_hand._FolowAsFireWeapon(m_centerBody);

        UpdateMagicBall();
        UpdateMoveToTarget();
        UpdateRagdollInPlace();
        m_text.Update();

        UpdateTextInPlace();
    }

    /// <summary>
    /// Runs only between CreateBullet enabling the bullet and the hit. The bullet moves 10 units
    /// per second straight at the ragdoll's position. The distance is measured before each step,
    /// and below 0.25 units Boom starts with no delay.
    /// </summary>
    void UpdateMagicBall()
    {
        if (m_needCreateBullet && !m_isBoomed)
        {
            if(!m_magic_bullet.activeSelf)
            {
                m_magic_bullet.SetActive(true);
            }

            m_offsetBolletMove -= Time.deltaTime;
            if(m_offsetBolletMove < 0)
            {
                Vector3 dir = Game.instance.GetRagdoll().GetPos() - m_magic_bullet.transform.position;
                float dist = dir.magnitude;
                dir.Normalize();

                float speed = 10;
                dir *= speed * Time.deltaTime;

                m_magic_bullet.transform.position += dir;

                if(dist < 0.25f)
                {
                    m_needCreateBullet = false;
                    StartCoroutine(Boom(0f));
                }
            }
        }
    }

    /// <summary>
    /// Fires the text's tilt trigger once, only after the burst and only when the created text
    /// reports it has reached its end point.
    /// </summary>
    void UpdateTextInPlace()
    {
        if (m_isTilted || !m_isRagdollTorn)
            return;

        if (!m_text.isCreated)
            return;

        if (m_text.InPlace())
        {
            m_text.text.GetComponent<Animator>().SetTrigger("tilt");
            m_isTilted = true;
        }
    }

    /// <summary>
    /// Healing stage: once m_offsetHeal has run out, each part below max health gains 15 ×
    /// deltaTime × 60 per frame, which is 15 per frame at 60 fps, clamped to the max. A part at 0
    /// of 100 takes six frames of 15 and a seventh of 10. In the first frame where no part needed
    /// health, the bullet sequence starts and the heal effects and sound stop, guarded by
    /// m_healStoped so this happens once.
    /// </summary>
    void UpdateRagdollInPlace()
    {
        if(m_ragdollInPlace)
        {
            m_offsetHeal -= Time.deltaTime;

            if (m_offsetHeal > 0)
                return;

            bool stopped = true;

            for (int i = 0; i < m_parts.Count; i++)
            {
                float currHealth = m_parts[i].GetCurrHealth();
                float maxHealth = m_parts[i].GetMaxHealth();

                if (currHealth < maxHealth)
                {
                    float addHealth = 15 * Time.deltaTime * 60;

                    if(currHealth + addHealth >= maxHealth)
                    {
                        addHealth = maxHealth - currHealth;
                    }

                    m_parts[i].AddHealth(addHealth);
                    m_parts[i].UpdateDamageLevel(true);
                    m_parts[i].ResetBulletAndBladeBamageLvl();

                    stopped = false;
                }
            }

            if(stopped)
            {
                if(!m_healStoped)
                {
                    m_healStoped = true;

                    StartCoroutine(CreateBullet());

                    StopHealMagic();
                    m_hand.PlayStopSFX();
                }
            }
        }
    }

    /// <summary>
    /// Waits 1.8 s in total and plays a head emotion 0.3 s before the end. It then places the
    /// bullet at the weapon's ray start point for UpdateMagicBall to move, and replays the attack
    /// animation and the missile sound.
    /// </summary>
    IEnumerator CreateBullet()
    {
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(1f);

        Game.instance.GetRagdoll().PlayHeadEmotion(0);
        yield return new WaitForSeconds(0.3f);

        m_magic_bullet.transform.localPosition = m_magicPos.transform.position;
        m_needCreateBullet = true;

        m_hand.PlayAttackAnim();
        FatalitySound.PlayFatalitySound(FatalitySoundType.HANDALITY_MISSLE, Game.instance.GetRagdoll().audioSourceMain, 0.3f, true, 1f);
    }

    /// <summary>
    /// Swaps the bullet for the hit effect at the same spot, then after time seconds scatters the
    /// parts.
    /// </summary>
    IEnumerator Boom(float time)
    {
        m_isBoomed = true;

        m_magic_bullet.SetActive(false);

        m_magic_hit.transform.position = m_magic_bullet.transform.position;
        m_magic_hit.SetActive(true);

        yield return new WaitForSeconds(time);

        Vector2 currDir = Vector2.up;
        for (int i = 0; i < m_parts.Count; i++)
        {
            m_parts[i].rigidbody.bodyType = RigidbodyType2D.Dynamic;

            // Each direction is the previous one turned by a further negative random angle, so
            // successive parts fan out from straight up; the parts also get a random spin, lose
            // all health and are marked dead.
            currDir = Quaternion.Euler(0, 0, Random.Range(-25, -30)) * currDir;

            m_parts[i].SetImpuls(currDir * 1f);
            m_parts[i].rigidbody.angularVelocity = Random.Range(-500, 500);
            m_parts[i].AddHealth(-m_parts[i].GetMaxHealth());
            m_parts[i].SetDead(53, true);
            m_parts[i].UpdateDamageLevel(false);
        }

        // Setting torn keeps UpdateMoveToTarget from restarting assembly now that m_ragdollInPlace
        // is cleared; clearing it ends healing.
        m_isRagdollTorn = true;
        m_ragdollInPlace = false;

        Game.instance.SetSpeed(0.25f);
        StartCoroutine(ReturnTime(0.3f));
    }

    /// <summary>
    /// After time seconds restores normal speed, then one second later drops the fatality text and
    /// shows the fatality name with id 53, the same id passed to SetDead.
    /// </summary>
    IEnumerator ReturnTime(float time)
    {
        yield return new WaitForSeconds(time);

        Game.instance.SetSpeed(1f);

        yield return new WaitForSeconds(1f);
        m_text.Create();

        FatalityName.instance.PlayFatalityName(53);
    }

    /// <summary>
    /// Assembly stage. Until m_offsetMoving runs out it only places the per-part effects; after
    /// that it breaks the ragdoll apart once and, each frame, trembles the parts not yet in place.
    /// With m_isLift, lifting waits m_offsetLifting seconds and must finish first; without it,
    /// MovePart runs at once. m_ragdollInPlace stays true only when every part's flag is set, which
    /// starts the heal effects and ends this stage.
    /// </summary>
    private void UpdateMoveToTarget()
    {
        if (m_ragdollInPlace || m_isRagdollTorn)
            return;

        UpdateMagic();

        if (m_isMovingToTarget)
        {
            if(!m_isRagdollBreak)
            {
                Game.instance.GetRagdoll().BreakApart();
                m_isRagdollBreak = true;
            }

            UpdateTrembling();

            if (m_isLift && !m_allLifted)
            {
                m_offsetLifting -= Time.deltaTime;

                if (m_offsetLifting < 0)
                    Lift();
            }

            if ((m_isLift && m_allLifted) || !m_isLift)
            {
                if(!m_ragdollInPlace)
                {
                    m_parts.ForEach(x => MovePart(x));

                    m_ragdollInPlace = true;

                    for (int i = 0; i < m_parts.Count; i++)
                    {
                        if(!m_targetPosAndAngle[m_parts[i].name].m_inPlace)
                        {
                            m_ragdollInPlace = false;
                            break;
                        }
                    }

                    if(m_ragdollInPlace && !m_healMagicActivated)
                    {
                        ActivateHealMagic();
                    }
                }
            }
        }
        else
        {
            m_offsetMoving -= Time.deltaTime;

            if (m_offsetMoving <= 0)
                m_isMovingToTarget = true;
        }
    }

    /// <summary>
    /// Keeps each part's magic visible and both of its effects at the part's position; this stops
    /// once the ragdoll is in place, so the effects then stay where the parts settled.
    /// </summary>
    private void UpdateMagic()
    {
        for (int i = 0; i < m_parts.Count; i++)
        {
            RagdollPart part = m_parts[i];

            GameObject magic = m_magics[part.name];
            if(!magic.activeSelf)
            {
                magic.SetActive(true);
            }
            magic.transform.position = part.GetPosition();

            GameObject healMagic = m_healMagics[part.name];
            healMagic.transform.position = part.GetPosition();
        }
    }

    /// <summary>
    /// Switches the hand from its attack particles to heal particles and shows every part's heal
    /// effect.
    /// </summary>
    private void ActivateHealMagic()
    {
        m_hand.StopParticles();
        m_hand.PlayHealParticles();

        for (int i = 0; i < m_parts.Count; i++)
        {
            RagdollPart part = m_parts[i];

            GameObject healMagic = m_healMagics[part.name];
            if (!healMagic.activeSelf)
            {
                healMagic.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Turns looping off rather than disabling the objects, so heal particles already emitted play
    /// out.
    /// </summary>
    private void StopHealMagic()
    {
        m_hand.StopHealParticles();

        for (int i = 0; i < m_parts.Count; i++)
        {
            RagdollPart part = m_parts[i];

            GameObject healMagic = m_healMagics[part.name];

            ParticleSystem[] particles = healMagic.GetComponentsInChildren<ParticleSystem>();
            for (int j = 0; j < particles.Length; j++)
            {
                ParticleSystem.MainModule main = particles[j].main;
                main.loop = false;
            }
        }
    }

    /// <summary>
    /// Jitters each part not yet in place by up to 0.01 units on each axis, plus a small random z
    /// rotation, every frame.
    /// </summary>
    private void UpdateTrembling()
    {
        for (int i = 0; i < m_parts.Count; i++)
        {
            if (m_targetPosAndAngle[m_parts[i].name].m_inPlace)
                continue;

            RagdollPart part = m_parts[i];
            Vector3 offset = Vector3.zero;

            part.transform.eulerAngles += new Vector3(0,0,Random.Range(-1, 1));

            offset.x = Random.Range(-0.01f, 0.01f);
            offset.y = Random.Range(-0.01f, 0.01f);

            part.transform.position += offset;
        }
    }

    /// <summary>
    /// Called every frame after the lift delay until it reports done. The first call only records
    /// each part's start position and leaves m_allLifted false. Later calls make the parts
    /// kinematic and move them up toward their raised spot, snapping within 0.05 units. When all
    /// are up, m_offsetAfterLifting keeps m_allLifted false for another 0.5 s so the parts hang
    /// before moving.
    /// </summary>
    void Lift()
    {
        if (m_allLifted)
            return;

        m_allLifted = true;

        for (int i = 0; i < m_parts.Count; i++)
        {
            RagdollPart part = m_parts[i];

            if (!m_posBeforeMoving.ContainsKey(part.name))
            {
                m_posBeforeMoving.Add(part.name, part.transform.position);
                m_allLifted = false;
            }
            else if (m_posBeforeMoving.ContainsKey(part.name))
            {
                if (part.rigidbody.bodyType != RigidbodyType2D.Kinematic)
                {
                    part.rigidbody.bodyType = RigidbodyType2D.Kinematic;
                }

                Vector3 pos = m_posBeforeMoving[part.name];
                pos.y += m_liftHeight;

                Vector3 dir = pos - part.transform.position;
                dir.Normalize();

                dir *= m_liftSpeed * Time.deltaTime;
                part.transform.position += dir;

                if (Vector3.Distance(part.transform.position, pos) < 0.05f)
                {
                    part.transform.position = pos;
                }
                else
                {
                    m_allLifted = false;
                }
            }
        }

        if(m_allLifted)
        {
            m_offsetAfterLifting -= Time.deltaTime;
            if (m_offsetAfterLifting > 0)
                m_allLifted = false;
        }
    }

    /// <summary>
    /// Moves one part toward m_targetPos plus its cached offset once its stagger delay has run out.
    /// The step is direction × max(distance, 0.5) × 60 × deltaTime², which at 60 fps closes 1/60 of
    /// the remaining distance per frame: a part 3 units away moves 0.05. Below 0.5 units the floor
    /// keeps it moving 0.5/60 per frame until it snaps within 0.05.
    /// </summary>
    void MovePart(RagdollPart part)
    {
        if (m_targetPosAndAngle[part.name].m_inPlace)
            return;

        if (m_movingOffset[part.name] > 0)
        {
            m_movingOffset[part.name] -= Time.deltaTime;
            return;
        }

        Vector3 targetPos = m_targetPos + m_targetPosAndAngle[part.name].m_pos;

        // Kinematic so that gravity and collisions do not pull the part off its path.
        if (part.rigidbody.bodyType != RigidbodyType2D.Kinematic)
        {
            part.rigidbody.bodyType = RigidbodyType2D.Kinematic;
        }

        Vector3 dir = targetPos - part.GetPosition();
        dir.Normalize();

        float maxDist = 0.5f;
        float dsit = Vector3.Distance(targetPos, part.GetPosition());

        if (dsit < maxDist)
            dsit = maxDist;

        dir *= dsit * Time.deltaTime * 60;

        part.transform.position += dir * Time.deltaTime;

        bool isPosInPlace = false;
        bool isAngleInPlace = false;

        if (Vector3.Distance(part.transform.position, targetPos) <= 0.05f)
        {
            part.transform.position = targetPos;
            part.transform.eulerAngles = new Vector3(0, 0, m_targetPosAndAngle[part.name].m_angle);
            isPosInPlace = true;
        }

        // The turn is the angle HandyFunctions.AngleBetweenVector reports between the part's up
        // vector and world up, scaled by deltaTime × 60; under 5 degrees it snaps to the cached
        // angle.
        if (part.transform.eulerAngles.z != m_targetPosAndAngle[part.name].m_angle)
        {
            float angle = HandyFunctions.AngleBetweenVector(part.transform.TransformVector(Vector3.up), 
                                                            new Vector2(0, 1));
            part.transform.eulerAngles += new Vector3(0, 0, angle * Time.deltaTime * 60);

            if (Mathf.Abs(angle) < 5)
            {
                part.transform.eulerAngles = new Vector3(0, 0, m_targetPosAndAngle[part.name].m_angle);
                isAngleInPlace = true;
            }
        }
        else isAngleInPlace = true;

        // A part counts as placed only in a frame where both checks pass; from then on MovePart
        // and UpdateTrembling skip it and its magic stops looping so it fades out.
        if (isPosInPlace && isAngleInPlace)
        {
            m_targetPosAndAngle[part.name].m_inPlace = true;

            var particles = m_magics[part.name].GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particles.Length; i++)
            {
                ParticleSystem.MainModule main = particles[i].main;
                main.loop = false;
            }
        }
    }

    /// <summary>
    /// Removes the text and stops any pending coroutines of this fatality.
    /// </summary>
    private void OnDestroy()
    {
        m_text.Destroy();

        StopAllCoroutines();
    }
}
