/*
 * Plays interface and cartoon sound effects through static methods that route to one scene
 * instance, registered in Start. Each method checks that the instance, its AudioSource and the
 * assigned clip exist, and otherwise does nothing. Calls made before Start, or with an empty
 * inspector slot, are therefore silent rather than failing. Interface clips go to the AudioSource
 * on this GameObject, and cartoon clips go to a separate source on a child. Sell and weapon-unlock
 * sounds are throttled by static timers that Update advances every frame.
 */
using UnityEngine;

public class UISounds : MonoBehaviour
{
    /// <summary>
    /// Stays null until Start runs; if several of these components exist, the one whose Start runs
    /// last is the one all static calls use.
    /// </summary>
    private static UISounds _instance;

    [Header("UI")]
    [SerializeField]
    private AudioClip _sellWeapon;

    [SerializeField]
    private AudioClip _guiButton;

    [SerializeField]
    private AudioClip _guiCategory;

    [SerializeField]
    private AudioClip _placeWeapon;

    [SerializeField]
    private AudioClip _placeWeaponMobile;

    [SerializeField]
    private AudioClip _pickWeapon;

    [SerializeField]
    private AudioClip _noPlaceWeapon;

    [SerializeField]
    private AudioClip _achiveComplete;

    [SerializeField]
    private AudioClip _newRecord;

    [SerializeField]
    private AudioClip _newWeaponOpen;

    [SerializeField]
    private AudioClip _showMenu;

    [SerializeField]
    private AudioClip _hideMenu;

    [SerializeField]
    private AudioClip _openRagdollDoor;

    [SerializeField]
    private AudioClip _closeRagdollDoor;

    [SerializeField]
    private AudioClip _swapRotationWeapon;

    [SerializeField]
    private AudioClip _cleanScreen;
    [SerializeField]
    private AudioClip _noMoney;
    [SerializeField]
    private AudioClip _upgradeWeapon;
    [SerializeField]
    private AudioClip _upgradeMenuSwitch;
    [SerializeField]
    private AudioClip _openRecordMenu;
    [SerializeField]
    private AudioClip _openRecordMenuNoRecord;
    [SerializeField]
    private AudioClip _openNewHat;
    [SerializeField]
    private AudioClip _openNewSkin;

    /// <summary>
    /// Cartoon clips are played only through _audioSourceCartoon and are the clips
    /// RemoveCartoonAudioSource unloads.
    /// </summary>
    [Header("cartoon")]
    [SerializeField]
    private AudioClip _cartoon_1_bulck;
    [SerializeField]
    private AudioClip _cartoon_2_computerIdle;
    [SerializeField]
    private AudioClip _cartoon_3_conveyor;
    [SerializeField]
    private AudioClip _cartoon_4_stupidWhoop;
    [SerializeField]
    private AudioClip _cartoon_5_redButton;
    [SerializeField]
    private AudioClip _cartoon_6_moveRagdoll;
    [SerializeField]
    private AudioClip _cartoon_7_mistery;


    private AudioSource _audioSource;
    /// <summary>
    /// Separate source on a child object, so cartoon clips follow that source's volume and settings
    /// instead of the interface source's.
    /// </summary>
    private AudioSource _audioSourceCartoon;
    /// <summary>
    /// Seconds since the last accepted sell call; it starts at zero, so sell calls in roughly the
    /// first 0.3 seconds after load are ignored.
    /// </summary>
    private static float _lastSell;
    /// <summary>
    /// Minimum gap in seconds between sell sounds, compared with a strict greater-than in
    /// PlaySellWeapon.
    /// </summary>
    private static float MAX_SELL_DELAY = 0.3f;
    private static float _lastWeaponOpen;
    private static float WEAPON_OPEN_DELAY = 0.3f;

    public static UISounds instance
    {
        // Null before Start; callers of instance members such as NewRecord must check it
        // themselves.
        get { return _instance; }
    }

    private void Start()
    {
        _instance = this;

        // GetComponent returns null if this GameObject has no AudioSource, and every interface
        // method then skips playback.
        _audioSource = GetComponent<AudioSource>();
        // A bare name makes Find search only direct children; without a child named cartoonSource,
        // Find returns null and reading gameObject throws, so _audioSourceCartoon stays unset.
        _audioSourceCartoon = transform.Find("cartoonSource").gameObject.GetComponent<AudioSource>();
    }

    void Update()
    {
        // Time.deltaTime is scaled time, so with Time.timeScale at zero both timers stop and the
        // throttled sounds stay blocked.
        float delta = Time.deltaTime;
        _lastSell += delta;
        _lastWeaponOpen += delta;
    }

    /// <summary>
    /// Plays at most one sell sound per 0.3 seconds, however often it is called.
    /// </summary>
    public static void PlaySellWeapon()
    {
        // Если прошло достаточное количество секунд после продажи
        if (_lastSell > MAX_SELL_DELAY)
        {
            // Если есть все
            if( (_instance != null) && (_instance._audioSource != null) && (_instance._sellWeapon != null) )
            {
                _instance._audioSource.PlayOneShot(_instance._sellWeapon);
            }

            // The timer is reset only on accepted calls, even if playback was skipped, so dropped
            // calls do not extend the wait: after a play at 1.0 s, calls at 1.1 and 1.2 are
            // ignored and the first call after about 1.3 s plays.
            _lastSell = 0.0f;
        }
    }

    public static void PlayGuiButton()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._guiButton != null))
        {
            _instance._audioSource.PlayOneShot(_instance._guiButton);
        }
    }

    public static void PlayGuiCategory()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._guiCategory != null))
        {
            _instance._audioSource.PlayOneShot(_instance._guiCategory);
        }
    }

    public static void PlayPlaceWeapon()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._placeWeaponMobile != null))
        {
            _instance._audioSource.PlayOneShot(_instance._placeWeaponMobile);
        }
    }

    public static void PlayPickWeapon()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._pickWeapon != null))
        {
            _instance._audioSource.PlayOneShot(_instance._pickWeapon);
        }
    }

    public static void NoPlaceWeapon()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._noPlaceWeapon != null))
        {
            _instance._audioSource.PlayOneShot(_instance._noPlaceWeapon);
        }
    }

    public static void AchiveComplete()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._achiveComplete != null))
        {
            _instance._audioSource.PlayOneShot(_instance._achiveComplete);
        }
    }

    /// <summary>
    /// Unlike the static methods, this has no null checks, so it needs a started instance with
    /// _audioSource and _newRecord assigned, reached for example through UISounds.instance.
    /// </summary>
    public void NewRecord()
    {
        _audioSource.PlayOneShot(_newRecord);
    }

    /// <summary>
    /// Uses the same throttle pattern as PlaySellWeapon but with its own timer, so sell and unlock
    /// sounds never block each other.
    /// </summary>
    public static void NewWeaponOpen()
    {
        // Если прошло достаточное количество секунд после открытия оружия
        if (_lastWeaponOpen > WEAPON_OPEN_DELAY)
        {
            // Если есть все
            if ((_instance != null) && (_instance._audioSource != null) && (_instance._newWeaponOpen != null))
            {
                // The volume scale of 2.5 multiplies the source volume for this clip only.
                _instance._audioSource.PlayOneShot(_instance._newWeaponOpen, 2.5f);
            }

            _lastWeaponOpen = 0.0f;
        }
    }

    public static void ShowMenu()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._showMenu != null))
        {
            _instance._audioSource.PlayOneShot(_instance._showMenu);
        }
    }

    public static void HideMenu()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._hideMenu != null))
        {
            _instance._audioSource.PlayOneShot(_instance._hideMenu);
        }
    }

    public static void OpenRagdollDoor()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._openRagdollDoor != null))
        {
            _instance._audioSource.PlayOneShot(_instance._openRagdollDoor);
        }
    }

    public static void CloseRagdollDoor()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._closeRagdollDoor != null))
        {
            _instance._audioSource.PlayOneShot(_instance._closeRagdollDoor);
        }
    }

    public static void SwapRotationWeapon()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._swapRotationWeapon != null))
        {
            _instance._audioSource.PlayOneShot(_instance._swapRotationWeapon);
        }
    }

    public static void CleanScreen()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._cleanScreen != null))
        {
            _instance._audioSource.PlayOneShot(_instance._cleanScreen);
        }
    }

    /////////////////////////////////////////////КАРТООН

    public static void Cartoon_1()
    {
        // The cartoon methods check _audioSourceCartoon instead of _audioSource, so they still
        // play when only the child source exists.
        if ((_instance != null) && (_instance._audioSourceCartoon != null) && (_instance._cartoon_1_bulck != null))
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_1_bulck);
        }
    }

    public static void Cartoon_2()
    {        
        if ((_instance != null) && (_instance._audioSourceCartoon != null) && (_instance._cartoon_2_computerIdle != null))
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_2_computerIdle);
        }     
    }

    public static void Cartoon_3()
    {
        if ((_instance != null) && (_instance._audioSourceCartoon != null) && (_instance._cartoon_3_conveyor != null))
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_3_conveyor);    
        }
    }

    public static void Cartoon_4()
    {
        if ((_instance != null) && (_instance._audioSourceCartoon != null) && (_instance._cartoon_4_stupidWhoop != null))
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_4_stupidWhoop);
        }
    }

    public static void Cartoon_5()
    {
        if ((_instance != null) && (_instance._audioSourceCartoon != null) && (_instance._cartoon_5_redButton != null))
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_5_redButton);
        }
    }

    public static void Cartoon_6()
    {
        if ((_instance != null) && (_instance._audioSourceCartoon != null) && (_instance._cartoon_6_moveRagdoll != null))
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_6_moveRagdoll);
        }
    }

    public static void Cartoon_7()
    {
        if ((_instance != null) && (_instance._audioSourceCartoon != null) && (_instance._cartoon_7_mistery != null))
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_7_mistery);
        }
    }
    /// <summary>
    /// Frees the loaded sample data of all seven cartoon clips while leaving the sources and clip
    /// references assigned; only _instance is checked, so every cartoon slot must be filled for
    /// this to complete.
    /// </summary>
    public static void RemoveCartoonAudioSource() 
    {
        if (_instance != null)
        {
           Debug.Log("RemoveCartoonAudioSource");
            _instance._cartoon_1_bulck.UnloadAudioData();
            _instance._cartoon_2_computerIdle.UnloadAudioData();
            _instance._cartoon_3_conveyor.UnloadAudioData();
            _instance._cartoon_4_stupidWhoop.UnloadAudioData();
            _instance._cartoon_5_redButton.UnloadAudioData();
            _instance._cartoon_6_moveRagdoll.UnloadAudioData();
            _instance._cartoon_7_mistery.UnloadAudioData();
        }
        
    }

    /// <summary>
    /// From here the methods return to the interface source on this GameObject.
    /// </summary>
    public static void NoMoney()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._noMoney != null))
        {
            _instance._audioSource.PlayOneShot(_instance._noMoney);
        }
    }

    public static void UpgradeWeapon()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._upgradeWeapon != null))
        {
            _instance._audioSource.PlayOneShot(_instance._upgradeWeapon);
        }
    }

    public static void UpgradeMenuSwitch()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._upgradeMenuSwitch != null))
        {
            _instance._audioSource.PlayOneShot(_instance._upgradeMenuSwitch);
        }
    }

    /// <summary>
    /// Plays _openRecordMenu, and OpenDestroyRecordsNoRecord plays the alternative clip through the
    /// same source, so the caller picks which one fits.
    /// </summary>
    public static void OpenDestroyRecords()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._openRecordMenu != null))
        {
            _instance._audioSource.PlayOneShot(_instance._openRecordMenu);
        }
    }

    public static void OpenDestroyRecordsNoRecord()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._openRecordMenuNoRecord != null))
        {
            _instance._audioSource.PlayOneShot(_instance._openRecordMenuNoRecord);
        }
    }

    public static void OpenNewHat()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._openNewHat != null))
        {
            _instance._audioSource.PlayOneShot(_instance._openNewHat);
        }
    }

    /// <summary>
    /// Shares the same guard and source as OpenNewHat and differs only in the clip it plays.
    /// </summary>
    public static void OpenNewSkin()
    {
        if ((_instance != null) && (_instance._audioSource != null) && (_instance._openNewSkin != null))
        {
            _instance._audioSource.PlayOneShot(_instance._openNewSkin);
        }
    }
}
