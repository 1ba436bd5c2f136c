/*
 * Plays a finishing sequence in which the ragdoll is marked as caught in a web and its torso
 * sprites and number are hidden after two seconds. A spider fades in beside the ragdoll once its
 * main body rests low in the scene. UpdateShow places and orients the spider and light once, damps
 * the body, raises the spider's alpha over m_showTime and triggers the kill animation.
 * SpideralityAnim's EndAnim then calls BreakRagdoll, which slows the game, scatters blood, flings
 * the torso parts away from the spider and spawns small spiders. After the spider is fully shown,
 * ShowWord fades in m_web on a side chosen from the spider's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spiderality : MonoBehaviour
{
    [SerializeField]
    GameObject m_spider = null;
    [SerializeField]
    GameObject m_web = null;
    [SerializeField]
    GameObject m_spiderPref = null;
    [SerializeField]
    GameObject m_particlesPref = null;
    [SerializeField]
    GameObject m_light = null;
    [SerializeField]
    float m_showTime = 2f;
    [SerializeField]
    float m_showWordTime = 0.1f;

    bool m_needShowWord;
    bool m_needHideWeb;
    bool m_showed;
    Animator m_animator;
    List<SpideralitySpider> m_spiders = new List<SpideralitySpider>();
    Rigidbody2D m_mainPart;
    bool m_posSet;
    /// <summary>
    /// Shared fade value. It first drives the spider's fade-in, then ShowWord resets it to 0 and
    /// reuses it for m_web.
    /// </summary>
    float m_alpha;
    bool m_killPlaying;
    Ragdoll m_ragdoll;
    RagdollPart m_part0;
    RagdollPart m_part1;
    RagdollPart m_part2;

    // Start is called before the first frame update
    void Start()
    {
        // The web and the spider both start fully transparent, and the web stays inactive until
        // ShowWord.
        HandyFunctions.SetAlphaRecursevly(m_web, 0f);
        m_web.SetActive(false);

        m_animator = m_spider.GetComponentInChildren<Animator>();

        m_mainPart = Game.instance.GetRagdoll().mainBody.GetComponent<Rigidbody2D>();
        HandyFunctions.SetAlphaRecursevly(m_spider, 0f);

        m_ragdoll = Game.instance.GetRagdoll();
        m_part0 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);
        m_part1 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_1);
        m_part2 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_2);

        m_part0.inWeb = true;
        m_part1.inWeb = true;
        m_part2.inWeb = true;

        StartCoroutine(HideBody());

        GameObject.Find("DecalManager").GetComponent<DecalManager>().HideCenterBlood();
    }

    void Update()
    {
        UpdateShow();
        UpdateShowWord();
    }

    void UpdateShowWord()
    {
        if(m_needShowWord)
        {
            m_alpha += Time.deltaTime * 5f;
            if(m_alpha >= 1f)
            {
                m_alpha = 1f;
                m_needShowWord = false;
            }

            HandyFunctions.SetAlphaRecursevly(m_web, m_alpha);
        }
    }

    void UpdateShow()
    {
        if(m_showed)
        {
            return;
        }

        // The threshold is −(400 · 0.5) · 0.017 = −3.4 world units. The spider advances only while
        // the main body is below that line and moving slower than 0.05.
        if (m_mainPart.position.y < -(400.0f * 0.5f) * 0.017f)
        {
            if (m_mainPart.velocity.magnitude < 0.05f)
            {
                // Runs once, on the first qualifying frame. The spider is placed at the body's x
                // with y = 0 and is mirrored when x > 0, and the light copies that mirroring.
                if(!m_posSet)
                {
                    m_posSet = true;
                    Vector3 pos = Vector3.zero;
                    pos.x = m_mainPart.position.x;
                    m_spider.transform.position = pos;

                    if (pos.x > 0f)
                    {
                        m_spider.transform.localScale = new Vector3(-1f, 1f, 1f);
                    }
                    else
                    {
                        m_spider.transform.localScale = new Vector3(1f, 1f, 1f);
                    }

                    m_light.transform.localScale = m_spider.transform.localScale;

                    m_light.GetComponent<Animator>().SetTrigger("go");
                    m_needHideWeb = true;

                    m_part0.ResetTimeInWeb();
                    m_part1.ResetTimeInWeb();
                    m_part2.ResetTimeInWeb();

                    StartCoroutine(CreateWebParticles(m_part0));
                    StartCoroutine(CreateWebParticles(m_part1));
                    StartCoroutine(CreateWebParticles(m_part2));

                    AudioSource source = transform.Find("spider/spider_anim/head_main/audioSource").GetComponent<AudioSource>();
                    SoundManager.PlaySoundWeapon(source, WeaponSoundType.SPIDER_BREATH, 1f, false, false);
                }

                // Halves the body's velocity on each qualifying frame. If the body rises or speeds
                // up again, the fade pauses but is not reset.
                Vector2 speed = m_mainPart.velocity;
                speed *= 0.5f;
                m_mainPart.velocity = speed;

                // Alpha rises by 1/m_showTime per second. With the default of 2 s, the kill
                // animation starts after about 0.6 s of qualifying frames, the fade completes at 2
                // s, and ShowWord begins 1 s later.
                m_alpha += (1f / m_showTime) * Time.deltaTime;

                if(!m_killPlaying && m_alpha > 0.3f)
                {
                    m_killPlaying = true;
                    m_animator.SetTrigger("kill");
                }

                if (m_alpha >= 1f)
                {
                    m_alpha = 1f;
                    m_showed = true;
                    StartCoroutine(ShowWord(1f));
                }

                HandyFunctions.SetAlphaRecursevly(m_spider, m_alpha);
            }
        }
    }

    public void BreakRagdoll()
    {
        // Slows the game to 0.25 and restores normal speed through ReturnTime after a 0.3 s wait.
        Game.instance.SetSpeed(0.25f);
        StartCoroutine(ReturnTime(0.3f));

        float force = 0.7f;

        m_ragdoll.BreakApart();

        for (int i = 0; i < 10; ++i)
        {
            // Spawns ten blood decals at the middle torso part.
            DecalManager.instance.SpawnAllBlood(null, m_part1.transform.position, Quaternion.Euler(0f, 0f, Random.Range(-45, 45)) * Vector3.up, 1f, true, true);
        }

        // Each part is pushed along (x, 1) normalized with magnitude 0.7, and x is negated when
        // the part lies left of the spider, so parts fly away from it. For x = 0.5, the impulse is
        // about (0.31, 0.63). The spin is 500–999 and is made negative when x is positive.
        Vector3 forcedir = new Vector2(Random.Range(1f, 0f), 1f);
        if (m_part0.transform.position.x < m_spider.transform.position.x)
        {
            forcedir.x *= -1;
        }
        m_part0.SetImpuls((forcedir.normalized) * force);

        m_part0.rigidbody.angularVelocity = Random.Range(500, 1000);
        if (forcedir.x > 0)
        {
            m_part0.rigidbody.angularVelocity *= -1;
        }

        forcedir = new Vector2(Random.Range(1f, 0f), 1f);
        if (m_part1.transform.position.x < m_spider.transform.position.x)
        {
            forcedir.x *= -1;
        }
        m_part1.SetImpuls((forcedir.normalized) * force);

        m_part1.rigidbody.angularVelocity = Random.Range(500, 1000);
        if (forcedir.x > 0)
        {
            m_part1.rigidbody.angularVelocity *= -1;
        }

        forcedir = new Vector2(Random.Range(1f, 0f), 1f);
        if (m_part2.transform.position.x < m_spider.transform.position.x)
        {
            forcedir.x *= -1;
        }
        m_part2.SetImpuls((forcedir.normalized) * force);

        m_part2.rigidbody.angularVelocity = Random.Range(500, 1000);
        if (forcedir.x > 0)
        {
            m_part2.rigidbody.angularVelocity *= -1;
        }

        StartCoroutine(CreateSpiders());
    }

    IEnumerator CreateWebParticles(RagdollPart part)
    {
        // Four seconds after the spider is placed, each part gets two particle bursts within ±0.2
        // of its position.
        yield return new WaitForSeconds(4f);

        for (int j = 0; j < 2; ++j)
        {
            GameObject particles = Instantiate(m_particlesPref);
            Vector3 pos = part.GetPosition();
            pos.x += Random.Range(-0.2f, 0.2f);
            pos.y += Random.Range(-0.2f, 0.2f);
            particles.transform.position = pos;
        }
    }

    IEnumerator ShowWord(float time)
    {
        yield return new WaitForSeconds(time);
        m_needShowWord = true;
        m_alpha = 0f;
        m_web.SetActive(true);

        FatalitySound.PlayFatalitySound(FatalitySoundType.SHOTGUNALITY_SHOW_TEXT, null, 1f, true, 1f);
        FatalityName.instance.PlayFatalityName(64);

        // Exactly one side is chosen. When the spider is within 5 units of center, the word goes
        // on the spider's side; otherwise it goes on the opposite side, and x = 0 counts as right.
        // For a spider at x = 3, the word goes to (6, 0.55) tilted −85°. For a spider at x = 7, it
        // goes to (−6, 0.55).
        bool left = false;
        bool right = false;
        float posX = m_spider.transform.position.x;
        if(m_spider.transform.localScale.x < 0f)
        {
            if(posX > 0f && posX < 5f)
            {
                right = true;
            }
            else
            {
                left = true;
            }
        }
        else
        {
            if(posX < 0f && posX > -5f)
            {
                left = true;
            }
            else
            {
                right = true;
            }
        }

        if (left)
        {
            m_web.transform.position = new Vector3(-6f, 0.55f, 0f);
        }

        if (right)
        {
            m_web.transform.position = new Vector3(6f, 0.55f, 0f);
            m_web.transform.eulerAngles = new Vector3(0f, 0f, -85f);
        }
    }

    IEnumerator CreateSpiders()
    {
        // Ten spiders, each placed at a randomly chosen torso part (Random.Range(0, 3) gives 0, 1
        // or 2), spawned 0.01–0.05 s apart.
        int count = 10;

        for(int i = 0; i < count; ++i)
        {
            GameObject spider = Instantiate(m_spiderPref);
            int rand = Random.Range(0, 3);
            if(rand == 0)
            {
                spider.transform.position = m_part0.GetPosition();
            }
            else if(rand == 1)
            {
                spider.transform.position = m_part1.GetPosition();
            }
            else
            {
                spider.transform.position = m_part2.GetPosition();
            }

            yield return new WaitForSeconds(Random.Range(0.01f, 0.05f));
        }
    }

    IEnumerator ReturnTime(float timeOffset)
    {
        yield return new WaitForSeconds(timeOffset);
        Game.instance.SetSpeed(1f);
    }

    IEnumerator HideBody()
    {
        yield return new WaitForSeconds(2f);
        m_part0.HideSprite();
        m_part1.HideSprite();
        m_part2.HideSprite();

        m_ragdoll.HideNumber();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Becomes true once the spider has been placed in UpdateShow.
    /// </summary>
    public bool needHideWeb
    {
        get { return m_needHideWeb; }
    }
}
