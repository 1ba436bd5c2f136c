using UnityEngine;

// sounds of the fatalities: the clips of each FatalitySoundType, played on the fatality's own AudioSource
// or, when it gives none, on the AudioSource of this object
public class FatalitySound : MonoBehaviour
{
	[SerializeField] FatalitySoundSelector[] fatalitySoundSelector;

	private static FatalitySound _instance;
	private AudioSource _audioSource;

	private static bool NEED_DEBUG_LOG = false;

	private void Start()
	{
		_instance = this;
		_audioSource = GetComponent<AudioSource>();
	}

	private AudioClip[] GetAudioClipByEnum(FatalitySoundType type)
	{
		if (fatalitySoundSelector == null)
		{
			Debug.Log("please initialize FatalitySound component!");
			return null;
		}

		var count = fatalitySoundSelector.Length;
		for (var i = 0; i < count; i++)
		{
			if (fatalitySoundSelector[i].type == type)
			{
				return fatalitySoundSelector[i].audioClips;
			}
		}
		return null;
	}

	public static void PlayFatalitySound(FatalitySoundType soundConst, AudioSource audioSource = null, float volume = 1,
		bool isRandomPitch = true, float defaultPitch = 1)
	{
		if (SoundManager.muteSFX == true)
		{
			return;
		}

		AudioClip clip = PrepareClip(ref audioSource, soundConst, isRandomPitch ? 0.1f : 0f, defaultPitch);
		if (clip != null)
		{
			audioSource.PlayOneShot(clip, volume);
		}
	}

	public static void SetIdleSound(AudioSource audioSource, FatalitySoundType soundConst, float volume = 1,
		bool isRandomPitch = true, float defaultPitch = 1)
	{
		AudioClip clip = PrepareClip(ref audioSource, soundConst, isRandomPitch ? 0.05f : 0f, defaultPitch);
		if (clip == null)
		{
			return;
		}

		audioSource.clip = clip;
		audioSource.loop = true;
		audioSource.volume = volume;
		audioSource.Play();
	}

	// one of the type's clips, with the AudioSource to play it on (this object's when none is given) and its pitch set:
	// random around 1 by pitchRange, else defaultPitch; null when there is no instance, source or clip
	private static AudioClip PrepareClip(ref AudioSource audioSource, FatalitySoundType soundConst, float pitchRange, float defaultPitch)
	{
		if (_instance == null)
		{
			if (NEED_DEBUG_LOG)
			{
				Debug.Log("FatalitySound ERROR _instance == null");
			}

			return null;
		}

		if (audioSource == null)
		{
			audioSource = _instance._audioSource;
		}

		if (audioSource == null)
		{
			if (NEED_DEBUG_LOG)
			{
				Debug.Log("FatalitySound ERROR audioSource is null");
			}

			return null;
		}

		AudioClip[] audioClips = _instance.GetAudioClipByEnum(soundConst);

		if (audioClips == null || audioClips.Length == 0)
		{
			Debug.Log("FatalitySound ERROR no clips for " + soundConst);
			return null;
		}

		audioSource.pitch = pitchRange > 0f ? Random.Range(1f - pitchRange, 1f + pitchRange) : defaultPitch;
		return audioClips[Random.Range(0, audioClips.Length)];
	}

	// back to building: the idle sound a fatality left on this object's AudioSource stops
	public static void BuildingMode()
	{
		if (_instance == null || _instance._audioSource == null)
		{
			return;
		}

		_instance._audioSource.Stop();
		_instance._audioSource.loop = false;
		_instance._audioSource.clip = null;
	}
}
