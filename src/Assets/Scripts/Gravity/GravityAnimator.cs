/*
 * Gives scripts a handle on the two child particle systems named "particles" and "particles 2",
 * with public calls to play or stop each one. The second system is stopped as soon as Start runs,
 * so only the first plays by default.
 */
using UnityEngine;

public class GravityAnimator : MonoBehaviour
{
    private ParticleSystem m_ps;
    private ParticleSystem m_ps2;

    private void Start()
    {
        // Both lookups run in Start, so the Start/Stop methods below need Start to have run first.
        m_ps = transform.Find("particles").GetComponent<ParticleSystem>();
        m_ps2 = transform.Find("particles 2").GetComponent<ParticleSystem>();

        StopParticles2();
    }

    private void Update()
    {
        
    }

    public void StopParticles()
    {
        m_ps.Stop();
    }

    public void StartParticles()
    {
        m_ps.Play();
    }

    public void StartParticles2()
    {
        m_ps2.Play();
    }

    public void StopParticles2()
    {
        m_ps2.Stop();
    }
}
