/*
 * Sticks a ragdoll part to a wall. Init hinges the part's body to this object, flags the part, and
 * raises the ragdoll's wall counter, plus its roof counter at 270 degrees. Update counts m_time
 * down and ends it early if the joint is gone or the part left the web. At expiry the joint is
 * removed once and the counters undone, then the sprite fades and the object is destroyed.
 */
using UnityEngine;

public class WebOnWall : MonoBehaviour
{
    HingeJoint2D m_joint;

    RagdollPart m_part = null;

    public float m_time = 3f;

    bool m_jointReleased = false;

    SpriteRenderer m_sprt;

    ParticleSystem m_particles;

    bool m_particlesShown = false;

    bool m_onRoof = false;

    public void Init(RagdollPart part)
    {
        m_joint = GetComponent<HingeJoint2D>();
        m_joint.connectedBody = part.GetComponent<Rigidbody2D>();

        m_sprt = transform.Find("art").GetComponent<SpriteRenderer>();

        part.connectedToWallByWeb = true;

        m_part = part;

        m_particles = transform.Find("particles").GetComponent<ParticleSystem>();

        m_particles.gameObject.SetActive(false);

        part.GetRagdoll().inWebOnWall += 1;

        // Rounding means, for example, that 269.7 counts as 270, the roof case.
        int z = Mathf.RoundToInt(transform.eulerAngles.z) % 360;
        if(z == 270)
        {
            m_onRoof = true;

            part.GetRagdoll().inWebOnRoof += 1;

            if (GameMode.IsHandMode())
            {
                Achievement245.Complete();
            }
        }else if(z == 90 && GameMode.IsHandMode() && m_part.GetRagdoll().IsInWater() && m_part.IsBoxPartType() == false)
        {
            Achievement246.Complete();
        }

        SoundManager.PlayWebOnWallStick();
    }


    void Update()
    {
        // After Destroy at expiry the joint also reads as null, so the particles and break sound
        // play once either way; unparenting keeps the particles alive after this object is
        // destroyed.
        if (m_joint == null)
        {
            m_time = -1f;

            if (m_particlesShown == false)
            {
                m_particlesShown = true;

                m_particles.gameObject.SetActive(true);
                m_particles.gameObject.transform.parent = null;

                if(m_part.lastDamageType == 69)
                {
                    Achievement203.Progress();
                }

                SoundManager.PlayWebOnWallBroke(0.4f);
            }
        }

        if (m_part.inWeb == false)
        {
            m_time = -1f;
        }

        m_time -= Time.deltaTime;

        if (m_time < 0f)
        {
            if (m_jointReleased == false)
            {
                m_jointReleased = true;
                Destroy(m_joint);

                m_part.GetRagdoll().inWebOnWall -= 1;

                if (m_onRoof)
                {
                    m_part.GetRagdoll().inWebOnRoof -= 1;
                }
            }

            // Alpha falls 4 per second, so a fully opaque strand vanishes in about 0.25 s.
            m_sprt.color = new Color(m_sprt.color.r, m_sprt.color.g, m_sprt.color.b, m_sprt.color.a - Time.deltaTime * 4);

            if (m_sprt.color.a <= 0)
            {
                m_part.connectedToWallByWeb = false;
                Destroy(gameObject);
            }
        }
    }
}
