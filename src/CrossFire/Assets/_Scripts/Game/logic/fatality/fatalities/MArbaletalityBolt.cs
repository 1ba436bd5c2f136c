/*
 * Fading-in bolt flown by MArbaletality. Each trigger contact with a Player-tagged collider spawns
 * blood and plays a hit sound. Once m_needStop is set, the next such hit detaches the bolt from
 * its owner, stops the trail and parents it to the body, and it ignores later hits.
 */
using UnityEngine;

public class MArbaletalityBolt : MonoBehaviour
{
    private float m_alpha;
    private SpriteRenderer m_spr;
    public bool m_needStop;

    private MArbaletality m_arbaletality;
    private AudioSource m_audioSource;
    private TrailRenderer m_trail;

    private bool m_done;

    public void Init(MArbaletality arbaletality)
    {
        m_arbaletality = arbaletality;
    }

    void Start()
    {
        m_spr = transform.Find("arrow").GetComponent<SpriteRenderer>();
        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
        m_trail = transform.Find("arrow/trail").GetComponent<TrailRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player" && !m_done)
        {
            DecalManager.instance.SpawnAllBlood(null, collision.transform.position, transform.right, 1f);

            if (m_needStop)
            {
                m_arbaletality.NullBolt();

                m_needStop = false;

                m_trail.emitting = false;

                transform.parent = collision.gameObject.transform;

                m_done = true;
            }

            SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.CROSSBOW_HIT_RAGDOLL, 1f);
        }
    }

    void Update()
    {
        // Alpha rises from 0 to 1 over one second and then stays there.
        m_alpha += Time.deltaTime;
        if (m_alpha > 1)
            m_alpha = 1;

        m_spr.color = new Color(m_spr.color.r, m_spr.color.g, m_spr.color.b, m_alpha);
    }
}
