using UnityEngine;

// an AudioSource let go of by its weapon: it lives on long enough to finish its sound, then is destroyed
public class SelfDestroyAudioSource : MonoBehaviour
{
    public void Init(float time)
    {
        Destroy(gameObject, time);
    }
}
