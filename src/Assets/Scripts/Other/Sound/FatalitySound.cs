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

		if (_instance == null)
		{
			if (NEED_DEBUG_LOG)
			{
				Debug.Log("FatalitySound.PlayFatalitySound ERROR _instance == null");
			}

			return;
		}

		if (audioSource == null)
		{
			audioSource = _instance._audioSource;
		}

		if (audioSource == null)
		{
			if (NEED_DEBUG_LOG)
			{
				Debug.Log("FatalitySound.PlayFatalitySound ERROR audioSource is null");
			}

			return;
		}

		AudioClip[] audioClips = _instance.GetAudioClipByEnum(soundConst);

		if (audioClips == null || audioClips.Length == 0)
		{
			Debug.Log("FatalitySound.PlayFatalitySound ERROR no clips for " + soundConst);
			return;
		}

		if (isRandomPitch)
		{
			audioSource.pitch = Random.Range(0.9f, 1.1f);
		}
		else
		{
			audioSource.pitch = defaultPitch;
		}

		int randomClipIndex = Random.Range(0, audioClips.Length);
		audioSource.PlayOneShot(audioClips[randomClipIndex], volume);
	}

	public static void SetIdleSound(AudioSource audioSource, FatalitySoundType soundConst, float volume = 1,
		bool isRandomPitch = true, float defaultPitch = 1)
	{
		if (_instance == null)
		{
			if (NEED_DEBUG_LOG)
			{
				Debug.Log("FatalitySound.SetIdleSound ERROR _instance == null");
			}

			return;
		}

		if (audioSource == null)
		{
			audioSource = _instance._audioSource;
		}

		if (audioSource == null)
		{
			if (NEED_DEBUG_LOG)
			{
				Debug.Log("FatalitySound.SetIdleSound ERROR audioSource is null");
			}

			return;
		}

		AudioClip[] audioClips = _instance.GetAudioClipByEnum(soundConst);

		if (audioClips == null || audioClips.Length == 0)
		{
			Debug.Log("FatalitySound.SetIdleSound ERROR no clips for " + soundConst);
			return;
		}

		if (isRandomPitch)
		{
			audioSource.pitch = Random.Range(0.95f, 1.05f);
		}
		else
		{
			audioSource.pitch = defaultPitch;
		}

		int randomClipIndex = Random.Range(0, audioClips.Length);
		audioSource.clip = audioClips[randomClipIndex];
		audioSource.loop = true;
		audioSource.volume = volume;
		audioSource.Play();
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
