/*
 * Trigger on the saw that plays a flesh sound whenever a Player part enters and, while parts stay
 * inside, spawns blood for each one at most once per 0.05 s. m_parts and m_currentDelay are
 * parallel lists kept at the same index, and Update ages every delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class MSawalitySensor : MonoBehaviour
{
    private MSawality m_sawality;
    private AudioSource m_audioSource;

    private float m_delay = 0.05f;
    private List<GameObject> m_parts = new List<GameObject>();
    private List<float> m_currentDelay = new List<float>();

    private void Start()
    {
        m_sawality = GetComponentInParent<MSawality>();
        m_audioSource = transform.parent.GetComponent<AudioSource>();
    }

    private void Update()
    {
        for(int i = 0; i < m_parts.Count; i++)
        {
            m_currentDelay[i] += Time.deltaTime;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.GOBLIN_FLESH, 0.5f, true, true);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            if(!m_parts.Contains(collision.gameObject))
            {
                m_parts.Add(collision.gameObject);
                // A new part starts at the full delay so it bleeds on its first stay frame.
                m_currentDelay.Add(m_delay);
            }
            int index = m_parts.IndexOf(collision.gameObject);
            Vector2 vec = collision.transform.position - gameObject.transform.position;

            if(m_currentDelay[index] >= m_delay)
            {
                m_currentDelay[index] = 0;
                m_sawality.SpawnBlood(collision.transform.position, vec.normalized);
            }

            if(collision.GetComponent<RagdollPart>().GetPartType() == 7)
            {
                // Called on every stay frame of part 7; MSawality acts only on the first.
                m_sawality.BreakBody(vec);
            }
        }
    }
}
