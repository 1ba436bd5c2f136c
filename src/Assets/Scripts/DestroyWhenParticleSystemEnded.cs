/*
 * Destroys its own GameObject once the attached particle system has stopped playing.
 */
using UnityEngine;

public class DestroyWhenParticleSystemEnded : MonoBehaviour
{
    ParticleSystem ps;

    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (ps.isStopped)
        {
            Destroy(gameObject);
        }
    }
}
