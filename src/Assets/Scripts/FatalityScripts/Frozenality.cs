/*
 * Runs the freezing fatality. Start places this object below the ragdoll, slows the game to 0.4
 * and damps three ragdoll parts. FreezRagdoll then raises the object to the main body, closes the
 * barrel, reparents those parts under this transform, restores speed 1 and starts MoveTop and
 * MoveBottom. After a 1 s wait, each of those moves the local position and then calls StartFreeze.
 * Update also counts 3 s from Start and calls StartFreeze itself, so the freeze comes even if
 * movement is still running. m_frozen makes StartFreeze act once; it starts the tick sound and, a
 * second later, the text, hit sounds and frost fade.
 */
using UnityEngine;
using System.Collections;

public class Frozenality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_text;
    /// <summary>
    /// A per-frame step, not per second: MoveToRagdoll adds it each frame, and MoveTop and
    /// MoveBottom step by half of it.
    /// </summary>
    private float m_speed = 0.2f;
    /// <summary>
    /// Seconds left before Update calls StartFreeze on its own, whatever the movement coroutines
    /// are doing.
    /// </summary>
    private float m_timeToFreeze = 3f;
    private bool m_frozen = false;
    private bool _isScreenFrozeSoundStart;

    private Ragdoll m_ragdoll;
    private SpriteRenderer m_frozenScreenSprite;

    private AudioSource _audioSource = null;
    protected AudioSource _audioSourceInText;

    private bool _isStartMoveSound = false;

    void Start()
    {
        m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
        // Starts straight under the main body at y = -6, so MoveToRagdoll only has to rise
        // vertically.
        transform.position = new Vector3(m_ragdoll.mainBody.transform.position.x, -6f, 0f);
        Game.instance.SetSpeed(0.4f);
        m_frozenScreenSprite = transform.Find("frost").gameObject.GetComponent<SpriteRenderer>();

        // Divides the current velocity of the parts of type 6, 7 and 8 by four and calls FixX on
        // each, before the object rises to meet them.
        m_ragdoll.GetPartByType(6).rigidbody.velocity = m_ragdoll.GetPartByType(6).rigidbody.velocity / 4f;
        m_ragdoll.GetPartByType(7).rigidbody.velocity = m_ragdoll.GetPartByType(7).rigidbody.velocity / 4f;
        m_ragdoll.GetPartByType(8).rigidbody.velocity = m_ragdoll.GetPartByType(8).rigidbody.velocity / 4f;
        m_ragdoll.GetPartByType(6).FixX();
        m_ragdoll.GetPartByType(7).FixX();
        m_ragdoll.GetPartByType(8).FixX();

        StartCoroutine(FreezRagdoll());

        _audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        // Once frozen the countdown stops; StartFreeze also checks m_frozen, so the timer and the
        // coroutines can both call it and it runs once.
        if (m_frozen)
        {
            return;
        }
        m_timeToFreeze -= Time.deltaTime;
        if (m_timeToFreeze < 0f)
        {
            StartFreeze();
        }
    }

    private IEnumerator MoveToRagdoll()
    {
        if(_isStartMoveSound == false)
        {
            FatalitySound.PlayFatalitySound(FatalitySoundType.FROZENALITY_MECH_START, _audioSource, 1f, true);
            _isStartMoveSound = true;
        }

        // Example: from y = -6 to a main body at y = 0, steps of 0.2 per frame reach it in 30
        // frames; if the object is already level or above, the loop is skipped.
        while (transform.position.y < m_ragdoll.mainBody.transform.position.y)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + m_speed, 0f);
            yield return null;
        }
    }

    private IEnumerator FreezRagdoll()
    {
        // Closing waits for the rise to finish; after reparenting, the three parts follow later
        // moves of this transform, and game speed goes back from the 0.4 set in Start.
        yield return StartCoroutine(MoveToRagdoll());
        FatalitySound.PlayFatalitySound(FatalitySoundType.FROZENALITY_MECH_CLOSE, _audioSource, 1f, true);
        transform.Find("frozenality_barrel").GetComponent<Animator>().SetTrigger("close");
        m_ragdoll.GetPartByType(6).gameObject.transform.parent = this.transform;
        m_ragdoll.GetPartByType(7).gameObject.transform.parent = this.transform;
        m_ragdoll.GetPartByType(8).gameObject.transform.parent = this.transform;
        Game.instance.SetSpeed(1f);
        StartCoroutine(MoveTop());
        StartCoroutine(MoveBottom());
    }

    private IEnumerator MoveTop()
    {
        yield return new WaitForSeconds(1f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.FROZENALITY_MECH_START, null, 1f, true);
        // Rises 0.1 per frame (m_speed / 2) until local y passes 2.3, then asks for the freeze.
        while (this.transform.localPosition.y <= 2.3f)
        {
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + m_speed / 2, 0f);
            yield return null;
        }
        StartFreeze();
    }

    private IEnumerator MoveBottom()
    {
        yield return new WaitForSeconds(1f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.FROZENALITY_MECH_START, null, 1f, true);
        // Sinks 0.1 per frame while local y is at least 2.3; if it starts below 2.3 the loop is
        // skipped and StartFreeze follows right after the 1 s wait.
        while (this.transform.localPosition.y >= 2.3f)
        {
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y - m_speed / 2, 0f);
            yield return null;
        }
        StartFreeze();
    }

    private void StartFreeze()
    {
        if (m_frozen)
        {
            return;
        }
        m_frozen = true;
        transform.Find("frozenality_barrel").GetComponent<Animator>().SetTrigger("freeze");
        FatalitySound.SetIdleSound(_audioSource, FatalitySoundType.FROZENALITY_TICK, 1f, true, 1f);
        StartCoroutine(CreateText());
    }

    private IEnumerator CreateText()
    {
        yield return new WaitForSeconds(1f);
        GameObject text = (GameObject)Instantiate(m_text);
        text.transform.position = new Vector3(0f, 2.4f, 0f);
        _audioSourceInText = m_text.GetComponent<AudioSource>();
        StartCoroutine(FrozenScreen());
        StartCoroutine(TextHitSounds());
    }

    private IEnumerator TextHitSounds()
    {
        // Hits sound 0.1, 0.4, 0.7 and 1.0 s after this starts, and the fatality name plays at 1.3
        // s.
        yield return new WaitForSeconds(0.1f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.FROZENALITY_TEXT_HIT, null, 1f, true);
        yield return new WaitForSeconds(0.3f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.FROZENALITY_TEXT_HIT, null, 1f, true);
        yield return new WaitForSeconds(0.3f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.FROZENALITY_TEXT_HIT, null, 1f, true);
        yield return new WaitForSeconds(0.3f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.FROZENALITY_TEXT_HIT, null, 1f, true);
        yield return new WaitForSeconds(0.3f);
        FatalityName.instance.PlayFatalityName(33);
    }

    private IEnumerator FrozenScreen()
    {
        yield return new WaitForSeconds(1f);
        m_frozenScreenSprite.gameObject.transform.position = Vector3.zero;
        // The froze and idle sounds start only on the first run.
        if(_isScreenFrozeSoundStart == false)
        {
            FatalitySound.PlayFatalitySound(FatalitySoundType.FROZENALITY_WINDOW_FROZE, null, 1f, true);
            FatalitySound.SetIdleSound(null, FatalitySoundType.FROZENALITY_IDLE, 1f, true, 1f);
            _isScreenFrozeSoundStart = true;
        }
        // Adds 0.01 alpha per frame, so frost starting at alpha 0 becomes opaque after 100 frames.
        while (m_frozenScreenSprite.color.a < 1f)
        {
            Color col = m_frozenScreenSprite.color;
            col.a += 0.01f;
            m_frozenScreenSprite.color = col;
            yield return null;
        }
    }
}
