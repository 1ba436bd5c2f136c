/*
 * Survives scene loads. It loops its AudioSource while on and plays m_vodooEnd once when turned
 * off; the m_on flag makes repeated calls do nothing.
 */
using UnityEngine;

public class VodooEffect : MonoBehaviour
{
	public AudioClip m_vodooEnd; 
	private AudioSource m_audioSource;

	private bool m_on = false;

	// Use this for initialization
	void Start ()
    {
        DontDestroyOnLoad(gameObject);
		m_audioSource = GetComponent<AudioSource>();
    }
	
	public void On()
	{
		if (m_on == false)
		{
			m_audioSource.loop = true;
			m_audioSource.Play();

			m_on = true;
		}
	}

	public void Off()
	{
		if (m_on == true)
		{
			m_on = false;
			m_audioSource.Stop ();
			m_audioSource.loop = false;

			m_audioSource.PlayOneShot (m_vodooEnd, 1f);
		}
	}
}
