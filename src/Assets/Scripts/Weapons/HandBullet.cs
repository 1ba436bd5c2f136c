/*
 * Moves a bullet toward a ragdoll part, re-aiming every frame. A hit on a wall or a player part
 * spawns hit particles, and a player hit also passes damage and an impulse to the parent Hand.
 * Init must run before the first Update, since UpdateMove reads the target and rigidbody it sets.
 * After a hit, NeedDelete removes physics and hides the sprites. UpdateDelete then destroys the
 * bullet and its particles once the particles stop.
 */
using UnityEngine;

public class HandBullet : MonoBehaviour
{
    [SerializeField]
    private GameObject m_hitParticlePref;
    [SerializeField]
    private float m_speed = 1f;
    private RagdollPart m_target;
    private Rigidbody2D m_rigBody;
    private GameObject m_hitParticles = null;
    private bool m_needDelete = false;
    private Hand m_parentHand;
    public void Init(RagdollPart target, Hand parentHand)
    {
        m_target = target;
        m_rigBody = GetComponent<Rigidbody2D>();
        m_parentHand = parentHand;
    }

    private void Update()
    {
        UpdateMove();
        UpdateDelete();
    }

    void UpdateMove()
    {
        if (m_needDelete)
        {
            return;
        }

        Vector2 Dir = m_target.transform.position - transform.position;

        // Re-aimed every frame so the bullet homes in on a moving target at constant speed.
        transform.right = Dir.normalized;

        m_rigBody.velocity = transform.right * m_speed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "walls")
        {
            NeedDelete();
            m_hitParticles = Instantiate(m_hitParticlePref);
            m_hitParticles.transform.position = transform.position;
        }
        else if (collision.tag == "Player")
        {
            // The impulse points from the bullet to the part, scaled by the hand's impulse value.
            Vector2 impulse = (collision.GetComponent<RagdollPart>().transform.position - transform.position).normalized * m_parentHand.m_impulse;
            m_parentHand.DealDamage(collision.GetComponent<RagdollPart>(), impulse);
            m_hitParticles = Instantiate(m_hitParticlePref);
            m_hitParticles.transform.position = transform.position;
            NeedDelete();
        }
    }
    void NeedDelete()
    {
        m_needDelete = true;
        // Removing the rigidbody and collider stops movement and further trigger hits while the
        // bullet waits for its particles.
        Destroy(GetComponent<Rigidbody2D>());
        Destroy(GetComponent<Collider2D>());
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = false;
        }
    }

    void UpdateDelete()
    {
        if (m_needDelete)
        {
            if (m_hitParticles != null)
            {
                // The bullet object is kept until the hit particles finish, then both are
                // destroyed together.
                if (m_hitParticles.GetComponent<ParticleSystem>().isStopped)
                {
                    Destroy(m_hitParticles);
                    Destroy(gameObject);
                }
            }
        }
    }
}
