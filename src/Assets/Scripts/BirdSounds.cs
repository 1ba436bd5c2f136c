/*
 * Forwards animation flap events to the parent's AudioSource as flap sounds.
 */
using UnityEngine;
public class BirdSounds : MonoBehaviour
{
	AudioSource _audioSource;

	void Start()
	{
		_audioSource = GetComponentInParent<AudioSource>();
	}

	public void BirdFlap()
	{
		DesertSounds.PlayBirdFlapSound(_audioSource, 1f, 1f);
	}
}
