/*
 * Runs the black hole finishing sequence on the game's ragdoll. Start parks the object on the
 * ragdoll, stops the three body parts and makes them weightless, then starts the fatality and idle
 * sounds. An animation drives StartTear and then EndTear through the relay on a child object.
 * EndTear breaks the ragdoll apart, flings the parts, briefly slows the game, spawns the text and
 * sprays blood. Start must run before either tear call, because it caches the parts those calls
 * use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Blackholeality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_text;
    /// <summary>
    /// Cached in Start and reused by every later call.
    /// </summary>
    private Ragdoll m_ragdoll;
    private RagdollPart m_body0;
    private RagdollPart m_body1;
    private RagdollPart m_body2;
    protected AudioSource _audioSource;
    private DecalManager m_bloodManager;
    private const bool DOTA_VERSION_SOUNDS = true;

    private void Start()
    {

        m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
        transform.position = m_ragdoll.GetPos();

        m_body0 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);
        m_body1 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_1);
        m_body2 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_2);

        // With velocity zeroed and gravity off, the three parts hang at the black hole instead of
        // falling.
        m_body0.rigidbody.velocity = Vector2.zero;
        m_body1.rigidbody.velocity = Vector2.zero;
        m_body2.rigidbody.velocity = Vector2.zero;

        m_body0.rigidbody.gravityScale = 0f;
        m_body1.rigidbody.gravityScale = 0f;
        m_body2.rigidbody.gravityScale = 0f;

        // Angular drag of 2 makes any leftover spin die out while the parts float.
        m_body0.rigidbody.angularDrag = 2f;
        m_body1.rigidbody.angularDrag = 2f;
        m_body2.rigidbody.angularDrag = 2f;

        m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();

        _audioSource = gameObject.GetComponent<AudioSource>();
        FatalitySound.PlayFatalitySound(FatalitySoundType.BLACKHOLE_DOTA, null, 0.15f);
        FatalitySound.SetIdleSound(_audioSource, FatalitySoundType.BLACKHOLEALITY_IDLE, 0.5f, false);
        GameObject.Find("DecalManager").GetComponent<DecalManager>().HideAllCenterBlood();
    }

    public void StartTear()
    {
        // Spin is cleared at the moment of tearing, so the parts split from a still pose.
        m_body0.rigidbody.angularVelocity = 0f;
        m_body1.rigidbody.angularVelocity = 0f;
        m_body2.rigidbody.angularVelocity = 0f;

        FatalitySound.PlayFatalitySound(FatalitySoundType.BLACKHOLEALITY_FLESH, m_ragdoll.audioSourceMain);
    }

    public void EndTear()
    {
        m_ragdoll.BreakApart();
        // Impulses of -1, 0.5 and 1 on x push the three pieces apart sideways: one left, two right
        // at different strengths.
        m_body0.rigidbody.AddForce(new Vector2(-1, 0), ForceMode2D.Impulse);
        m_body1.rigidbody.AddForce(new Vector2(0.5f, 0), ForceMode2D.Impulse);
        m_body2.rigidbody.AddForce(new Vector2(1, 0), ForceMode2D.Impulse);
        
        // Gravity comes back so the separated pieces fall.
        m_body0.rigidbody.gravityScale = 1f;
        m_body1.rigidbody.gravityScale = 1f;
        m_body2.rigidbody.gravityScale = 1f;
        // Speed 0.3 gives a short slow-motion beat, which ResetTime ends by restoring speed 1.
        Game.instance.SetSpeed(0.3f);
        StartCoroutine(ResetTime());

        CreatText();

        // Ten separate sprays, each with its own random offset and direction.
        for (int i = 0; i < 10; i++)
        {
            SpawnBlood();
        }
    }

    private IEnumerator ResetTime()
    {
        yield return new WaitForSeconds(0.2f);
        Game.instance.SetSpeed(1f);
    }

    private void CreatText()
    {
        GameObject text = Instantiate(m_text);
        text.transform.position = Vector3.zero;
        StartCoroutine(PlayTextShowSound());
    }

    private IEnumerator PlayTextShowSound()
    {
        // The delay lets the text object appear before its sound and the fatality name play.
        yield return new WaitForSeconds(1.2f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BLACKHOLEALITY_TEXT);
        FatalityName.instance.PlayFatalityName(WeaponManager.WEAPON_BLACK_HOLE);
    }

    private void OnDestroy()
    {
        // Stops the pending speed reset and text sound if the object is destroyed early.
        StopAllCoroutines();
    }

    private void SpawnBlood()
    {
        // Random.Range with ints excludes the upper bound, so rand is 1 to 99; values 51 to 99
        // tilt the spray up and 1 to 50 tilt it down.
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
        // Jitter of up to 0.2 on x and y keeps the ten sprays from landing on one spot.
        pos.x += Random.Range(-0.2f, 0.2f);
        pos.y += Random.Range(-0.2f, 0.2f);

        m_bloodManager.SpawnAllBlood(null, pos, direction, 1, false, true);
    }
}
