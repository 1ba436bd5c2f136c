/*
 * Runs a lightning fatality. Start lowers ragdoll gravity to 0.2, slows the game to quarter speed
 * and breaks the ragdoll apart. One second later it restores both values and shows the text and
 * name. Update counts down m_lifeTime, shocking every part each frame while time remains and
 * afterwards calling Stop on each child's Lighting component. The idle sound starts at once and
 * begins fading after five seconds.
 */
using UnityEngine;

public class Lightningality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_text;
    private float m_life;
    private Ragdoll m_ragdoll;
    protected AudioSource _audioSource;

    int step;

    /// <summary>
    /// Seconds of shocking, copied into m_life at Start; the default 5 matches the delay before the
    /// sound fade.
    /// </summary>
    public float m_lifeTime = 5;

    void Start()
    {
        m_life = m_lifeTime;
        m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
        m_ragdoll.SetGravityScale(0.2f);
        Game.instance.SetSpeed(0.25f);
        m_ragdoll.BreakApart();

        StartCoroutine(CreateText());

        _audioSource = gameObject.GetComponent<AudioSource>();
        FatalitySound.SetIdleSound(_audioSource, FatalitySoundType.LIGHTNINGALITY_IDLE, 1, false, 1);
        StartCoroutine(FadeIdleSound());
    }

    const float fadeSpeed = 2f;

    System.Collections.IEnumerator FadeIdleSound()
    {
        yield return new WaitForSeconds(5);

        while (_audioSource.volume > 0.05f)
        {
            _audioSource.volume = Mathf.Lerp(_audioSource.volume, 0.3f, fadeSpeed * Time.deltaTime);
            yield return null;
        }
    }


    void Update ()
    {
        m_life -= Time.deltaTime;

        // Runs every frame, so children added after Start also end up on the "fatality" layer.
        BaseWeapon.SetLayerRecursively(gameObject, "fatality");

        if (m_life < 0)
        {
            // Once time runs out this loop repeats every frame, and each child must carry a
            // Lighting component.
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject current = transform.GetChild(i).gameObject;
                current.GetComponent<Lighting>().Stop();
            }
        }else{
            m_ragdoll.AllPartsStartShock(2);
        }
    }

    System.Collections.IEnumerator CreateText()
    {
        yield return new WaitForSeconds(1f);
        // Speed and gravity come back together after one second, so the slow-motion part lasts
        // exactly that long.
        Game.instance.SetSpeed(1f);
        m_ragdoll.SetGravityScale(1f);

        GameObject text = Instantiate(m_text) as GameObject;
        text.transform.position = Vector2.zero;
        FatalitySound.PlayFatalitySound(FatalitySoundType.LIGHTNINGALITY_TEXT, null, 1, true, 1);
        
        FatalityName.instance.PlayFatalityName(13);
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
