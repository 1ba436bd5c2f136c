/*
 * Central audio service: a scene object that survives scene loads and exposes static methods that
 * let gameplay code play weapon and environment sounds, set mixer volumes and apply game-speed or
 * underwater mixer effects. Start registers the instance, finds the child WeaponSound that maps
 * WeaponSoundType values to clip arrays, and loads saved volumes into the AudioMixer. Most Play
 * methods check a per-sound cooldown timer that Update advances every frame, then call
 * PlaySoundWeapon, which checks the SFX mute flag, picks a random clip and plays it on the given
 * or fallback AudioSource. Volume setters take linear values, convert them to decibels, clamp
 * them, save them to PlayerPrefs and push them to exposed mixer parameters.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    
	/// <summary>
	/// Set in Start. Static methods that need the mixer, snapshots or fallback source check it for
	/// null and return without effect until then.
	/// </summary>
	private static SoundManager _instance;

	public static SoundManager instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// The mixer must expose MasterExposedVolume, MusicExposedVolume, SoundExposedVolume,
	/// PitchSound and PitchMusic, because the code sets them by these string names.
	/// </summary>
	[SerializeField] private AudioMixer _masterMixer;
	[SerializeField] private AudioClip _ragdollFireIdle;
	[SerializeField] private AudioMixerSnapshot _defaultSnapsot;
	[SerializeField] private AudioMixerSnapshot _underwaterSnapsot;
	/// <summary>
	/// Fallback source for PlaySoundWeapon when a caller passes null. It is read from this object
	/// in Start.
	/// </summary>
	private AudioSource m_audio;
	private const float BALOON_POP_DELAY = 0.15f;

	private static bool NEED_DEBUG_LOG = false;
	
	private AudioSource _audioSourceGui;
	/// <summary>
	/// Registered from outside through the two setters below. Play methods with no source argument
	/// use _mainRagdollAudioSource, and PlayRagdollIdleFire loops on the idle one.
	/// </summary>
	private static AudioSource _mainRagdollAudioSource;
	private static AudioSource _mainRagdollAudioSourceIdle;
	private static WeaponSound _weaponSoundComponent;
	/// <summary>
	/// Derived from _sfxVolume by checkMuteSFX. When true, PlaySoundWeapon and the guarded Play
	/// methods return without sound.
	/// </summary>
	private static bool _muteSFX = false;

	public static void SetRagdollAudioSource(AudioSource ragdollAudioSource)
	{
		_mainRagdollAudioSource = ragdollAudioSource;
	}

	public static void SetRagdollAudioSourceIdle(AudioSource ragdollAudioSource)
	{
		_mainRagdollAudioSourceIdle = ragdollAudioSource;
	}
	
	
	/// <summary>
	/// Mixer levels in decibels, not linear gain. LoadSoundSettings replaces these initial values
	/// in Start.
	/// </summary>
	private static float _mainVolume;
	private static float _musicVolume = -5f;
	private static float _sfxVolume = 5f;
	private static string SAVE_NAME_MAIN_VOLUME = "main_volume";
	private static string SAVE_NAME_MUSIC = "music_volume";
	private static string SAVE_NAME_SFX = "sfx_volume";

	//Game parameters
	private const float DEFAULT_MAIN_VOLUME = 0f;
	private const float DEFAULT_MUSIC_VOLUME = -5f;
	private const float DEFAULT_SOUND_VOLUME = 5f;
	/// <summary>
	/// Clamp ranges in dB for the volume setters. Music tops out at -5 dB and SFX at +5 dB, so a
	/// linear input of 1 (0 dB) becomes 0, -5 and 0 dB for main, music and SFX.
	/// </summary>
	public const float MIN_MAIN_VOLUME = -80f;
	public const float MIN_MUSIC_VOLUME = -80f;
	public const float MIN_SOUND_VOLUME = -80f;
	public const float MAX_MAIN_VOLUME = 0f;
	public const float MAX_MUSIC_VOLUME = -5f;
	public const float MAX_SOUND_VOLUME = 5f;

	/// <summary>
	/// Each _last* field holds the seconds since that sound last played, and its DELAY is the
	/// minimum gap between plays. Starting at 1, which is above every delay, lets the first call
	/// play at once.
	/// </summary>
	private static float _lastLightning = 1;
	private static float LIGHTNING_DELAY = 0.2f;
	private static float _lastPiranhas = 1;
	private static float PIRANHAS_DELAY = 0.1f;
	private static float _lastWaterSplash = 1;
	private static float WATERSPLASH_DELAY = 0.5f;
	private static float _lastHookAttach = 1;
	private static float HOOK_ATTACH_DELAY = 0.1f;
	private static float _lastTornLimb = 1;
	private static float TORN_LIMB_DELAY = 0.2f;
	private static float _lastSpiderBite = 1;
	private static float SPIDER_BITE_DELAY = 0.1f;
	private static float _lastSpiderWebStick = 1;
	private static float SPIDER_WEB_STICK_DELAY = 0.1f;
	private static float _lastHay = 1;
	private static float HAY_DELAY = 0.15f;
	private static float _lastFishBounce = 1;
	private static float FISH_BOUNCE_DELAY = 0.1f;
	private static float _lastFishAir = 1;
	private static float FISH_AIR_DELAY = 0.3f;
	private static float _lastGravity = 1;
	private static float GRAVITY_DELAY = 0.2f;
	private static float _lastIceBreak = 1;
	private static float ICE_BREAK_DELAY = 0.15f;
	private static float _lastSpikeAttack = 1;
	private static float SPIKE_ATTACK_DELAY = 0.1f;
	private static float _lastMTeslaAttack = 1;
	private static float M_TESLA_ATTACK_DELAY = 0.15f;
	private static float _lastMAxeHitTable = 1;
	private static float M_AXE_HIT_TABLE_DELAY = 0.15f;
	private static float _lastBaloonPop = 1;


	// engine variables
	private static float _currentGameSpeed = 1;



	/// <summary>
	/// Until this runs, _instance is null, so static Play calls made earlier are skipped.
	/// </summary>
	private void Start()
	{
		_instance = this;
		// Keeps the manager, its mixer references and the cooldown state alive across scene loads.
		DontDestroyOnLoad(gameObject);
		m_audio = GetComponent<AudioSource>();

		// Every WeaponSoundType clip lookup goes through this child. When it is missing,
		// PlaySoundWeapon and SetIdleSound return without sound.
		_weaponSoundComponent = GetComponentInChildren<WeaponSound>();

		if (_weaponSoundComponent == null)
		{
			Debug.Log("component WeaponSound not found! ");
		}

		LoadSoundSettings();
	}

	/// <summary>
	/// Reads the three saved dB levels, using the defaults when none are stored. It then pushes
	/// them to the mixer and recomputes the SFX mute flag, so both match the stored settings.
	/// </summary>
	private void LoadSoundSettings()
	{
		_mainVolume = PlayerPrefs.GetFloat(SAVE_NAME_MAIN_VOLUME, DEFAULT_MAIN_VOLUME);
		_musicVolume = PlayerPrefs.GetFloat(SAVE_NAME_MUSIC, DEFAULT_MUSIC_VOLUME);
		_sfxVolume = PlayerPrefs.GetFloat(SAVE_NAME_SFX, DEFAULT_SOUND_VOLUME);
		UpdateLoadedValue();
		checkMuteSFX();
	}

	private void UpdateLoadedValue()
	{
		if(_masterMixer != null)
		{
			_masterMixer.SetFloat("MasterExposedVolume", _mainVolume);
			_masterMixer.SetFloat("MusicExposedVolume", _musicVolume);
			_masterMixer.SetFloat("SoundExposedVolume", _sfxVolume);
		}
	}
	
	private void SaveSoundSettings()
	{
		PlayerPrefs.SetFloat(SAVE_NAME_MAIN_VOLUME, _mainVolume);
		PlayerPrefs.SetFloat(SAVE_NAME_MUSIC, _musicVolume);
		PlayerPrefs.SetFloat(SAVE_NAME_SFX, _sfxVolume);
	}
	
	/// <summary>
	/// Takes a linear gain: for example 0.5 becomes 20·log10(0.5) ≈ -6.02 dB. The value is clamped
	/// to the main range, saved and applied. Without an instance or mixer it is still stored and
	/// saved, so LoadSoundSettings picks it up later.
	/// </summary>
	public static void SetMainVolume(float targetValue)
	{
		targetValue = LinearToDecibel(targetValue);
		if (_mainVolume == targetValue)
		{
			return;
		}

		// A linear 0 converts to -144 dB and is clamped here to -80 dB.
		_mainVolume = Mathf.Clamp(targetValue, MIN_MAIN_VOLUME, MAX_MAIN_VOLUME);
		PlayerPrefs.SetFloat(SAVE_NAME_MAIN_VOLUME, _mainVolume);
		if (_instance != null && _instance._masterMixer != null)
		{
			_instance._masterMixer.SetFloat("MasterExposedVolume", _mainVolume);
		}
	}

	/// <summary>
	/// With saveVal false, the live music level changes but PlayerPrefs is not written, so the next
	/// load restores the previously saved value.
	/// </summary>
	public static void SetMusicVolume(float targetValue, bool saveVal = true)
	{
		targetValue = LinearToDecibel(targetValue);
		if (_musicVolume == targetValue)
		{
			return;
		}
		
		_musicVolume = Mathf.Clamp(targetValue, MIN_MUSIC_VOLUME, MAX_MUSIC_VOLUME);

		if(saveVal)
			PlayerPrefs.SetFloat(SAVE_NAME_MUSIC, _musicVolume);

		if (_instance != null && _instance._masterMixer != null)
		{
			_instance._masterMixer.SetFloat("MusicExposedVolume", _musicVolume);
		}
	}


	/// <summary>
	/// Same conversion and clamp as the main volume, but the SFX range allows up to +5 dB. A linear
	/// 2 (≈ +6.02 dB) is therefore stored as 5.
	/// </summary>
	public static void SetSFXVolume(float targetValue)
	{
		targetValue = LinearToDecibel(targetValue);

		if (_sfxVolume == targetValue)
		{
			return;
		}

		_sfxVolume = Mathf.Clamp(targetValue, MIN_SOUND_VOLUME, MAX_SOUND_VOLUME);
		// Recomputed before saving, so a slider moved to the bottom silences PlaySoundWeapon calls
		// at once instead of only lowering the mixer group.
		checkMuteSFX();

		PlayerPrefs.SetFloat(SAVE_NAME_SFX, _sfxVolume);
		
		if (_instance != null && _instance._masterMixer != null)
		{
			_instance._masterMixer.SetFloat("SoundExposedVolume", _sfxVolume);
		}
	}
	
	public static bool muteSFX => _muteSFX;
	public static float mainVolume => _mainVolume;
	public static float musicVolume => _musicVolume;
	public static float sfxVolume => _sfxVolume;

	/// <summary>
	/// Anything at or below -79.5 dB counts as muted. This covers the -80 dB floor that a linear 0
	/// clamps to.
	/// </summary>
	private static void checkMuteSFX()
	{
		if (_sfxVolume <= -79.5f)
		{
			_muteSFX = true;
		}
		else
		{
			_muteSFX = false;
		}
	}

	/// <summary>
	/// Converts linear gain to dB: 1 gives 0 and 0.1 gives -20. Zero maps to -144 instead of the
	/// negative infinity that Log10 would produce.
	/// </summary>
	public static float LinearToDecibel(float linear)
	{
		float dB;
		if (linear != 0f)
			dB = 20f * Mathf.Log10(linear);
		else
			dB = -144f;
		return dB;
	}

	/// <summary>
	/// Inverse of LinearToDecibel: -20 dB gives 0.1, and -6.02 dB gives about 0.5.
	/// </summary>
	public static float DecibelToLinear(float dB)
	{
		float linear = Mathf.Pow(10f, dB / 20f);
		return linear;
	}

	/// <summary>
	/// Mute state is kept apart from _mainVolume, so unmuting restores the level the player chose.
	/// </summary>
	private static bool _isMute;
	public static void MuteAllSounds(bool isMute)
	{
		if (_isMute == isMute)
		{
			return;
		}

		_isMute = isMute;

		// Muting sets the master parameter to -80 dB directly and leaves _mainVolume and
		// PlayerPrefs unchanged.
		if (_isMute == true)
		{
			if (_instance != null && _instance._masterMixer != null)
			{
				_instance._masterMixer.SetFloat("MasterExposedVolume", MIN_MAIN_VOLUME);
			}
		}
		else
		{
			if (_instance != null && _instance._masterMixer != null)
			{
				_instance._masterMixer.SetFloat("MasterExposedVolume", _mainVolume);
			}
		}
	}

	/// <summary>
	/// Advances every cooldown timer by the frame time. Each Play method compares its timer with
	/// its delay and resets the timer to 0 when it plays.
	/// </summary>
	private void Update()
	{

		float deltaTime = Time.deltaTime;
		_lastLightning += deltaTime;
		_lastPiranhas += deltaTime;
		_lastWaterSplash += deltaTime;
		_lastHookAttach += deltaTime;
		_lastTornLimb += deltaTime;
		_lastSpiderBite += deltaTime;
		_lastSpiderWebStick += deltaTime;
		_lastHay += deltaTime;
		_lastFishBounce += deltaTime;
		_lastFishAir += deltaTime;
		_lastGravity += deltaTime;
		_lastIceBreak += deltaTime;
		_lastSpikeAttack += deltaTime;
		_lastMTeslaAttack += deltaTime;
		_lastMAxeHitTable += deltaTime;
		_lastBaloonPop += deltaTime;


    }

	/// <summary>
	/// Records which snapshot was last applied, so repeated calls with the same value do nothing.
	/// </summary>
	private static bool _isUnderwaterEffect = false;
	
	public static void UnderwaterEffect(bool targetValue)
	{
		if (_isUnderwaterEffect == targetValue)
			return;

		if(_instance == null || _instance._defaultSnapsot == null || _instance._underwaterSnapsot == null)
		{
			if (NEED_DEBUG_LOG)
			{
				Debug.Log("SoundManager.UnderwaterEffect ERROR");
			}

			return;
		}

		 // Stored only after the instance and both snapshots were found. A call that failed for
		 // lack of them is not recorded, so a later call can still succeed.
		 _isUnderwaterEffect = targetValue;
		
		if (_isUnderwaterEffect)
		{
			// 0.05 s crossfade between mixer snapshots.
			_instance._underwaterSnapsot.TransitionTo(0.05f);
		}
		else
		{
			_instance._defaultSnapsot.TransitionTo(0.05f);
		}
	}

	/// <summary>
	/// Sound pitch follows the game speed exactly, but music pitch changes only for specific
	/// speeds: 1 gives 1, 0.5 gives 0.9, 0.25 gives 0.8, 2 gives 1.1, and anything below 0.24
	/// matches the speed. Other speeds, such as 0.75, leave music pitch at its previous value.
	/// </summary>
	public static void SetGameSpeed(float targetValue)
	{
		// _currentGameSpeed starts at 1, so a first call with 1 does nothing to the mixer.
		if( _currentGameSpeed == targetValue)
			return;

		if(_instance == null || _instance._masterMixer == null)
		{
			if (NEED_DEBUG_LOG)
			{
				Debug.Log("SoundManager.SetGameSpeed ERROR");
			}

			return;
		}

		_currentGameSpeed = targetValue;
		
		_instance._masterMixer.SetFloat("PitchSound", _currentGameSpeed);
		
		if(_currentGameSpeed == 1f)
			_instance._masterMixer.SetFloat("PitchMusic", _currentGameSpeed);

		if(_currentGameSpeed == .5f)
			_instance._masterMixer.SetFloat("PitchMusic", .9f);

		if(_currentGameSpeed == .25f)
			_instance._masterMixer.SetFloat("PitchMusic", .8f);

		if(_currentGameSpeed == 2f)
			_instance._masterMixer.SetFloat("PitchMusic", 1.1f);

		if(_currentGameSpeed < .24f)
			_instance._masterMixer.SetFloat("PitchMusic", _currentGameSpeed);
	}

	/// <summary>
	/// Starts a looping clip on the given source, chosen at random from the clips mapped to
	/// soundConst. Unlike PlaySoundWeapon, it does not check the SFX mute flag or fall back to a
	/// default source, and its random pitch range is narrower, 0.95 to 1.05.
	/// </summary>
	public static void SetIdleSound(AudioSource audioSource, WeaponSoundType soundConst, float volume = 1,
		bool isRandomPitch = true, float defaultPitch = 1)
	{
		if (_instance == null || _weaponSoundComponent == null || audioSource == null)
		{
			if (NEED_DEBUG_LOG)
			{
				Debug.Log("SoundManager.SetIdleSound ERROR");
			}

			return;
		}

		AudioClip[] audioClips = _weaponSoundComponent.GetAudioClipByEnum(soundConst);

		if (audioClips == null)
		{
			Debug.Log("SoundManager.PlaySound ERROR audioSource is null");
			return;
		}

		int len = audioClips.Length;
		if (len == 0)
		{
			Debug.Log("SoundManager.PlaySound ERROR audioSource not link to const");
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

		
		
		// Integer Random.Range excludes the upper bound, so the index stays within 0..len-1.
		int randomClipIndex = UnityEngine.Random.Range(0, len);
		AudioClip clip = audioClips[randomClipIndex];
		audioSource.clip = clip;
		audioSource.loop = true;
		audioSource.volume = volume;
		audioSource.Play();
	}
	
	/// <summary>
	/// Shared playback path for every sound mapped through WeaponSound. It checks the mute flag,
	/// the instance and the lookup, then plays a random clip from the soundConst entry on
	/// audioSource, or on the manager's own source when audioSource is null.
	/// </summary>
	public static void PlaySoundWeapon(AudioSource audioSource, WeaponSoundType soundConst, float volume = 1, bool isRandomPitch = true, bool oneShot = true)
	{
		if (_muteSFX == true)
		{
			return;
		}

		if (_instance == null || _weaponSoundComponent == null)
		{
			if (NEED_DEBUG_LOG)
			{
				Debug.Log("SoundManager.PlaySound ERROR _instance == null");
			}

			return;
		}

		if (audioSource == null)
		{
			audioSource = _instance.m_audio;
		}

		if (audioSource == null)
		{
			if (NEED_DEBUG_LOG)
			{
				Debug.Log("SoundManager.PlaySound ERROR audioSource is null");
			}

			return;
		}
		
		AudioClip[] audioClips = _weaponSoundComponent.GetAudioClipByEnum(soundConst);

		if (audioClips == null)
		{
			Debug.Log("SoundManager.PlaySound ERROR audioClips is null " + soundConst);
			return;
		}

		int len = audioClips.Length;
		if (len == 0)
		{
			Debug.Log("SoundManager.PlaySound ERROR audioSource not link to const");
			return;
		}

		
		if (isRandomPitch)
		{
			// Pitch is written to the source itself, so it also affects anything else that source
			// is playing.
			audioSource.pitch = Random.Range(0.9f, 1.1f);
		}
		else
		{
			audioSource.pitch = 1;
		}

		// A single clip skips the random draw; otherwise both branches do the same thing.
		if (len == 1)
		{
			if (oneShot)
			{
				// PlayOneShot layers the clip over whatever the source is playing and scales it by
				// volume without changing audioSource.volume.
				audioSource.PlayOneShot(audioClips[0], volume);
			}
			else
			{
				// This path replaces the source's current clip and sets its volume, so any sound
				// already playing on it is cut off.
				audioSource.volume = volume;
				audioSource.clip = audioClips[0];
				audioSource.Play();
			}

		}
		else
		{
			int randomClipIndex = UnityEngine.Random.Range(0, len);
			
			
			if (oneShot)
			{
				audioSource.PlayOneShot(audioClips[randomClipIndex], volume);
			}
			else
			{
				audioSource.volume = volume;
				audioSource.clip = audioClips[randomClipIndex];
				audioSource.Play();
			}
			
		}

	}

	// external sound call API

	/*
	*	Explosion
	*/

	public static void PlayBarrelExplosion(float volume = 1)
	{
		// PlaySoundWeapon applies the SFX mute check. There is no cooldown here, so every call
		// plays.
		PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.BARREL_ROCKET_EXPLODE, volume);
	}

	public static void PlaySpiderBite(float volume = 1)
	{
		if (_lastSpiderBite > SPIDER_BITE_DELAY)
		{
			PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.SPIDER_BITE, volume);
			_lastSpiderBite = 0;
		}
	}

	/// <summary>
	/// Shares the _lastSpiderWebStick timer with PlayWebOnWallBroke, so when a stick and a break
	/// come within 0.1 s of each other, only the first plays.
	/// </summary>
	public static void PlayWebOnWallStick(float volume = 1)
	{
		if (_lastSpiderWebStick > SPIDER_WEB_STICK_DELAY)
		{
			PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.SPIDER_WEB_STICK, volume);
			_lastSpiderWebStick = 0;
		}
	}

	public static void PlayWebOnWallBroke(float volume = 1)
	{
		if (_lastSpiderWebStick > SPIDER_WEB_STICK_DELAY)
		{
			PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.SPIDER_WEB_BROKE, volume);
			_lastSpiderWebStick = 0;
		}
	}

	public static void PlayHaySound(AudioSource audioSource, float volume = 1)
	{
		if (_lastHay > HAY_DELAY)
		{
			PlaySoundWeapon(audioSource, WeaponSoundType.HAY_HIT, volume);
			_lastHay = 0;
		}
	}

	/// <summary>
	/// Plays directly on the registered ragdoll source, with no mute or cooldown check.
	/// </summary>
	public static void PlayInRagdollAudioSource(AudioClip clip, float volume)
	{
		_mainRagdollAudioSource.PlayOneShot(clip, volume);
	}

	/// <summary>
	/// WeaponSound's static method does not go through PlaySoundWeapon, so the mute check is done
	/// here.
	/// </summary>
	public static void PlayMineExplosion(float volume = 1)
	{
		if (_muteSFX == true)
		{
			return;
		}

		WeaponSound.PlayMineExplosion(_mainRagdollAudioSource, volume);
	}
	

	public static void PlayPiranhas(float volume = 1)
	{
		if (_muteSFX == true)
		{
			return;
		}

		if (_lastPiranhas > PIRANHAS_DELAY)
		{
			WeaponSound.PlayPiranhaAttack(_mainRagdollAudioSource, volume);
			_lastPiranhas = 0;
		}
	}

	public static void PlayHookAttach(float volume = 1)
	{
		if (_muteSFX == true)
		{
			return;
		}

		if (_lastHookAttach > HOOK_ATTACH_DELAY)
		{
			PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.HOOK_ATTACH, volume);
			_lastHookAttach = 0;
		}
	}
	
	/// <summary>
	/// Shares the hook cooldown timer with PlayHookAttach.
	/// </summary>
	public static void PlayHookBroke(float volume = 1)
	{
		if (_muteSFX == true)
		{
			return;
		}

		if (_lastHookAttach > HOOK_ATTACH_DELAY)
		{
			PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.HOOK_BROKE, volume);
			_lastHookAttach = 0;
		}
	}

	public static void PlaySpring(float volume = 1)
	{
		if (_muteSFX == true)
		{
			return;
		}

		WeaponSound.PlaySpring(_mainRagdollAudioSource, volume);
	}

	public static void PlayLightningStrike(float volume = 1)
	{
		if (_muteSFX == true)
		{
			return;
		}

		if (_lastLightning > LIGHTNING_DELAY)
		{
			PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.TESLA_HIT_ROBOT, volume);
			_lastLightning = 0;
		}
	}

	public static void PlayWaterSplash(float volume = 1)
	{
		if (_muteSFX == true)
		{
			return;
		}

		if (_lastWaterSplash > WATERSPLASH_DELAY)
		{
			PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.WATER_SPLASH, volume);
			_lastWaterSplash = 0;
		}
	}
	
	
	public static void PlayTeleportCubeExplosion(float volume = 1)
	{
		PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.CUBE_TELEPORT_EXPL, volume);
	}

	public static void PlaySpringExplosion(float volume = 1)
	{
		PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.SPRING_EXPLODE, volume);
	}

	public static void PlayRocketExplosion(float volume = 1)
	{
		if (_muteSFX == true)
		{
			return;
		}

		WeaponSound.PlayRocketExplode(_mainRagdollAudioSource, volume);
	}
	
	public static void PlayGrenadeExplosion(float volume = 1)
	{
		if (_muteSFX == true)
		{
			return;
		}

		WeaponSound.PlayGrenadeExplosion(_mainRagdollAudioSource, volume);
	}

	public static void PlayTornLimb(float volume = 1)
	{
		if (_lastTornLimb > TORN_LIMB_DELAY)
		{
			PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.TORN_LIMB, volume);
			// Reset even when PlaySoundWeapon returned without sound, for example while SFX are
			// muted.
			_lastTornLimb = 0;
		}

	}

	/// <summary>
	/// When value is true and the idle source is silent, starts the _ragdollFireIdle clip looping
	/// on it; otherwise stops the source.
	/// </summary>
	public static void PlayRagdollIdleFire(bool value, int countParts)
	{

		if (_instance == null || _mainRagdollAudioSourceIdle == null)
		{
			Debug.Log("SoundManager.PlaySound ERROR _instance " + _instance + " _mainRagdollAudioSourceIdle " +
			          _mainRagdollAudioSourceIdle);
			return;
		}

		if (value == true && _mainRagdollAudioSourceIdle.isPlaying == false)
		{
			_mainRagdollAudioSourceIdle.clip = _instance._ragdollFireIdle;
			_mainRagdollAudioSourceIdle.loop = true;
			_mainRagdollAudioSourceIdle.Play();
		}
		else
		{
			_mainRagdollAudioSourceIdle.Stop();
		}

		// Clamping the constant 0.5 to the range 0.1..1 yields 0.5, so the idle fire always plays
		// at half volume.
		float volume = Mathf.Clamp(0.5f, 0.1f, 1f);
		_mainRagdollAudioSourceIdle.volume = volume;
	}

	/// <summary>
	/// These methods take the source from the caller. A null source makes PlaySoundWeapon use the
	/// manager's own AudioSource.
	/// </summary>
	public static void PlayFishBounce(AudioSource audioSource, float volume)
	{
		if (_lastFishBounce > FISH_BOUNCE_DELAY)
		{
			PlaySoundWeapon(audioSource, WeaponSoundType.FISH_BOUNCE, volume);
			_lastFishBounce = 0;
		}
	}

	public static void PlayFishAir(AudioSource audioSource, float volume)
	{
		if (_lastFishAir > FISH_AIR_DELAY)
		{
			PlaySoundWeapon(audioSource, WeaponSoundType.FIS_AIR, volume);
			_lastFishAir = 0;
		}
	}

	public static void PlayGravity(AudioSource source, float volume)
	{
		if (_lastGravity > GRAVITY_DELAY)
		{
			PlaySoundWeapon(source, WeaponSoundType.GRAVITY_ACTIVATE, volume);
			_lastGravity = 0;
		}
	}

	public static void PlayIceBreak(AudioSource source, float volume)
	{
		if (_lastIceBreak > ICE_BREAK_DELAY)
		{
			PlaySoundWeapon(source, WeaponSoundType.DRAGON_ICE_BREAK, volume);
			_lastIceBreak = 0;
		}
	}

	public static void PlaySpikeAttack(AudioSource source, float volume)
	{
		if (_lastSpikeAttack > SPIKE_ATTACK_DELAY)
		{
			PlaySoundWeapon(source, WeaponSoundType.SPIKES_ATTACK, volume);
			_lastSpikeAttack = 0;
		}
	}

	public static void PlayMTeslaAttack(AudioSource source, float volume)
	{
		if (_lastMTeslaAttack > M_TESLA_ATTACK_DELAY)
		{
			PlaySoundWeapon(source, WeaponSoundType.M_TESLA_SHOT, volume);
			_lastMTeslaAttack = 0;
		}
	}

	public static void PlayMAxeHitTable(AudioSource source, float volume)
	{
		if (_lastMAxeHitTable > M_AXE_HIT_TABLE_DELAY)
		{
			PlaySoundWeapon(source, WeaponSoundType.M_AXE_HIT_TABLE, volume);
			_lastMAxeHitTable = 0;
		}
	}
	
	/// <summary>
	/// The cooldown is BALOON_POP_DELAY, the only delay declared const, 0.15 s.
	/// </summary>
	public static void PlayBaloonPop(float volume = 1)
	{
		if (_lastBaloonPop > BALOON_POP_DELAY)
		{
			PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.HM_BALOON_POP, volume);
			_lastBaloonPop = 0;
		}
	}

	public static void PlayCDWeaponHit(float volume = 1)
	{
		PlaySoundWeapon(_mainRagdollAudioSource, WeaponSoundType.CD_WEAPON_HIT, volume);
	}
	
	/// <summary>
	/// No cooldown, so rapid box pops can stack as overlapping one-shots on the same source.
	/// </summary>
	public static void PlayBoxPop(AudioSource source, float volume = 1)
	{
		PlaySoundWeapon(source, WeaponSoundType.BOX_POP, volume);
	}
	
}
