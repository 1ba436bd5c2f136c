/*
 * An ice spike that damages and briefly pins player ragdoll parts touching its trigger, pops
 * balloons, and then either breaks or plays a hide animation. Init passes in damage and weapon
 * type and raises a shared mask counter, which OnDestroy lowers again. Each hit raises the part's
 * Rigidbody2D drag and stores the part with a 2 s timer in two parallel lists. UpdateHold or a
 * teardown restores the drag through HoldOff. After 10 s the animator's hide trigger fires, while
 * a second hit breaks the spike at once with particles and sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class FrostOnWall : MonoBehaviour
{
    public GameObject m_particlesPrefab;

    [SerializeField]
    Animator m_animator;
    float m_currentTimeWork;
    float m_maxTimeWork = 10f;
    int m_currentActivationCount;
    int m_maxActivationCount = 2;
    float m_currentDelay;
    float m_delay = 0.3f;
    bool m_canFreez = true;
    bool m_isDissappearing;
    AudioSource m_audioSource;
    List<ParticleSystem> m_particles = new List<ParticleSystem>();
    List<RagdollPart> m_parts = new List<RagdollPart>();
    List<float> m_partsTime = new List<float>();
    float m_damage;
    int m_weaponType;
    float m_holdTime=2f;
    // Use this for initialization
    void Start()
    {
        // Picks a uniform random size between 0.6 and 0.8 on x and y, and keeps z at 1.
        float scl = UnityEngine.Random.Range(.6f, .8f);
        transform.localScale = new Vector3(scl,scl,1f);
        m_animator = GetComponent<Animator>();
        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
    }

    public void Init(float damage, int weaponType)
    {
        m_damage = damage;
        m_weaponType = weaponType;

        // This static count is shared by all spikes. Each Init adds one, and OnDestroy removes one
        // without going below zero.
        MaskManager.needMask++;
        MaskManager mask = GameObject.Find("MaskManager").GetComponent<MaskManager>();
        mask.NeedGenerateMask();
    }
    // Update is called once per frame
    void Update()
    {
        UpdateDestroy();
        UpdateCanFreez();
        UpdateHold();
    }

    void UpdateDestroy()
    {
        m_currentTimeWork += Time.deltaTime;
        // The flag makes the hide trigger and the release of held parts happen only once, although
        // the timer keeps running.
        if (!m_isDissappearing)
            if (m_currentTimeWork >= m_maxTimeWork)
            {
                m_animator.SetTrigger("hide");
                m_isDissappearing = true;
                m_parts.ForEach(x => HoldOff(x));
                m_parts.Clear();
                m_partsTime.Clear();
            }
    }

    public void DestroySpike()
    {
        _DestroySpikeNow(false);
    }

    /// <summary>
    /// Called with true only after the second hit. That spawns the break effect at the particle_pos
    /// child, facing the same way as the spike, and counts toward Achievement291.
    /// </summary>
    public void _DestroySpikeNow(bool createParticle)
    {
        Dragon.DestroyParticleOnWall(gameObject);
        if (createParticle)
        {
            GameObject ga = Instantiate(m_particlesPrefab, transform.Find("particle_pos").position, new Quaternion());
            ga.transform.eulerAngles = transform.eulerAngles;

            Achievement291.Progress();
        }
    }

    void UpdateCanFreez()
    {
        if (!m_canFreez)
        {
            m_currentDelay += Time.deltaTime;
            if (m_currentDelay >= m_delay)
            {
                m_canFreez = true;
                m_currentDelay = 0f;
            }
        }
    }

    private void OnDestroy()
    {
        if (MaskManager.needMask > 0)
            MaskManager.needMask--;

        DestroySpike();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Balloons are popped on any contact, regardless of cooldown or hit count. The HM_Balloon
        // is looked up two levels above the collider.
        if (collision.gameObject.tag == "baloon")
            collision.gameObject.transform.parent.parent.GetComponent<HM_Balloon>().Pop();

        if (m_canFreez)
        {
            if (collision.tag == "Player")
            {
                if (!collision.gameObject.GetComponent<RagdollPart>().isDead)
                {
                    m_canFreez = false;
                    m_currentActivationCount++;
                    RagdollPart rp = collision.GetComponent<RagdollPart>();
                    Game.instance.GetRagdoll().DealDamage(collision.GetComponent<RagdollPart>().GetPartType(), m_damage, m_weaponType, Vector2.zero);
                    SoundManager.PlaySpikeAttack(m_audioSource, .4f);

                    // Blood is sprayed along the spike's local x axis, expressed in world space.
                    DecalManager.instance.SpawnAllBlood(rp,rp.transform.position, transform.TransformVector(new Vector3(1f,0)), Random.Range(0.5f, 0.6f), true);
                    // Drag is added to rather than set, so a part at 0 ends up at 200. Its timer
                    // entry shares the part's index in m_partsTime.
                    rp.GetComponent<Rigidbody2D>().drag += 200f;
                    rp.GetComponent<Rigidbody2D>().angularDrag = 20f;
                    m_parts.Add(rp);
                    m_partsTime.Add(m_holdTime);
                    if (m_currentActivationCount >= m_maxActivationCount)
                    {
                        // The audio source is unparented and set to destroy itself after 3 s, so
                        // the ice-break sound keeps playing after the spike is gone.
                        m_audioSource.transform.parent = null;
                        m_audioSource.GetComponent<SelfDestroyAudioSource>().Init(3f);
                        SoundManager.PlayIceBreak(m_audioSource,.6f);
                        m_parts.ForEach(x => HoldOff(x));
                        m_parts.Clear();
                        m_partsTime.Clear();
                        _DestroySpikeNow(true);
                    }

                    Achievement194.Progress();
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            RagdollPart rp = collision.GetComponent<RagdollPart>();
            // Undoes the 200 added on entry. If HoldOff has already reset drag to 0, nothing is
            // subtracted.
            if(rp.GetComponent<Rigidbody2D>().drag>0) rp.GetComponent<Rigidbody2D>().drag -= 200f;
            if (rp.GetComponent<Rigidbody2D>().angularDrag > 0.05f)
                rp.GetComponent<Rigidbody2D>().angularDrag = 0.05f;
        }
    }

    void UpdateHold()
    {
        for (int i = 0; i < m_parts.Count; i++)
        {
            // For example, a part pinned with 2 s is released on the first frame its remaining
            // time reaches 0 or below.
            m_partsTime[i] -= Time.deltaTime;
            if(m_partsTime[i]<=0)
            {
                HoldOff(m_parts[i]);
                m_parts.RemoveAt(i);
                m_partsTime.RemoveAt(i);
                // Stepping back keeps the entry that shifted into index i from being skipped.
                i--;
            }
        }
    }

    void HoldOff(RagdollPart part)
    {
        // Restores drag to 0 and angularDrag to 0.05, the same angularDrag value OnTriggerExit2D
        // clamps to.
        part.GetComponent<Rigidbody2D>().drag = 0;
        part.GetComponent<Rigidbody2D>().angularDrag = 0.05f;
    }

    #region custom functions
    public void StartDisappear()
    {
        // Pushing the time past the 10 s limit makes the next UpdateDestroy start the hide
        // animation and release the held parts.
        m_currentTimeWork = m_maxTimeWork + 1;
    }

    public bool isDisappearing
    {
        get
        {
            return m_isDissappearing;
        }
    }
    #endregion
}
