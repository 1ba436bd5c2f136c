/*
 * Relays animation events to the Coldweaponality stored by SetColdweaponality and plays the child
 * AudioSource "audioSource" found in Start; the setter must run before any event fires.
 */
using UnityEngine;

public class ColdweaponalityAnim : MonoBehaviour
{
	private Coldweaponality						m_coldweaponality;
	private AudioSource							m_audioSource;
	void Start ()
	{
		m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
	}
	
	public void	SetColdweaponality(Coldweaponality coldweaponality)
	{
		m_coldweaponality = coldweaponality;
	}
	public void	CreateWorldAnimEvent()
	{
		m_coldweaponality.CreateWord();
	}
	public void StopBlood()
	{
		m_coldweaponality.StopBlood();
	}
	public void	PlaySound()
	{
		m_audioSource.Play();
	}
}
