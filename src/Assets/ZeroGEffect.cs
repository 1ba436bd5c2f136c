/*
 * A scene-wide zero-gravity effect, reached through the static instance that Start sets. Play
 * starts the particles, the idle sound and ZeroG on each registered object only when the counter
 * is 0, and Stop ends all three.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZeroGEffect : MonoBehaviour 
{
	private static ZeroGEffect _instance = null;
	public static ZeroGEffect instance
	{
		get {return _instance;}
	}

	private ParticleSystem m_particles;
	private List<GameObject> m_objects = new List<GameObject>();

	private int m_counter = 0;
	
	void Start () 
	{
		_instance = this;

		m_particles = GetComponent<ParticleSystem> ();
		_audioSource = gameObject.GetComponent<AudioSource> ();

		// Starts with the effect off and the counter at zero.
		Stop(true);
	}

	public void Play()
	{
		if (m_counter == 0) 
		{
			SetActiveIdleSound (true);

			m_particles.Play ();
			// Each registered object must carry a ZeroGAffected component.
			for (int i = 0; i < m_objects.Count; ++i)
				m_objects [i].GetComponent<ZeroGAffected> ().ZeroG ();
		}
		++m_counter;
	}

	public void Stop(bool withReset = false)
	{
		--m_counter;
		if (m_counter < 0)
			m_counter = 0;

		if (withReset)
			m_counter = 0;
		
		// Whatever the decrement and the flag did, the counter ends at 0, so one Stop undoes any
		// number of Play calls.
		m_counter = 0;

		SetActiveIdleSound (false);

		if(m_particles.isPlaying)
			m_particles.Stop ();
		
		for (int i = 0; i < m_objects.Count; ++i)
			m_objects [i].GetComponent<ZeroGAffected> ().ReduceZeroG ();
	}

	protected AudioSource _audioSource;

	public void SetActiveIdleSound(bool value)
	{
		if (value) 
		{			
			if(_audioSource != null)
				SoundManager.SetIdleSound(_audioSource, WeaponSoundType.GRAVITY_NULL_IDLE, 0.5f, true, 1f);
		} 
		else 
		{			
			if(_audioSource != null && _audioSource.isPlaying)
				_audioSource.Stop ();
		}
	}

	public void Clear()
	{
		m_particles.Clear();
	}

	public void AddZeroGObj(GameObject obj)
	{
		m_objects.Add (obj);
	}

	public void RemoveZeroGObj(GameObject obj)
	{
		m_objects.Remove (obj);
	}
}
