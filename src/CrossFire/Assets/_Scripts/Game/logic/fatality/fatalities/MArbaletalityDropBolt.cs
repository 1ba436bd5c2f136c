/*
 * Bolt dropped by MArbaletality that reacts only to triggers below y = 0. Hitting walls or a
 * Player-tagged body removes its rigidbody so it stops, shows the impact particles and asks the
 * current fatality's MArbaletality to create its text.
 */
using UnityEngine;

public class MArbaletalityDropBolt : MonoBehaviour
{
    private TrailRenderer m_trail;

    [SerializeField]
    private GameObject m_particles;

    private bool m_done;

    void Start()
    {
        m_trail = transform.Find("arrow/trail").GetComponent<TrailRenderer>();

        var effect = transform.Find("arrow/particle_system").gameObject;
        // About one bolt in four shows the particle effect in flight.
        if (Random.Range(0f, 1f) < 0.25f)
        {
            effect.SetActive(true);
        }
        else
        {
            effect.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(transform.position.y < 0)
        {
            // Walls snap the bolt to a height between -4.8 and -4.7; repeated wall contacts only
            // set the same text flag again.
            if (collision.tag == "walls")
            {
                Destroy(GetComponent<Rigidbody2D>());
                m_particles.SetActive(true);

                Game.instance.fatalityManager.currentFatality.GetComponent<MArbaletality>().CreateText();

                Vector3 pos = transform.position;
                pos.y = Random.Range(-4.8f, -4.7f);
                transform.position = pos;
            }

            // A body is stuck at most once, and the bolt is parented to it so it moves with the
            // part.
            if (collision.tag == "Player" && !m_done)
            {
                m_done = true;

                Destroy(GetComponent<Rigidbody2D>());

                DecalManager.instance.SpawnAllBlood(null, collision.transform.position, Vector3.up, 1f);

                m_particles.SetActive(true);

                Game.instance.fatalityManager.currentFatality.GetComponent<MArbaletality>().CreateText();

                transform.parent = collision.gameObject.transform;
            }

            // Any contact below y = 0 ends the trail and the in-flight effect, whatever its tag.
            m_trail.emitting = false;

            transform.Find("arrow/particle_system").gameObject.SetActive(false);
        }
    }
}
