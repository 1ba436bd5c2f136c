/*
 * Plays its assigned audio source when asked.
 */
using UnityEngine;

public class ElementalityStone : MonoBehaviour
{
	public AudioSource m_audioSource;

	public void PlayStone()
	{
		m_audioSource.Play();
	}
}
