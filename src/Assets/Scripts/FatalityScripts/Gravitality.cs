/*
 * Runs the gravity-gun fatality. Start breaks the ragdoll apart and stops the three body parts in
 * zero gravity, then shows the text after 2 s. SetWeapon stores the gun in a static field and
 * starts its wave. Each GravitalityWave trigger calls Tear, which launches the next body part away
 * from the gun with a spin and lets it bleed for 1 s. The third tear shuts the wave off. Update
 * sprays blood from every bleeding part, and OnDestroy returns the gun's animators and wave
 * children to rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Gravitality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_text;

    private Ragdoll m_ragdoll;
    private RagdollPart m_body0;
    private RagdollPart m_body1;
    private RagdollPart m_body2;
    /// <summary>
    /// Parts that are bleeding now; StopBlood removes each one 1 s after its tear.
    /// </summary>
    private List<RagdollPart> m_arrList = new List<RagdollPart>();
    /// <summary>
    /// Seconds between blood sprays.
    /// </summary>
    private float m_maxWaitTime = 0.05f;
    private float m_waitTime = 0f;
    /// <summary>
    /// Number of parts torn so far, from 0 to 3; it also picks which part the next Tear launches.
    /// </summary>
    private int m_countTearBody = 0;
    private List<GameObject> m_arrWords = new List<GameObject>();
    private bool _fistFlesh = true;
    private DecalManager m_bloodManager;
    private bool m_isStop = false;
    /// <summary>
    /// Static, so it is shared by all instances; SetWeapon must run before Tear or OnDestroy reads
    /// it.
    /// </summary>
    private static GameObject m_weapon = null;

    void Start()
    {
        m_ragdoll = Game.instance.GetRagdoll();
        m_bloodManager = Game.instance.decalManager;
        // The ragdoll is broken apart first; then gravity and all motion are cleared, so the three
        // body parts hang still until torn.
        m_ragdoll.BreakApart();
        m_body0 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);
        m_body1 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_1);
        m_body2 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_2);
        m_body0.rigidbody.gravityScale = 0f;
        m_body1.rigidbody.gravityScale = 0f;
        m_body2.rigidbody.gravityScale = 0f;
        m_body0.rigidbody.velocity = Vector2.zero;
        m_body1.rigidbody.velocity = Vector2.zero;
        m_body2.rigidbody.velocity = Vector2.zero;
        m_body0.rigidbody.angularVelocity = 0f;
        m_body1.rigidbody.angularVelocity = 0f;
        m_body2.rigidbody.angularVelocity = 0f;
        StartCoroutine(CreateText());

        FatalitySound.PlayFatalitySound(FatalitySoundType.GRAVITALITY_SHOW, null, 1f, true);
    }

    public void SetWeapon(GameObject _weapon)
    {
        m_weapon = _weapon;
        BaseWeapon.SetLayerRecursively(m_weapon, "fatality");
        m_weapon.transform.Find("gravity_gun_animation").gameObject.GetComponent<Animator>().SetTrigger("attack");
        Transform wav = m_weapon.transform.Find("gravity_gun_animation").Find("gravity_wave_new").Find("gravity_wav_animation");
        wav.gameObject.GetComponent<Animator>().enabled = true;
        wav.gameObject.GetComponent<Animator>().Play("gravitality_wave");
        wav.Find("gravity_wav").Find("sensor").gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        m_weapon.transform.Find("gravity_gun_animation").Find("gravity_wave_new").gameObject.SetActive(false);
        // The third tear has already sent stopAttack, so it is not sent twice.
        if (!m_isStop)
        {
            m_weapon.transform.Find("gravity_gun_animation").gameObject.GetComponent<Animator>().SetTrigger("stopAttack");
        }
        Transform wav = m_weapon.transform.Find("gravity_gun_animation").Find("gravity_wave_new").Find("gravity_wav_animation");
        wav.Find("gravity_wav").Find("sensor").gameObject.SetActive(false);
        // Shows the three extra wave children and clears isWork while the animator is briefly
        // enabled, then disables it again.
        wav.Find("gravity_wav (1)").gameObject.SetActive(true);
        wav.Find("gravity_wav (2)").gameObject.SetActive(true);
        wav.Find("gravity_wav (3)").gameObject.SetActive(true);
        wav.gameObject.GetComponent<Animator>().enabled = true;
        wav.gameObject.GetComponent<Animator>().SetBool("isWork", false);
        wav.gameObject.GetComponent<Animator>().enabled = false;
        m_weapon = null;
        StopAllCoroutines();
    }

    void Update()
    {
        if(m_arrList.Count > 0)
        {
            // Time adds up only while something bleeds; each time it passes 0.05 s, every listed
            // part sprays once and the timer restarts.
            m_waitTime += Time.deltaTime;
            if(m_waitTime > m_maxWaitTime)
            {
                for(int i = 0; i < m_arrList.Count; i++)
                {
                    SpawnBlood(m_arrList[i].gameObject);
                }
                m_waitTime = 0f;
            }
        }
    }

    private void SpawnBlood(GameObject _body)
    {
        // The int Range excludes 100, giving 1..99: 51..99 tilt the spray up and 1..50 tilt it
        // down, while x always points left.
        int plus = Random.Range(1, 100);
        Vector3 dir = new Vector3(-1f, 0f, 0f);

        if (plus > 50)
        {
            dir.y = 0.5f;
        }
        else
        {
            dir.y = -0.5f;
        }

        Vector3 pos = new Vector3();
        pos += _body.transform.position;
        pos.x += Random.Range(-0.2f, 0.2f);
        pos.y += Random.Range(-0.2f, 0.2f);

        m_bloodManager.SpawnAllBlood(null, pos, dir, Random.Range(0.8f, 1f), true, true);
    }

    private IEnumerator StopBlood(RagdollPart _body)
    {
        yield return new WaitForSeconds(1f);
        m_arrList.Remove(_body);
    }

    public void Tear()
    {
        // After all three parts are torn, further calls do nothing.
        if (m_countTearBody >= 3)
        {
            return;
        }
        m_countTearBody++;
        RagdollPart body = null;
        // Parts are launched in the order body0, body1, body2; the third also stops the wave and
        // the gun attack.
        switch (m_countTearBody)
        {
            case 1:
                body = m_body0;
                break;
            case 2:
                body = m_body1;
                break;
            case 3:
                body = m_body2;
                Transform animObj = m_weapon.transform.Find("gravity_gun_animation").Find("gravity_wave_new").Find("gravity_wav_animation");
                animObj.gameObject.GetComponent<Animator>().Play("gravity_wave_off");
                m_weapon.transform.Find("gravity_gun_animation").gameObject.GetComponent<Animator>().SetTrigger("stopAttack");
                m_weapon.transform.Find("gravity_gun_animation").Find("gravity_wave_new").gameObject.SetActive(false);
                m_isStop = true;
                break;
        }
        m_arrList.Add(body);
        StartCoroutine(StopBlood(body));
        // The impulse has length 2 and points from the gun to the part; the spin is an int from
        // 500 to 999.
        Vector3 dir = body.transform.position - m_weapon.transform.position;
        dir.Normalize();
        body.SetImpuls(dir * 2f);
        body.rigidbody.angularVelocity = Random.Range(500, 1000);
        // The flesh sounds alternate 1, 2, 1 across the three tears.
        if(_fistFlesh)
        {
            FatalitySound.PlayFatalitySound(FatalitySoundType.GRAVITALITY_FLESH_1, m_ragdoll.audioSourceMain, 1f, true);
            _fistFlesh = false;
        }
        else
        {
            FatalitySound.PlayFatalitySound(FatalitySoundType.GRAVITALITY_FLESH_2, m_ragdoll.audioSourceMain, 1f, true);
            _fistFlesh = true;
        }
    }

    private IEnumerator CreateText()
    {
        // Every child of the text becomes a word; each needs a Rigidbody2D for the kick below.
        yield return new WaitForSeconds(2f);
        GameObject text = (GameObject)Instantiate(m_text);
        text.transform.position = new Vector3(0f, 0f);
        FatalityName.instance.PlayFatalityName(7);
        FatalitySound.PlayFatalitySound(FatalitySoundType.GRAVITALITY_TEXT, null, 1f, true);
        for (int i = 0; i < text.transform.childCount; i++)
        {
            m_arrWords.Add(text.transform.GetChild(i).gameObject);
        }
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < m_arrWords.Count; i++)
        {
            // Each word gets a random impulse of up to 0.2 per axis and a spin from -100 to 99.
            m_arrWords[i].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f)), ForceMode2D.Impulse);
            m_arrWords[i].GetComponent<Rigidbody2D>().angularVelocity = Random.Range(-100, 100);
        }
    }

    private IEnumerator TextOntrigger()
    {
        yield return new WaitForSeconds(3f);
        for (int i = 0; i < m_arrWords.Count; i++)
        {
            m_arrWords[i].GetComponent<BoxCollider2D>().isTrigger = false;
        }
    }
}
