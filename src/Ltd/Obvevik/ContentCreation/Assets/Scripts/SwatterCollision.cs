/*
 * Sticks colliding objects tagged Player to this object and shocks them. Each new one resets a 3
 * second shock window. In that window every held part is told to shock each frame, and a lightning
 * sound repeats every 0.4 seconds after an initial 0.5. When the window runs out, the lighting
 * particle system is stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwatterCollision : MonoBehaviour {
    private AudioSource m_audioSource;

    private ParticleSystem m_ps;


    /// <summary>
    /// Objects already stuck to this object; the list blocks adding the same object twice.
    /// </summary>
    public List<GameObject> m_parts = new List<GameObject>();

    private float m_shockTime = 3;
    private float m_sfxDelay = 0.5f;

    // Use this for initialization
    void Start () {
        m_audioSource = transform.parent.Find("audioSource").GetComponent<AudioSource>();
        m_ps = transform.parent.Find("lighting").GetComponent<ParticleSystem>();
    }
	
	// Update is called once per frame
	void Update () {
        m_shockTime -= Time.deltaTime;

        // After the window ends, only the particle stop is checked until another hit resets the
        // timer.
        if (m_shockTime < 0)
        {
            if (m_ps.isPlaying)
            {
                m_ps.Stop();
            }
            return;
        }

        m_sfxDelay -= Time.deltaTime;

        if(m_sfxDelay < 0)
        {
            SoundManager.PlayLightningStrike();
            m_sfxDelay = 0.4f;
        }

        foreach (GameObject part in m_parts)
        {
            // StartShock(2) is issued again every frame while the window lasts.
            part.GetComponent<RagdollPart>().StartShock(2);
        }
        
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag != "Player")
        {
            return;
        }

        if (m_parts.Contains(collision.gameObject))
        {
            return;
        }

        m_parts.Add(collision.gameObject);
        // The object is parented to this one and its physics is switched off, so it moves with the
        // swatter.
        collision.transform.parent = transform;
        collision.gameObject.GetComponent<Rigidbody2D>().simulated = false;
        SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.WHEEL_ATTACK, 0.2f, true, true);
        SoundManager.PlayLightningStrike();
        m_shockTime = 3;
    }
}
