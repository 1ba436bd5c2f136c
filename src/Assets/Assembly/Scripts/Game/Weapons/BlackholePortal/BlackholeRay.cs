/*
 * Drives a rotating light ray. While on, it turns 5 degrees per second and each frame raycasts 20
 * units ahead, stretching the ray art to the first qualifying wall and placing impact particles
 * there, turned to that wall's normal. TurnOn and TurnOff toggle the animator's active flag, the
 * light dot, the trail and the per-frame work, and Awake starts it off. The object survives scene
 * loads, and ResetForPlayMode restores the rotation captured in Awake.
 */
using UnityEngine;

public class BlackholeRay : MonoBehaviour
{
    private GameObject                  m_particles_holder;
    private GameObject                  m_lightDot;
    private ParticleSystem              m_particles_1;
    private ParticleSystem              m_particles_2;
    private ParticleSystem              m_trail;
    /// <summary>
    /// Degrees per second added to the z rotation while on.
    /// </summary>
    private	const float                	m_speed = 5.0f;
    private float                       m_baseRotation;
    private bool                        m_on = false;
    private Disco                       m_disco;
    private GameObject                  m_ray;
    private Animator                    m_anim;
    private void Awake()
	{
        m_baseRotation = transform.eulerAngles.z;

        DontDestroyOnLoad(this);

        m_particles_holder = transform.Find("part_holder").gameObject;
        m_trail = transform.Find("trail").GetComponent<ParticleSystem>();
        m_particles_1 = m_particles_holder.transform.Find("part").GetComponent<ParticleSystem>();
        m_particles_2 = m_particles_holder.transform.Find("part_2").GetComponent<ParticleSystem>();
        m_ray = transform.Find("ray_art").gameObject;
        m_anim = m_ray.GetComponent<Animator>();
        m_lightDot = m_particles_holder.transform.Find("light_dot").gameObject;

        TurnOff();
    }
    
	private void Update () 
	{
        if (!m_on) return;
        SetupVertices();
        transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + m_speed * Time.deltaTime);
    }
    
    /// <summary>
    /// Uses the first hit, in the order RaycastAll returns them, that is tagged walls or
    /// wallsForDisco and is not named block(Clone). If no hit qualifies, distance stays 0, so the
    /// ray shrinks to nothing and the particles sit at the ray's origin.
    /// </summary>
    private void SetupVertices()
    {
        Vector2 dir = transform.TransformVector(new Vector2(1, 0));
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, dir, 20.0f);

        float angle = 0;
        float distance = 0;
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; ++i)
            {
                if (hits[i].collider.gameObject.tag == "walls" || hits[i].collider.gameObject.tag == "wallsForDisco")
                {
                    if (hits[i].collider.gameObject.name != "block(Clone)")
                    {
                        distance = hits[i].distance;

                        Vector3 myNew = transform.InverseTransformVector(hits[i].normal);
                        // A normal with a vertical component plays the second particle system; one
                        // with a horizontal component plays the first. A diagonal normal runs both
                        // checks, so the first system ends up playing.
                        if (hits[i].normal.y != 0)
                        {
                            if (m_particles_1.isPlaying)
                            {
                                m_particles_1.Stop();
                            }
                            if (m_particles_2.isStopped)
                            {
                                m_particles_2.Play();
                            }
                        }

                        if (hits[i].normal.x != 0)
                        {
                            if (m_particles_1.isStopped)
                            {
                                m_particles_1.Play();
                            }
                            if (m_particles_2.isPlaying)
                            {
                                m_particles_2.Stop();
                            }
                        }

                        // The normal is taken in the ray's local space, so adding the ray's own z
                        // below brings the particle rotation back to world space.
                        angle = LightingSegment.GetAngle(myNew);
                       
                        break;
                    }
                }
            }
        }
        float newAngle = angle + transform.eulerAngles.z - 90;
        m_particles_holder.transform.eulerAngles = new Vector3(0, 0, newAngle);
        

        // dir comes from TransformVector, so it carries the transform's scale; the hit point is
        // the origin plus dir times distance.
        Vector2 posTmp = dir * distance;
        posTmp.x += transform.position.x;
        posTmp.y += transform.position.y;

        // Only the x scale follows the hit distance; y and z keep their current values.
        m_ray.transform.localScale = new Vector3(distance, m_ray.transform.localScale.y, m_ray.transform.localScale.z);
        m_particles_holder.transform.position = posTmp;

    }

    public void ResetForPlayMode()
    {
        transform.eulerAngles = new Vector3(0, 0, m_baseRotation);
    }

    public void TurnOn()
    {
        m_anim.SetBool("active", true);
        m_lightDot.SetActive(true);
        m_on = true;
        if (m_trail && m_trail.isStopped)
        {
            m_trail.Play();
        }
    }

    public void TurnOff()
    {
        m_anim.SetBool("active", false);
        m_lightDot.SetActive(false);
        m_on = false;
        if (m_trail && m_trail.isPlaying)
        {
            m_trail.Stop();
        }
    }
}
