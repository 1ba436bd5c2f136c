/*
 * Keeps one music player, reached through the static _instance that Start sets just before it
 * starts the menu track. PlayGameMusic loops a game track picked at random and PlayMenuMusic loops
 * the menu track, each at full volume and each cancelling a fade. _FadeGameMusic only acts while
 * game music is on; Update then lowers the volume by one per second and stops playback at zero.
 */
using UnityEngine;

// the music: the menu/building track, a game track during a round, faded out by the fatalities that bring their own music
public class MusicController : MonoBehaviour
{
	private static MusicController _instance;

	[SerializeField] private AudioClip _menuMusic;
	[SerializeField] private AudioClip[] _gameMusic;

	private AudioSource _audioSource;
	/// <summary>
	/// The flag is static and set even when nothing can play, so IsGameMusic reports the last
	/// request, not what is heard.
	/// </summary>
	private static bool _isGameMusic;
	private static bool _inFade;

	private const float FADE_SPEED = 1f;

	private void Start()
	{
		_instance = this;
		_audioSource = GetComponent<AudioSource>();

		PlayMenuMusic();
	}

	private void Update()
	{
		if (_inFade)
		{
			_audioSource.volume -= Time.deltaTime * FADE_SPEED;
			if (_audioSource.volume <= 0f)
			{
				_inFade = false;
				_audioSource.Stop();
			}
		}
	}

	public static void PlayGameMusic()
	{
		_isGameMusic = true;
		_inFade = false;

		if ((_instance != null) && (_instance._audioSource != null) && (_instance._gameMusic != null) && (_instance._gameMusic.Length > 0))
		{
			_instance.Play(_instance._gameMusic[Random.Range(0, _instance._gameMusic.Length)]);
		}
	}

	public static void PlayMenuMusic()
	{
		_isGameMusic = false;
		_inFade = false;

		if ((_instance != null) && (_instance._audioSource != null) && (_instance._menuMusic != null))
		{
			_instance.Play(_instance._menuMusic);
		}
	}

	public static bool IsGameMusic()
	{
		return _isGameMusic;
	}

	public static void _FadeGameMusic()
	{
		if (_isGameMusic)
		{
			_inFade = true;
		}
	}

	private void Play(AudioClip clip)
	{
		_audioSource.clip = clip;
		_audioSource.loop = true;
		_audioSource.volume = 1f;
		_audioSource.Play();
	}
}
