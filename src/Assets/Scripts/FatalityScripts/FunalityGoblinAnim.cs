using UnityEngine;

public class FunalityGoblinAnim : MonoBehaviour
{
    public AudioSource m_audioSource;
    public AudioClip m_surprise;
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void Surprise()
    {
        // Stops the looping sleep clip first so the surprise one-shot plays alone; Sleep restarts
        // that clip.
        m_audioSource.Stop();
        m_audioSource.PlayOneShot(m_surprise);
    }

    public void Sleep()
    {
        m_audioSource.Play();
    }
}
