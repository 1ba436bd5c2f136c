using UnityEngine;

//this class is using to say the name of a fatality when it is shown.
//The voice clips are set by fatality id.
public class FatalityName : MonoBehaviour
{
    private static FatalityName m_instance;
    //voice clip of each fatality name, by fatality id
    [SerializeField]
    private AudioClip[] m_names;
    private AudioSource m_audioSource;

    public static FatalityName instance
    {
        get { return m_instance; }
    }

    void Start()
    {
        m_instance = this;
        m_audioSource = GetComponent<AudioSource>();
    }

    public void PlayFatalityName(int id)
    {
        m_audioSource.PlayOneShot(m_names[id]);
    }
}
