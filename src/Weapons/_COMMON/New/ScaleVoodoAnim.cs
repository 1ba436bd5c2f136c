/*
 * Gathers every particle system under the ready_particles child at Start, so PlayPS and StopPS can
 * start or stop the whole group, touching only systems not already in that state.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScaleVoodoAnim : MonoBehaviour
{
	List<ParticleSystem> m_readyPs = new List<ParticleSystem>();

	void Start()
	{
		Transform readyParticles = transform.Find("ready_particles");
		for (int i = 0; i < readyParticles.childCount; i++)
		{
			m_readyPs.Add(readyParticles.GetChild(i).GetComponent<ParticleSystem>());
		}
	}

	void Update()
	{
		
	}

	public void PlayPS()
	{
		foreach (ParticleSystem ps in m_readyPs)
		{
			if (ps.isStopped)
			{
				ps.Play();
			}
		}
	}

	public void StopPS()
	{
		foreach (ParticleSystem ps in m_readyPs)
		{
			if (ps.isPlaying)
			{
				ps.Stop();
			}
		}
	}
}
