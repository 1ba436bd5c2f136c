/*
 * Stages a finishing sequence in which pitchforks are spawned on an arc above the ragdoll and
 * launched at it on ballistic paths, with a timed slow-motion beat before the title text appears.
 * Start lowers the ragdoll's gravity, fires five pitchforks and looks up the crowd audio source.
 * Update then adds more pitchforks at a slightly randomized interval until m_pitchforkCount exist,
 * runs a pre-slow, slow and recovery phase in that order, and turns each pitchfork to face its
 * velocity. Each spawned pitchfork gets a back-reference through PitchforkalitySensor so it can
 * report hits through PitchforkStuck.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pitchforkality : MonoBehaviour
{
    [SerializeField]
    GameObject m_word = null;
    [SerializeField]
    GameObject m_pitchforkPref = null;

    [SerializeField]
    int m_pitchforkCount = 10;

    List<GameObject> m_pitchforkList = new List<GameObject>();

    /// <summary>
    /// Phase state: m_preSlowTime counts down first, then m_slowTime. The flags m_inPreSlow and
    /// m_inSlow choose which branch of Update runs, and once both are false the gravity ramps back
    /// up from m_gravityScale.
    /// </summary>
    float m_preSlowTime = 1.7f;
    bool m_inPreSlow = true;
    float m_slowTime = 1.5f;
    float m_gravityScale = 0.1f;
    bool m_inCreate = true;
    /// <summary>
    /// Delay applied after the next spawn. It is re-rolled on each spawn to 0.9–1.1 × CREATE_DELAY,
    /// that is 0.018–0.022 s.
    /// </summary>
    float m_maxCreateDelay = CREATE_DELAY;
    const float CREATE_DELAY = 0.02f;

    /// <summary>
    /// Ceiling for the audio fade-in in Update.
    /// </summary>
    float MAX_VOLUME = 0.4f;

    bool m_pitchforkThrowing;
    Ragdoll m_ragdoll;
    MaskManager m_maskManager;
    FatalityText m_text;
    int m_stuckedPitchfork;
    bool m_inSlow;
    float m_createDelay;

    float m_crowdVolume;
    AudioSource m_audioSource;

    void Start()
    {
        m_ragdoll = Game.instance.GetRagdoll();
        transform.position = Vector3.zero;
        MaskManager.needMask = 1;
        m_maskManager = GameObject.Find("MaskManager").GetComponent<MaskManager>();

        m_text = new FatalityText(m_word);
        m_text.startPos = new Vector3(0f, 7f, 0f);
        m_text.endPoint = new Vector3(0f, 1.5f, 0f);
        // Starts the ragdoll at 0.1 gravity so it hangs while the pitchforks fly in. Update raises
        // it back toward 1 once the slow phase ends.
        m_ragdoll.SetGravityScale2(m_gravityScale, true);

        CreatePitchfork();
        CreatePitchfork();
        CreatePitchfork();
        CreatePitchfork();
        CreatePitchfork();

        // Must be set before the first Update, which reads this source's volume every frame.
        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();

        GameObject.Find("DecalManager").GetComponent<DecalManager>().HideCenterBlood();
    }

    public void SetWeapon(GameObject _weap)
    {
        BaseWeapon.SetLayerRecursively(_weap, "fatality");
        if (!!_weap.transform.Find("fatality_black"))
        {
            _weap.transform.Find("fatality_black").gameObject.SetActive(true);
            
        }
    }
    void Update()
    {
        // Volume rises by one unit per second until it is capped at MAX_VOLUME. Starting from 0,
        // it reaches 0.4 after about 0.4 s.
        if(m_audioSource.volume < MAX_VOLUME)
        {
            m_audioSource.volume += Time.deltaTime;
            if(m_audioSource.volume > MAX_VOLUME)
            {
                m_audioSource.volume = MAX_VOLUME;
            }
        }

        // m_createDelay starts at 0, so the first Update spawns a sixth pitchfork at once. The
        // list never shrinks, so with the default count of 10, five more are made after Start and
        // spawning then stops.
        m_createDelay -= Time.deltaTime;
        if(m_createDelay < 0 && m_pitchforkList.Count < m_pitchforkCount)
        {
            CreatePitchfork();
            m_createDelay = m_maxCreateDelay;
            m_maxCreateDelay = UnityEngine.Random.Range(0.9f, 1.1f) * CREATE_DELAY;
        }

        // After 1.7 s the game speed drops to 0.25. After a further 1.5 s it is restored and the
        // text and fatality name are shown. From then on, gravity grows by 1 per second up to 1,
        // so 0.1 reaches 1 after 0.9 s.
        if(m_inPreSlow)
        {
            m_preSlowTime -= Time.deltaTime;
            if(m_preSlowTime < 0)
            {
                Game.instance.SetSpeed(0.25f);
                m_inSlow = true;
                m_inPreSlow = false;
            }
        }
        else if(m_inSlow)
        {
            m_slowTime -= Time.deltaTime;
            if (m_slowTime < 0)
            {
                m_inSlow = false;
                Game.instance.SetSpeed(1f);
                m_text.Create();
                FatalityName.instance.PlayFatalityName(48);
            }
        }
        else
        {
            m_gravityScale += Time.deltaTime;
            if(m_gravityScale > 1f)
            {
                m_gravityScale = 1f;
            }

            m_ragdoll.SetGravityScale2(m_gravityScale, false);
        }

        UpdatePitchforkThrowing();
        UpdatePitchforkAngle();

        m_maskManager.NeedGenerateMask();

        m_text.Update();
    }

    public void PitchforkStuck()
    {
        ++m_stuckedPitchfork;
    }

    void CreatePitchfork()
    {
        // The spawn point lies on the upper half circle around the ragdoll: the angle is 0–180°
        // and the distance is an integer from 19 to 22, because the int overload of Random.Range
        // excludes its maximum. With angle 90 and distance 20, the pitchfork sits 20 units
        // straight above.
        Vector3 center = m_ragdoll.GetPos();
        float distance = Random.Range(19, 23);
        float angle = Random.Range(0f, 180f);
        float rad = angle / 180f * Mathf.PI;

        GameObject pitchfork = Instantiate(m_pitchforkPref);
        m_pitchforkList.Add(pitchfork);

        pitchfork.GetComponent<PitchforkalitySensor>().SetPitchforkality(this);

        pitchfork.transform.position = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f) * distance + center;
        // Rotating by angle + 180 points the pitchfork's local x axis back toward the center.
        pitchfork.transform.eulerAngles = new Vector3(0f, 0f, angle + 180f);

        Vector3 newtarget = m_ragdoll.mainBody.GetPosition() + new Vector3(Random.Range(-0.5f, 0.5f), 0f, 0f);

        Vector3 forceDir = pitchfork.transform.TransformVector(new Vector3(1f, 0f)) * 20 * Random.Range(0.9f, 1.1f);
        // The impulse comes from GetForceForThrow and aims at the main body, with a horizontal
        // jitter of ±0.5.
        pitchfork.GetComponentInChildren<Rigidbody2D>().AddForce(GetForceForThrow(pitchfork.transform.position, newtarget), ForceMode2D.Impulse);
    }

    void UpdatePitchforkThrowing()
    {

    }

    /// <summary>
    /// Only objects that still have a root Rigidbody2D are turned. After the sensor removes that
    /// body on impact, a pitchfork keeps its last heading.
    /// </summary>
    void UpdatePitchforkAngle()
    {
        for (int i = 0; i < m_pitchforkList.Count; ++i)
        {
            Rigidbody2D rigidbody = m_pitchforkList[i].GetComponent<Rigidbody2D>();
            if (rigidbody != null)
            {
                m_pitchforkList[i].transform.right = rigidbody.velocity.normalized;
            }
        }
    }

    /// <summary>
    /// Finds the initial velocity that reaches the target in delta = 2 s under Physics2D.gravity:
    /// vx = dx/t and vy = dy/t − g·t/2. For dx = −20, dy = −20 and g = −9.81, this gives (−10,
    /// −0.19). Applied as an impulse, it equals that velocity only for a body of mass 1 and gravity
    /// scale 1.
    /// </summary>
    Vector2 GetForceForThrow(Vector3 source, Vector3 target)
    {
        Vector3 direction = target - source;
        Vector3 gravity = Physics2D.gravity;

        Vector2 newForce = new Vector2();

        float delta = 2f;

        newForce.x = direction.x / (delta);
        newForce.y = direction.y / (delta) - (gravity.y / 2 * delta);

        return newForce;
    }
    void OnDestroy()
    {
        StopAllCoroutines();
        m_text.Destroy();
    }
}
