/*
 * Runs a timed key-press game that ends the scene. Child action dummies scroll left past a fixed
 * center marker. Update treats an action as ready within 0.4 units of the center, hit when any key
 * goes down then, and missed once it passes more than 0.4 beyond. Hits build a streak, with a
 * bonus heart at 20 and 40, while misses and stray presses cost lives. The round closes when a
 * held action completes with lives left, or when the last dummy's end marker passes the center.
 * With lives left the ragdoll is pulled to a target and StartKill plays the kill and fatality
 * text; at zero lives a boo plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MGuillotinality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_textPref;

    /// <summary>
    /// Clips picked at random by PlayFailSFX for stray presses.
    /// </summary>
    [SerializeField] private List<AudioClip> m_failGuitar;
    [SerializeField] private AudioClip       m_booSound;

    /// <summary>
    /// Parent of the action dummies: Update slides it left, and PickNextAction scans its children
    /// in order.
    /// </summary>
    private Transform        m_dumies;
    private AudioSource      m_audioSource;
    /// <summary>
    /// Minimum gap in seconds between fail sounds; m_lastFail is reset to it.
    /// </summary>
    private const float      FAIL_DELAY = 0.2f;
    /// <summary>
    /// Action currently tested against the center; when null, Update picks one at the start of the
    /// frame.
    /// </summary>
    private GuillotinalityAction nextAction;
    private Transform center;
    private Animator  m_centerAnim;
    /// <summary>
    /// True while the current action is inside the window. Key presses count as hits only then, and
    /// it drives the center animator's "redy" bool.
    /// </summary>
    private bool      m_ready;
    /// <summary>
    /// Half-width in world x of the hit window around the center.
    /// </summary>
    private const float DISTANCE = 0.4f;
    private GameObject m_fire1;
    private GameObject m_fire2;
    private Animator   m_guitarManAnim;
    private Transform  m_crowd;
    /// <summary>
    /// Set on success; Update then steers the main body toward m_ragdollPos until it is within 0.2
    /// in x.
    /// </summary>
    private bool        m_inRagdollMove;
    private Transform   m_ragdollPos;
    private Rigidbody2D m_mainBody;
    private ParticleSystem m_magic;
    private FatalityText m_text;
    private AudioSource m_crowdAudio;
    private bool m_inCrowdFade;
    /// <summary>
    /// Countdown reduced every frame in Update; a fail sound plays only once it is below zero.
    /// </summary>
    private float m_lastFail;
    private int m_streak;
    private TextMesh m_streakText;
    private GuillotineStreak m_streakScale;
    /// <summary>
    /// Start adds one heart per life. Misses, stray presses and StopReady decrement it. At zero the
    /// closing branch plays the failed outcome.
    /// </summary>
    private int m_life = 5;
    private TextMesh m_lifeText;
    private GameObject m_okFXTemplate;
    private GameObject m_okFXTemplate_looped;
    /// <summary>
    /// Latched once the last dummy's end marker passes left of the center; it then forces the
    /// closing branch for any current action.
    /// </summary>
    private bool m_ended;
    private Transform m_endTransform;
    private TextMesh m_helpText;
    private bool m_inHideHelp;
    /// <summary>
    /// Stays false for the first five seconds, until HideHelp runs, so early stray presses cost
    /// nothing.
    /// </summary>
    private bool m_decLifeNow;
    private GuillotineHearts m_hearts;

    private bool streak20;
    private bool streak40;

    // Start is called before the first frame update
    void Start()
    {
        m_dumies = transform.Find("actions/dumies");
        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();

        m_audioSource.Play();

        m_guitarManAnim = transform.Find("skeleton/skeleton_animation").GetComponent<Animator>();
        m_guitarManAnim.SetInteger("state_id", 1);

        center = transform.Find("actions/center");
        m_centerAnim = center.GetComponent<Animator>();

        m_fire1 = transform.Find("fire1").gameObject;
        m_fire2 = transform.Find("fire2").gameObject;

        m_ragdollPos = transform.Find("GameObject/ragdollPos");
        m_crowd = transform.Find("crowd");

        m_crowdAudio = transform.Find("crowdAudio").GetComponent<AudioSource>();

        GameObject.Find("walls").GetComponent<BoxCollider2D>().enabled = false;

        m_mainBody = Game.instance.GetRagdoll().mainBody.gameObject.GetComponent<Rigidbody2D>();

        m_magic = transform.Find("magic").GetComponent<ParticleSystem>();
        m_magic.Stop();

        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0.0f, 7.0f, 0.0f);
        m_text.endPoint = new Vector3(0.0f, 2.0f, 0.0f);

        m_streakText = transform.Find("actions/streak/streak_text").GetComponent<TextMesh>();
        m_streakScale = transform.Find("actions/streak").GetComponent<GuillotineStreak>();
        m_lifeText = transform.Find("actions/life").GetComponent<TextMesh>();

        m_okFXTemplate = transform.Find("actions/okFX_template").gameObject;
        m_okFXTemplate_looped = transform.Find("actions/okFX_template_looped").gameObject;
        m_okFXTemplate_looped.SetActive(false);

        m_endTransform = transform.Find("actions/dumies/last_dummy/end");

        MusicController._FadeGameMusic();

        m_helpText = transform.Find("help_text").GetComponent<TextMesh>();
        m_helpText.text = Localization.GetText("guilotine_help_text", Language.NULL);
        // After 5 s, HideHelp starts the help fade and enables stray-press penalties.
        StartCoroutine(HideHelp());

        GUIManager.instance.DisableGIFButtonGUI();

        m_hearts = transform.Find("actions/hearts").GetComponent<GuillotineHearts>();
        // One heart per starting life keeps the heart row in step with m_life.
        for(int i = 0; i < m_life; i++)
        {
            m_hearts.AddHeart(false);
        }

        transform.position = new Vector3(0.0f, 0.0f, 0.0f);

        GameObject.Find("DecalManager").GetComponent<DecalManager>().HideCenterBlood();
    }

    // Update is called once per frame
    void Update()
    {
        m_text.Update();
        m_streakText.text = "" + m_streak;

        // Negative lives are clamped to zero and shown in red, other values in green.
        if(m_life <= 0)
        {
            m_life = 0;
            m_lifeText.color = new Color(1.0f, 0.0f, 0.0f);
        }
        else
        {
            m_lifeText.color = new Color(0.0f, 1.0f, 0.0f);
        }
        m_lifeText.text = "" + m_life;

        // Runs below zero freely; only PlayFailSFX compares and resets it.
        m_lastFail -= Time.deltaTime;

        if(nextAction == null)
        {
            PickNextAction();
        }

        // The difference turns negative when the end marker is left of the center.
        float difDis = m_endTransform.position.x - m_centerAnim.transform.position.x;
        if(difDis < 0.0f){
            m_ended = true;
        }

        // Scrolls left by localScale.x units per second in local space. For example, scale 1.5
        // moves 0.025 per frame at 60 fps.
        m_dumies.transform.localPosition += new Vector3(-Time.deltaTime * m_dumies.transform.localScale.x, 0.0f);

        if (nextAction != null )
        {
            // Positive once the action is left of the center. For example, center 0 and action at
            // -0.5 gives 0.5, which is past the window.
            float difPos = center.transform.position.x - nextAction.transform.position.x;

            // && binds tighter than ||, so this closes the round for a completed held action while
            // lives remain, or whenever m_ended is set.
            if( nextAction != null && nextAction.m_isHeldType && nextAction.isCompleted() && m_life > 0 || m_ended)
            {
                m_centerAnim.SetTrigger("hide");
                // With lives left the round succeeds: the skeleton changes state, the ragdoll pull
                // starts, the streak rises and the crowd sound plays. At zero lives the fail
                // animation, crowd level 1 and a boo play instead.
                if (m_life > 0)
                {
                    m_guitarManAnim.SetInteger("state_id", 6);

                    m_inRagdollMove = true;

                    m_streak++;
                    m_streakScale.Scale();
                    m_magic.Play();

                    m_crowdAudio.Play(); 
                }
                else
                {
                    m_guitarManAnim.SetInteger("state_id", 4);
                    SetCrowdLvl(1);

                    m_audioSource.PlayOneShot(m_booSound, 1.0f);
                }

                StopPartiles(m_fire1);
                StopPartiles(m_fire2);
                m_okFXTemplate_looped.GetComponent<ParticleSystem>().Stop();

                // Clearing and returning skips the hit test this frame; the next frame picks
                // again.
                nextAction = null;
                return;
            }

            // Inside the window on either side, the action shows its ready state and the skeleton
            // animation follows the action's type. The crowd level changes unless the action holds
            // -1.
            if (Mathf.Abs(difPos) < DISTANCE)
            {
                m_ready = true;
                nextAction.SetState(2);

                switch (nextAction.skeletonAnimType)
                {
                    case MGuillotinalitySkeletonAnim.ANIM_1:
                        m_guitarManAnim.SetInteger("state_id", 1);
                        break;
                    case MGuillotinalitySkeletonAnim.ANIM_2:
                        m_guitarManAnim.SetInteger("state_id", 2);
                        break;
                    case MGuillotinalitySkeletonAnim.ANIM_3:
                        m_guitarManAnim.SetInteger("state_id", 3);
                        m_fire1.SetActive(true);
                        m_fire2.SetActive(true);
                        break;

                    default:
                        break;
                }

                if (nextAction.m_nextCrowdLvl != -1)
                {
                    SetCrowdLvl(nextAction.m_nextCrowdLvl);
                }
            }
            else
            {
                if (difPos > DISTANCE)
                {
                    // A tap action, or a held action that is neither being held nor failed, counts
                    // as missed and costs the streak and one life.
                    if (!nextAction.m_isHeldType || (nextAction.m_isHeldType && !nextAction.isInHeld() && !nextAction.isFailed()))
                    {
                        nextAction.SetState(3);
                        // PickNextAction keeps the current action if no child can be picked. The
                        // held-type test below reads whichever action is now current and clears it
                        // if it is a tap action.
                        PickNextAction();
                        m_ready = false;

                        m_streak = 0;
                        m_life--;
                        m_hearts.DecHeart();
                        if (!nextAction.m_isHeldType)
                        {
                            nextAction = null;
                        }
                    }
                }
            }

            if (m_ready && nextAction != null)
            {
                if (Input.anyKeyDown)
                {
                    
                    // A tap action is completed by the press itself. A held action is told the key
                    // is down, and the looped effect shows.
                    if (!nextAction.m_isHeldType)
                    {
                        nextAction.SetState(4);
                        nextAction = null;
                        PickNextAction();
                        m_ready = false;
                        
                        CreateOKFX();
                        
                        m_streak++;
                        m_streakScale.Scale();

                        // Exact matches give each bonus once as the streak passes 20 and 40. A
                        // miss resets the streak, so they can be earned again.
                        if(m_streak == 20)
                        {
                            m_life++;
                            m_hearts.AddHeart(true);
                        }
                        if(m_streak == 40)
                        {
                            streak40 = true; 
                            m_life++;
                            m_hearts.AddHeart(true);
                        }
                    }
                    else
                    {
                        nextAction.KeyDown(true);

                        LoopOKFX();

                    }
                }

                // With every key released, a held action gets key-up on any ready frame.
                if (!Input.anyKey && nextAction.m_isHeldType)
                {
                    nextAction.KeyDown(false);
                }
            }
            else
            {
                // Each press outside the window costs a life once penalties are on, while the
                // sound is throttled by m_lastFail.
                if(Input.anyKeyDown && m_decLifeNow)
                {
                    PlayFailSFX();
                    m_life--;
                    m_hearts.DecHeart();
                }
            }

            m_centerAnim.SetBool("redy", m_ready);

        }

        if(m_inRagdollMove)
        {
            // Velocity is the offset to the target scaled by deltaTime*60, about the offset per
            // second at 60 fps. Extra lift is added when far, with 5 beyond 3 in x, or mid-range,
            // with 2.5 between 0.6 and 1.5. For example, an offset of (4, 0) gives (4, 5).
            Vector2 dif = m_ragdollPos.position - m_mainBody.transform.position;
            Debug.Log("magn: " + dif.magnitude);

            if(Mathf.Abs(dif.x) > 3.0f)
            {
                dif.y += 5.0f;
            }
            if(Mathf.Abs(dif.x) < 1.5f && Mathf.Abs(dif.x) > 0.6f)
            {
                dif.y += 2.5f;
            }

            m_mainBody.velocity = dif * Time.deltaTime * 60.0f;
            // The magic particles follow a point 0.2 below the body in its local space.
            m_magic.transform.position = m_mainBody.transform.TransformPoint(new Vector3(0.0f, -0.2f, 0.0f));

            // Clearing the flag makes the stop and StartKill run once.
            if (Mathf.Abs(dif.x) < 0.2f)
            {
                m_inRagdollMove = false;
                m_mainBody.velocity = new Vector2();

                StartCoroutine(StartKill());
            }
        }

        if(m_inCrowdFade)
        {
            // Volume falls by 1 per second.
            m_crowdAudio.volume -= Time.deltaTime; 
            if(m_crowdAudio.volume < 0.0f)
            {
                m_crowdAudio.volume = 0.0f;
                m_inCrowdFade = false;
            }
        }

        if(m_inHideHelp)
        {
            // Alpha drops by 2 per second, so opaque help text fades out in half a second and is
            // then deactivated.
            m_helpText.color = new Color(m_helpText.color.r, m_helpText.color.g, m_helpText.color.b, m_helpText.color.a - Time.deltaTime * 2.0f);
            if(m_helpText.color.a <= 0.0f)
            {
                m_inHideHelp = false;
                m_helpText.gameObject.SetActive(false);
            }
        }

    }
    private void PickNextAction()
    {
        // The first child in hierarchy order with canBePicked wins; if none qualifies, nextAction
        // is left unchanged.
        for (int i = 0; i < m_dumies.childCount; i++)
        {
            GuillotinalityAction action = m_dumies.GetChild(i).GetComponent<GuillotinalityAction>();
            if (action.canBePicked)
            {
                nextAction = action;
                break;
            }
        }
    }

    public void SetCrowdLvl(int lvl)
    {
        for(int i = 0; i < m_crowd.childCount; i++)
        {
            // Each crowd member's Animator sits on its first child.
            m_crowd.GetChild(i).GetChild(0).GetComponent<Animator>().SetInteger("lvl", lvl);
        }
    }

    public Vector3 GetCenterPos()
    {
        return m_centerAnim.transform.position;
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    void StopPartiles(GameObject obj)
    {
        // Every child of obj must carry a ParticleSystem.
        for(int i = 0; i < obj.transform.childCount; i++)
        {
            obj.transform.GetChild(i).GetComponent<ParticleSystem>().Stop();
        }
    }

    /// <summary>
    /// Sprays seven blood bursts within ±0.3 x of the ragdoll and breaks it apart. Each fatality
    /// part gets an integer force of x in [-50, 50) and y in [100, 150), plus torque in [-10, 10).
    /// </summary>
    public void StartFire()
    {
        var ragdoll = Game.instance.GetRagdoll();
        for(int i = 0; i < 7; i++)
        {
            DecalManager.instance.SpawnAllBlood(null, ragdoll.GetPos() + new Vector3(Random.Range(-0.3f, 0.3f), 0.0f), Vector3.up, 1.5f, true, true);
        }
        ragdoll.BreakApart();
        var fatalityParts = ragdoll.fatalityParts;
        for(int i = 0; i < fatalityParts.Count; i++)
        {
            var force = new Vector2(Random.Range(-50, 50), Random.Range(100, 150));
            fatalityParts[i].GetComponent<Rigidbody2D>().AddForce(force);
            fatalityParts[i].GetComponent<Rigidbody2D>().AddTorque(Random.Range(-10, 10));
        }

        Achievement143.Complete();

        StartPartiles(m_fire1);
        StartPartiles(m_fire2);

        // Starts the crowd fade handled in Update.
        m_inCrowdFade = true;

        transform.Find("audioSource_loop").GetComponent<AudioSource>().Play();

        // Normal speed returns one second later.
        StartCoroutine(RestoreTime());

        GUIManager.instance.EnableGIFButtonGUI();
    }

    private IEnumerator RestoreTime()
    {
        yield return new WaitForSeconds(1.0f);

        Game.instance.SetSpeed(1.0f);
    }

    /// <summary>
    /// One second after the body arrives, the fires start and the skeleton goes to state 5. Four
    /// seconds later the text and fatality name appear.
    /// </summary>
    private IEnumerator StartKill()
    {
        m_magic.Stop();

        yield return new WaitForSeconds(1.0f);

        StartPartiles(m_fire1);
        StartPartiles(m_fire2);

        m_guitarManAnim.SetInteger("state_id", 5);
        
        yield return new WaitForSeconds(4.0f);

        m_text.Create();
        FatalityName.instance.PlayFatalityName(39);
    }


    /// <summary>
    /// Waits five seconds, then fades the help and enables stray-press penalties.
    /// </summary>
    private IEnumerator HideHelp()
    {
        yield return new WaitForSeconds(5.0f);

        m_inHideHelp = true;
        m_decLifeNow = true;
    }

    private void StartPartiles(GameObject obj)
    {
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            obj.transform.GetChild(i).GetComponent<ParticleSystem>().Play();
        }
    }

    private void PlayFailSFX()
    {
        // m_lastFail must have counted below zero, which allows at most one sound per FAIL_DELAY.
        if (m_lastFail < 0.0f)
        {
            AudioClip clip = m_failGuitar[Random.Range(1, m_failGuitar.Count)];
            m_audioSource.PlayOneShot(clip, 0.5f);
            m_lastFail = FAIL_DELAY;
        }
    }

    private void CreateOKFX()
    {
        // Clones the template under the same parent at its local origin and activates the copy,
        // leaving the template itself unchanged.
        GameObject okFX = Instantiate(m_okFXTemplate, new Vector3(), new Quaternion(), m_okFXTemplate.transform.parent);
        okFX.transform.localPosition = new Vector3();
        okFX.SetActive(true);
    }

    private void LoopOKFX()
    {
        m_okFXTemplate_looped.SetActive(true);
    }

    /// <summary>
    /// Costs a life, closes the ready window, stops the looped effect and removes one heart to
    /// match.
    /// </summary>
    public void StopReady()
    {
        m_life--;
        m_ready = false;
        m_okFXTemplate_looped.GetComponent<ParticleSystem>().Stop();
        m_hearts.DecHeart();
    }


}
