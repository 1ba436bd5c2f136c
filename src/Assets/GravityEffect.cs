/*
 * Persists across scene loads and shows a gravity-change effect. On turns it toward one of four
 * directions and starts its audio and particles, and Off stops both and plays m_gravityEnd once.
 * m_inGravityEffect tracks the state for IsInGravityEffect.
 */
using UnityEngine;

public class GravityEffect : MonoBehaviour 
{
	public AudioClip m_gravityEnd;
    private AudioSource m_audioSource;
    private ParticleSystem m_particles;

    private bool m_inGravityEffect;

	void Start () 
	{
		DontDestroyOnLoad(gameObject);
        m_audioSource = GetComponent<AudioSource>();
        m_particles = GetComponent<ParticleSystem>();

        m_particles.Stop();
	}

    public void On(int direction)
    {
        m_inGravityEffect = true;

        // Directions 0, 1, 2 and 3 map to Z rotations of 0, 270, 180 and 90 degrees; any other
        // value keeps the previous rotation.
        switch (direction)
        {
            case 2:
                transform.eulerAngles = new Vector3(0f, 0f, 180f);
                break;
            case 0:
                transform.eulerAngles = new Vector3(0f, 0f, 0f);
                break;
            case 3:
                transform.eulerAngles = new Vector3(0f, 0f, 90f);
                break;
            case 1:
                transform.eulerAngles = new Vector3(0f, 0f, 270f);
                break;
        }
        m_audioSource.Play();
		m_particles.Play();
    }

    public void Off()
    {
        // Repeated Off calls play the end clip only once.
        if (m_inGravityEffect)
        {
            m_audioSource.Stop();
            m_particles.Stop();
            m_inGravityEffect = false;

            m_audioSource.PlayOneShot( m_gravityEnd );
        }
    }

	void Update () {
		
	}

	public bool IsInGravityEffect()
	{
		return m_inGravityEffect;
	}
}
