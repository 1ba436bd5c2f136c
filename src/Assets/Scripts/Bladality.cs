/*
 * Plays a finishing effect on the game's ragdoll. Start zeroes and freezes three body parts and
 * moves this object to the middle part's x. After 2.85 s BreakBody breaks the ragdoll apart, frees
 * the parts and throws them, then spawns blood and, 0.2 s later, the name text. StartSpawnBlood,
 * called from outside, turns on blood bursts in Update and starts a timed run of hit sounds;
 * BreakBody turns the bursts off again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bladality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_text;
    [SerializeField]
    private GameObject m_blood;
    [SerializeField]
    private GameObject m_bloodBack;
    private RagdollPart m_body0;
    private RagdollPart m_body1;
    private RagdollPart m_body2;
    private Ragdoll m_ragdoll;
    private DecalManager m_bloodManager;
    private bool m_spawnBlood;
    /// <summary>
    /// Seconds between blood bursts; at 60 frames per second each frame (about 0.0167 s) exceeds
    /// it, so every frame while active spawns bursts.
    /// </summary>
    private float m_maxWaitTime = 0.01f;
    private float m_waitTime;
    protected AudioSource _audioSource;
    private const float WAVE_TIMEOUT = 0.1f;
    private const float DELAY_HIT_TIMEOUT = 0.72f;

    private void Start()
    {
        
        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();

        m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();

        m_body0 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);
        m_body1 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_1);
        m_body2 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_2);

        // Motion is cleared before the parts become kinematic, so they hold still until BreakBody
        // frees them.
        m_body0.rigidbody.velocity = Vector2.zero;
        m_body0.rigidbody.angularVelocity = 0;

        m_body1.rigidbody.velocity = Vector2.zero;
        m_body1.rigidbody.angularVelocity = 0;

        m_body2.rigidbody.velocity = Vector2.zero;
        m_body2.rigidbody.angularVelocity = 0;

        m_body0.rigidbody.isKinematic = true;
        m_body1.rigidbody.isKinematic = true;
        m_body2.rigidbody.isKinematic = true;
        
        transform.position = new Vector3(m_body1.rigidbody.position.x, 0, 0);

        StartCoroutine(BreakBody());

        _audioSource = gameObject.GetComponent<AudioSource>();
        FatalitySound.PlayFatalitySound(FatalitySoundType.BLADEALIY_SHOW);
    }

    void Update()
    {
        if (!m_spawnBlood)
        {
            return;
        }

        m_waitTime += Time.deltaTime;

        if (m_waitTime > m_maxWaitTime)
        {
            m_waitTime = 0;
            m_ragdoll.ShadeForBuletality();

            // The integer Range excludes the top, so rand is 1 to 99: 51 to 99 sends blood upward,
            // 1 to 50 downward.
            int rand = Random.Range(1, 100);
            Vector3 direction = new Vector3(-1, 0, 0);

            if (rand > 50)
            {
                direction.y = 0.5f;
            }
            else
            {
                direction.y = -0.5f;
            }

            Vector3 pos = new Vector3();
            pos += m_ragdoll.GetPos();
            pos.x += Random.Range(-0.2f, 0.2f);
            // Both bounds are 0.2, so y always rises by exactly 0.2.
            pos.y += Random.Range(0.2f, 0.2f);

            m_bloodManager.SpawnAllBlood(null, pos, direction, Random.Range(0.8f, 1f), true, false);


            pos = new Vector3();
            pos += m_ragdoll.GetPos();
            pos.x += Random.Range(-0.2f, 0.2f);
            pos.y += Random.Range(0.2f, 0.2f);

            m_bloodManager.SpawnAllBlood(null, pos, direction, Random.Range(0.8f, 1f), true, false);
        }
    }

    private IEnumerator BreakBody()
    {
        yield return new WaitForSeconds(2.85f);
        m_body0.transform.parent = GameObject.Find("ragdoll").transform.Find("body").transform;
        m_body1.transform.parent = GameObject.Find("ragdoll").transform.Find("body").transform;
        m_body2.transform.parent = GameObject.Find("ragdoll").transform.Find("body").transform;
        GameObject.Find("Game").GetComponent<Game>().GetRagdoll().BreakApart();
        m_body0.rigidbody.isKinematic = false;
        m_body1.rigidbody.isKinematic = false;
        m_body2.rigidbody.isKinematic = false;

        // With speed 5, body0 flies left by 1 to 2.5 and up by 2.5 to 5, body1 right by 1 to 2.5
        // and up the same, body2 nearly straight up by 0.5 to 1.
        float speed = 5;

        m_body0.SetImpuls(new Vector2(Random.Range(-0.5f, -0.2f) * speed, Random.Range(0.5f, 1f) * speed));
        m_body1.SetImpuls(new Vector2(Random.Range(0.2f, 0.5f) * speed, Random.Range(0.5f, 1f) * speed));
        m_body2.SetImpuls(new Vector2(Random.Range(-0.1f, 0.1f) * speed, Random.Range(0.1f, 0.2f) * speed));


        GameObject blood = Instantiate(m_blood);
        blood.transform.position = m_body1.rigidbody.position;
        blood.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        StartCoroutine(CreateText());

        // Ends the bursts begun by StartSpawnBlood.
        m_spawnBlood = false;
    }

    private IEnumerator CreateText()
    {
        yield return new WaitForSeconds(0.2f);
        GameObject text = Instantiate(m_text);
        text.transform.position = Vector3.zero;
        FatalityName.instance.PlayFatalityName(WeaponManager.WEAPON_FIREAXE);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BLADEALIY_TEXT);
    }

    public void StartSpawnBlood()
    {
        m_spawnBlood = true;
        FatalitySound.PlayFatalitySound(FatalitySoundType.BLADEALIY_HIT_1, _audioSource);
        StartCoroutine(StartNextHit());
    }

    private IEnumerator StartNextHit()
    {
        // Measured from StartSpawnBlood: swing at 0.72 s, hit 2 at 0.82, swing at 1.54, hit 3 at
        // 1.64, swing at 2.36, hit 3 again at 2.46.
        yield return new WaitForSeconds(DELAY_HIT_TIMEOUT);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BLADEALIY_WAVE, _audioSource);
        yield return new WaitForSeconds(WAVE_TIMEOUT);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BLADEALIY_HIT_2, _audioSource);
        yield return new WaitForSeconds(DELAY_HIT_TIMEOUT);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BLADEALIY_WAVE, _audioSource);
        yield return new WaitForSeconds(WAVE_TIMEOUT);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BLADEALIY_HIT_3, _audioSource);
        yield return new WaitForSeconds(DELAY_HIT_TIMEOUT);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BLADEALIY_WAVE, _audioSource);
        yield return new WaitForSeconds(WAVE_TIMEOUT);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BLADEALIY_HIT_3, _audioSource);
    }

    private void OnDestroy()
    {
        // Stops the break and sound sequences so they do not touch the parts after this object is
        // gone.
        StopAllCoroutines();
    }
}
