/*
 * Plays the desert's sounds from one scene instance, which Start stores in _instance for the
 * static methods. The wind loops on this object's AudioSource, and Update moves its volume toward
 * the target set by SetTargetWindVolume at one unit per second. Bird clips are picked at random
 * and played on the AudioSource given, or on the wind's when none is given; before Start runs they
 * play nothing.
 */
using UnityEngine;

// sounds of the desert mode: the birds, and the wind that follows the dummy's speed
public class DesertSounds : MonoBehaviour
{
	private static DesertSounds _instance;

	[SerializeField] private AudioClip[] _birdFlap;
	[SerializeField] private AudioClip[] _birdHitGround;
	[SerializeField] private AudioClip[] _screamBird;

	private AudioSource _windAudioSource;
	private static float _targetWindVolume;

	private const float WIND_VOLUME_SPEED = 1f;

	void Start()
	{
		_instance = this;
		_windAudioSource = GetComponent<AudioSource>();
		_windAudioSource.volume = 0f;
		_windAudioSource.loop = true;
		_windAudioSource.Play();
	}

	void Update()
	{
		float volume = _windAudioSource.volume;
		// Example: at 60 fps the step is about 0.017, so going from silent to full volume takes
		// one second.
		float step = Time.deltaTime * WIND_VOLUME_SPEED;

		if (volume < _targetWindVolume)
		{
			volume = Mathf.Min(volume + step, _targetWindVolume);
		}
		else if (volume > _targetWindVolume)
		{
			volume = Mathf.Max(volume - step, _targetWindVolume);
		}

		_windAudioSource.volume = volume;
	}

	public static void SetTargetWindVolume(float volume)
	{
		// Clamping keeps the target in 0..1, the range an AudioSource volume can hold.
		_targetWindVolume = Mathf.Clamp01(volume);
	}

	public static void PlayBirdFlapSound(AudioSource audioSource, float volume, float pitch)
	{
		if (_instance == null)
		{
			return;
		}

		if (audioSource == null)
		{
			audioSource = _instance._windAudioSource;
		}

		audioSource.pitch = pitch;
		PlayRandom(audioSource, _instance._birdFlap, volume);
	}

	public static void PlayBirdHitGround(AudioSource audioSource, float volume)
	{
		if (_instance == null)
		{
			return;
		}

		PlayRandom(audioSource != null ? audioSource : _instance._windAudioSource, _instance._birdHitGround, volume);
	}

	public static void PlayScreamBird(AudioSource audioSource, float volume)
	{
		if (_instance == null)
		{
			return;
		}

		PlayRandom(audioSource != null ? audioSource : _instance._windAudioSource, _instance._screamBird, volume);
	}

	private static void PlayRandom(AudioSource audioSource, AudioClip[] clips, float volume)
	{
		// When effects are muted, or the clip array is unset or empty, nothing plays.
		if (SoundManager.muteSFX || clips == null || clips.Length == 0)
		{
			return;
		}

		audioSource.PlayOneShot(clips[Random.Range(0, clips.Length)], volume);
	}
}
