using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Collects breath particles that enter the particle system's trigger.
/// </summary>
public class DragonBreathTrigger : MonoBehaviour 
{
    private ParticleSystem m_ps;

    private Dragon m_dragon;

    private List<ParticleSystem.Particle> m_enter = new List<ParticleSystem.Particle>();

	/// <summary>
	/// Init runs from OnEnable and Start, and again in OnParticleTrigger if the system is still
	/// missing.
	/// </summary>
	private void OnEnable()
	{
        Init();
	}

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        m_ps = GetComponent<ParticleSystem>();
        m_dragon = GetComponentInParent<Dragon>();
    }

	void OnParticleTrigger()
    {
        if(m_ps == null)
        {
            Init();
        }

        // get the particles which matched the trigger conditions this frame
        m_enter.Clear();
        // Clearing and refilling the same list avoids a new allocation per trigger event.
        m_ps.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, m_enter);

        // iterate through the particles which entered the trigger
        for (int i = 0; i < m_enter.Count; i++)
        {
        }

    }
}
