/*
 * Destroys its own GameObject once its particle system, set in the inspector or found on a child
 * named particle_system, has stopped.
 */
using UnityEngine;

public class SelfDestroyParticleSystem : MonoBehaviour
{
    private void Start()
    {
        if (this.ps == null)
        {
            this.ps = base.transform.Find("particle_system").GetComponent<ParticleSystem>();
        }
    }

    private void Update()
    {
        if (this.ps.isStopped)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    public ParticleSystem ps;
}
