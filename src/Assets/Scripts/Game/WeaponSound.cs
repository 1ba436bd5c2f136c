/*
 * Plays weapon and creature sound effects through static methods that any code can call with its
 * own AudioSource. A scene instance's Start fills shared static clip arrays from its
 * inspector-configured selector list, and its Update advances shared per-sound timers each frame.
 * A typical Play method returns when the SFX mute flag is set, skips when its timer has not passed
 * its delay constant, picks a random clip with slightly randomized pitch, plays it as a one-shot
 * and zeroes the timer. Because timers and caches are static, throttling is global across all
 * sources rather than per object, and it relies on an active instance running Update.
 */
using UnityEngine;

public class WeaponSound : MonoBehaviour
{
    public static float lastTeleportIn { get { return _lastTeleportIn; } }

    /// <summary>
    /// Inspector list that pairs a WeaponSoundType with its clips; GetAudioClipByEnum scans it in
    /// order and the first entry of a matching type wins, so later entries of the same type are
    /// never returned.
    /// </summary>
    [SerializeField] WeaponSoundSelector[] weaponSoundSelector;

    AudioSource _defaultAudioSource;

    /// <summary>
    /// Clip caches shared by all instances. Each one is filled by the first instance whose selector
    /// list has that type, and a Play method whose cache is still null returns without playing
    /// anything.
    /// </summary>
    static AudioClip[] _cashedAudioClipsMinigun;
    static AudioClip[] _cashedAudioClipsRardollHit;
    static AudioClip[] _cashedAudioClipsRardollHitFrozen;
    static AudioClip[] _cashedAudioClipsAcidHit;
    static AudioClip[] _cashedAudioClipsMineExplosion;
    static AudioClip[] _cashedAudioClipsRocketLauncher;
    static AudioClip[] _cashedAudioClipsAxeHit;
    static AudioClip[] _cashedAudioClipsSawHit;
    static AudioClip[] _cashedAudioClipsShurikenGunShoot;
    static AudioClip[] _cashedAudioClipsShirikenHit;
    static AudioClip[] _cashedAudioClipsShirikenHitWall;
    static AudioClip[] _cashedAudioClipsGrenadeExplosion;
    static AudioClip[] _cashedAudioClipsGrenadeJump;
    static AudioClip[] _cashedAudioClipsPiranha;
    static AudioClip[] _cashedAudioClipsSpring;
    static AudioClip[] _cashedAudioClipsBugJump;
    static AudioClip[] _cashedAudioClipsBugAttack;
    static AudioClip[] _cashedAudioClipsRocketExplode;
    static AudioClip[] _cashedAudioClipsHideWeapon;
    static AudioClip[] _cashedAudioClipsShootgun;
    static AudioClip[] _cashedAudioClipsAcidUpgradeHitWall;
    static AudioClip[] _cashedAudioClipsInTeleport;
    static AudioClip[] _cashedAudioClipsInTeleportDungeon;

    /// <summary>
    /// Seconds since each sound last played, advanced in Update and zeroed by the matching Play
    /// method. Starting at 1 lets a sound whose delay is under 1 second play on its very first
    /// call, e.g. the minigun check 1 &gt; 0.05 passes.
    /// </summary>
    static float _lastMinigun = 1;
    static float _lastRagdollHit = 1;
    static float _lastAcidHit = 1;
    static float _lastRocketLaunch = 1;
    static float _lastAxe = 1;
    static float _lastSaw = 1;
    static float _lastShuriken = 1;
    static float _lastShurikenHitWall = 1;
    static float _lastGrenageJump = 1;
    static float _lastGrenageExplode = 1;
    static float _lastBugHit = 1;
    static float _lastBugJump = 1;
    static float _lastRocketExplode = 1;
    static float _lastHideWeapon = 1;
    static float _lastShootgun = 1;
    static float _lastAcidUpgradeHitWall = 1;
    static float _lastTeleportIn = 1;
    static float _lastMineExpl = 1;

    static float _mineVolumeMultip = 1; //помножувач, таким чином різкі вибухи збулліш, будуть потихоньку збільшувати громкість

    static float _lastSheepDoor = 1;
    static float _lastSheepAppear = 1;
    static float _lastAxeHitWall = 1;
    static float _lastSheepExplotion = 1;

    /// <summary>
    /// Minimum gap in seconds between two plays of the same sound; a call that arrives sooner is
    /// dropped, not queued. The test is a strict greater-than, so a timer exactly equal to the
    /// delay still blocks.
    /// </summary>
    const float MAX_MINIGUN_DELAY = 0.05f;
    const float RAGDOLL_HIT_DELAY = 0.25f;
    const float ACID_HIT_DELAY = 0.05f;
    const float MAX_ROCKET_LAUNCH_DELAY = 0.3f;
    const float MAX_AXE_DELAY = 0.2f;
    const float MAX_SAW_DELAY = 0.16f;
    const float SHURIKEN_DELAY = 0.1f;
    const float SHURIKEN_WALL_DELAY = 0.03f;
    const float GRENADE_JUMP_DELAY = 0.05f;
    const float GRENADE_EXPLODE_DELAY = 0.05f;
    const float BUG_HIT_DELAY = 0.05f;
    const float BUG_JUMP_DELAY = 0.05f;
    const float ROCKET_EXPLODE_DELAY = 0.05f;
    const float HIDE_WEAPON_DELAY = 0.2f;
    const float SHOOTGUN_DELAY = 0.05f;
    const float ACID_UPGRADE_HIT_DELAY = 0.05f;
    /// <summary>
    /// Larger than the initial timer value of 1, so the first teleport-in sound can only play once
    /// Update has added more than one further second to the timer.
    /// </summary>
    public const float TELEPORT_IN_DELAY = 2f;
    const float MINE_DELAY = 0.05f;
    const float SHEEP_DOOR_DELAY = 0.15f;
    const float SHEEP_APPEAR_DELAY = 0.15f;
    const float AXE_HIT_WALL_DELAY = 0.15f;
    const float SHEEP_EXPLOTION_DELAY = 0.15f;


    static WeaponSound _instance;
    const bool NEED_DEBUG_LOG = false;

    // Use this for initialization
    void Start()
    {
        _instance = this;
        _defaultAudioSource = GetComponent<AudioSource>();
        // Each cache is loaded only while it is null, so clips loaded by an earlier instance stay
        // in place, and a later instance cannot replace them with its own selector list.
        if (_cashedAudioClipsMinigun == null)
        {
            _cashedAudioClipsMinigun = GetAudioClipByEnum(WeaponSoundType.MINIGUN_SHOOT);
        }
        if (_cashedAudioClipsRardollHit == null)
        {
            _cashedAudioClipsRardollHit = GetAudioClipByEnum(WeaponSoundType.RAGDOLL_HIT_WALL);
        }
        if (_cashedAudioClipsAcidHit == null)
        {
            _cashedAudioClipsAcidHit = GetAudioClipByEnum(WeaponSoundType.POISONGUN_HIT_RAGDOLL);
        }
        if (_cashedAudioClipsMineExplosion == null)
        {
            _cashedAudioClipsMineExplosion = GetAudioClipByEnum(WeaponSoundType.MINE_EXPLODE);
        }
        if (_cashedAudioClipsRocketLauncher == null)
        {
            _cashedAudioClipsRocketLauncher = GetAudioClipByEnum(WeaponSoundType.ROCKETLAUNCHER_LAUNCH);
        }
        if (_cashedAudioClipsAxeHit == null)
        {
            _cashedAudioClipsAxeHit = GetAudioClipByEnum(WeaponSoundType.AXE_HIT);
        }
        if (_cashedAudioClipsSawHit == null)
        {
            _cashedAudioClipsSawHit = GetAudioClipByEnum(WeaponSoundType.SAW_HIT);
        }
        if (_cashedAudioClipsShirikenHit == null)
        {
            _cashedAudioClipsShirikenHit = GetAudioClipByEnum(WeaponSoundType.SHURIKEN_HIT_RAGDOLL);
        }
        if (_cashedAudioClipsShirikenHitWall == null)
        {
            _cashedAudioClipsShirikenHitWall = GetAudioClipByEnum(WeaponSoundType.SHURIKEN_HIT_WALL);
        }
        if (_cashedAudioClipsGrenadeJump == null)
        {
            _cashedAudioClipsGrenadeJump = GetAudioClipByEnum(WeaponSoundType.GRENADE_JUMP);
        }
        if (_cashedAudioClipsGrenadeExplosion == null)
        {
            _cashedAudioClipsGrenadeExplosion = GetAudioClipByEnum(WeaponSoundType.GRENADE_EXPLODE);
        }
        if (_cashedAudioClipsShurikenGunShoot == null)
        {
            _cashedAudioClipsShurikenGunShoot = GetAudioClipByEnum(WeaponSoundType.SHURIKEN_SHOOT);
        }
        if (_cashedAudioClipsPiranha == null)
        {
            _cashedAudioClipsPiranha = GetAudioClipByEnum(WeaponSoundType.PIRANHA_ATTACK);
        }
        if (_cashedAudioClipsSpring == null)
        {
            _cashedAudioClipsSpring = GetAudioClipByEnum(WeaponSoundType.SPRING);
        }
        if (_cashedAudioClipsBugJump == null)
        {
            _cashedAudioClipsBugJump = GetAudioClipByEnum(WeaponSoundType.MONSTER_JUMP);
        }
        if (_cashedAudioClipsBugAttack == null)
        {
            _cashedAudioClipsBugAttack = GetAudioClipByEnum(WeaponSoundType.MONSTER_ATTACK);
        }
        if (_cashedAudioClipsRocketExplode == null)
        {
            _cashedAudioClipsRocketExplode = GetAudioClipByEnum(WeaponSoundType.ROCKET_EXPLODE);
        }
        if (_cashedAudioClipsRardollHitFrozen == null)
        {
            _cashedAudioClipsRardollHitFrozen = GetAudioClipByEnum(WeaponSoundType.RAGDOLL_HIT_WALL_FROZEN);
        }
        if (_cashedAudioClipsHideWeapon == null)
        {
            _cashedAudioClipsHideWeapon = GetAudioClipByEnum(WeaponSoundType.WEAPON_HIDE);
        }
        if (_cashedAudioClipsShootgun == null)
        {
            _cashedAudioClipsShootgun = GetAudioClipByEnum(WeaponSoundType.SHOOTGUN_SHOOT);
        }
        if (_cashedAudioClipsAcidUpgradeHitWall == null)
        {
            _cashedAudioClipsAcidUpgradeHitWall = GetAudioClipByEnum(WeaponSoundType.POISONGUN_UPGRADE_HIT_WALL);
        }
        if (_cashedAudioClipsInTeleport == null)
        {
            _cashedAudioClipsInTeleport = GetAudioClipByEnum(WeaponSoundType.TELEPORT_IN);
        }
        if (_cashedAudioClipsInTeleportDungeon == null)
        {
            // Dungeon teleport clips come from the M_PORTAL entry; PlayInTeleport needs this cache
            // loaded even for the ordinary teleport sound.
            _cashedAudioClipsInTeleportDungeon = GetAudioClipByEnum(WeaponSoundType.M_PORTAL);
        }
    }


    /// <summary>
    /// Advances every shared timer by the frame time. Since the timers are static, each active
    /// WeaponSound adds deltaTime once per frame, so two instances make every delay pass twice as
    /// fast; with no instance the timers stop and any throttled sound stays blocked after it has
    /// played once.
    /// </summary>
    void Update()
    {
        var deltatime = Time.deltaTime;
        _lastRagdollHit +=deltatime;
        _lastMinigun += deltatime;
        _lastAcidHit += deltatime;
        _lastRocketLaunch += deltatime;
        _lastAxe += deltatime;
        _lastSaw += deltatime;
        _lastShuriken += deltatime;
        _lastShurikenHitWall += deltatime;
        _lastGrenageJump += deltatime;
        _lastGrenageExplode += deltatime;
        _lastBugHit += deltatime;
        _lastBugJump += deltatime;
        _lastRocketExplode += deltatime;
        _lastHideWeapon += deltatime;
        _lastShootgun += deltatime;
        _lastAcidUpgradeHitWall += deltatime;
        _lastTeleportIn += deltatime;
        _lastMineExpl += deltatime;
        _lastSheepDoor += deltatime;
        _lastSheepAppear += deltatime;
        _lastAxeHitWall += deltatime;
        _lastSheepExplotion += deltatime;
        // Only runs after a mine explosion has dropped the multiplier below 1; it climbs by 2 per
        // second and is clamped so it never goes above 1, taking 0.2 s to recover from 0.6.
        if (_mineVolumeMultip < 1)
        {
            _mineVolumeMultip += deltatime * 2;
            if (_mineVolumeMultip > 1)
            {
                _mineVolumeMultip = 1;
            }
        }
    }



    /// <summary>
    /// Returns the clips of the first selector entry with a matching type, or null when the list is
    /// unassigned or has no such entry; Start stores that null, which leaves the related Play
    /// method silent.
    /// </summary>
    public AudioClip[] GetAudioClipByEnum(WeaponSoundType type)
    {
        if (weaponSoundSelector == null)
        {
            Debug.Log("please initialize WeaponSound component!");
            return null;
        }

        var count = weaponSoundSelector.Length;
        for (var i = 0; i < count; i++)
        {
            if (weaponSoundSelector[i].type == type)
            {
                return weaponSoundSelector[i].audioClips;
            }
        }
        return null;
    }

    /// <summary>
    /// Plays a random minigun clip at most once per 0.05 s. Mute and throttle checks run before the
    /// null checks, and the timer is zeroed only after a clip has played, so a rejected call does
    /// not push back the next one.
    /// </summary>
    public static void PlayMinigun(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastMinigun > MAX_MINIGUN_DELAY)
        {
            if (_cashedAudioClipsMinigun == null ||
                audioSource == null)
            {
                return;
            }
            // Pitch is written to the caller's AudioSource and stays there, so later sounds from
            // that source use it too; the float overload of Random.Range picks a value from 0.9 to
            // 1.1 inclusive.
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsMinigun.Length;
            // The int overload of Random.Range excludes the upper bound, so Random.Range(0, count)
            // gives an index from 0 to count-1; with count 0 it yields 0, so each configured clip
            // list must hold at least one clip.
            if(count == 1)
            {
                audioSource.PlayOneShot(_cashedAudioClipsMinigun[0], volume);

            } else {
                var rand = Random.Range(0, count);
                audioSource.PlayOneShot(_cashedAudioClipsMinigun[rand], volume);
            }
            _lastMinigun = 0;
        }
    }

    /// <summary>
    /// Picks the frozen or normal ragdoll wall-hit clips from isFrozen, but both share one 0.25 s
    /// timer, so a frozen hit right after a normal one is dropped.
    /// </summary>
    public static void PlayRagdollHit(AudioSource audioSource, bool isFrozen, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastRagdollHit > RAGDOLL_HIT_DELAY)
        {
            if (_cashedAudioClipsRardollHit == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            int count;
            int rand;
            // Frozen hits read the RAGDOLL_HIT_WALL_FROZEN cache, which must hold at least one
            // clip whenever isFrozen can be true.
            if (isFrozen)
            {
                count = _cashedAudioClipsRardollHitFrozen.Length;
                rand = Random.Range(0, count);
                audioSource.PlayOneShot(_cashedAudioClipsRardollHitFrozen[rand], volume);
            }
            else {
                count = _cashedAudioClipsRardollHit.Length;
                rand = Random.Range(0, count);
                audioSource.PlayOneShot(_cashedAudioClipsRardollHit[rand], volume);
            }
            _lastRagdollHit = 0;
        }
    }


    /// <summary>
    /// Acid hits on ragdolls are limited to one sound per 0.05 s, with the same random clip and
    /// pitch choice as the other weapon sounds.
    /// </summary>
    public static void PlayAcidHit(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastAcidHit > ACID_HIT_DELAY)
        {
            if (_cashedAudioClipsAcidHit == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsAcidHit.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsAcidHit[rand], volume);
            _lastAcidHit = 0;
        }
    }

    /// <summary>
    /// Mine explosions scale the requested volume by a shared multiplier and then drop that
    /// multiplier to 0.6, so a quick chain of explosions is quieter and grows louder again as
    /// Update restores it.
    /// </summary>
    public static void PlayMineExplosion(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastMineExpl > MINE_DELAY)
        {
            if (_cashedAudioClipsMineExplosion == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);

            // Example: volume 1 with an explosion 0.1 s after the previous one gives a multiplier
            // of 0.6 + 0.1 × 2 = 0.8, so the clip plays at 0.8; after 0.2 s or more it is back at
            // 1.
            var volumeWithMultip = volume * _mineVolumeMultip;

            var count = _cashedAudioClipsMineExplosion.Length;
            if (count == 1)
            {
                audioSource.PlayOneShot(_cashedAudioClipsMineExplosion[0], volumeWithMultip);

            }
            else {
                var rand = Random.Range(0, count);
                audioSource.PlayOneShot(_cashedAudioClipsMineExplosion[rand], volumeWithMultip);
            }
            _lastMineExpl = 0;
            // Set only after a clip has played, so a muted or throttled call leaves the current
            // multiplier unchanged.
            _mineVolumeMultip = 0.6f;
        }
    }

    /// <summary>
    /// Rocket launches have the longest weapon-fire gap, 0.3 s, so launches faster than about three
    /// per second are heard as fewer sounds.
    /// </summary>
    public static void PlayRocketLaunch(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastRocketLaunch > MAX_ROCKET_LAUNCH_DELAY)
        {
            if (_cashedAudioClipsRocketLauncher == null ||
                audioSource == null)
            {
                return;   
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsRocketLauncher.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsRocketLauncher[rand], volume);
            _lastRocketLaunch = 0;
        }
    }

    /// <summary>
    /// Axe hits allow one sound per 0.2 s; axe wall hits are throttled separately by
    /// PlayAxeHitWall.
    /// </summary>
    public static void PlayAxeHit(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastAxe > MAX_AXE_DELAY)
        {
            if (_cashedAudioClipsAxeHit == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsAxeHit.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsAxeHit[rand], volume);
            _lastAxe = 0;
        }
    }

    /// <summary>
    /// Saw hits use a wider pitch spread of 0.85 to 1.15 and a 0.16 s gap.
    /// </summary>
    public static void PlaySaw(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastSaw > MAX_SAW_DELAY)
        {
            if (_cashedAudioClipsSawHit == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.85f, 1.15f);
            var count = _cashedAudioClipsSawHit.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsSawHit[rand], volume);
            _lastSaw = 0;
        }
    }


    /// <summary>
    /// Not throttled: each unmuted call with a loaded cache and a source plays a clip, so only the
    /// caller's firing rate limits how often it sounds.
    /// </summary>
    public static void PlayShurikenGunShoot(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_cashedAudioClipsShurikenGunShoot == null ||
            audioSource == null)
        {
            return;
        }
        audioSource.pitch = Random.Range(0.9f, 1.1f);
        var count = _cashedAudioClipsShurikenGunShoot.Length;
        var rand = Random.Range(0, count);
        audioSource.PlayOneShot(_cashedAudioClipsShurikenGunShoot[rand], volume);
    }

    /// <summary>
    /// Shuriken hits on ragdolls and on walls keep separate timers, 0.1 s and 0.03 s, so a hit of
    /// one kind never blocks the other.
    /// </summary>
    public static void PlayShurikenHit(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastShuriken > SHURIKEN_DELAY)
        {
            if (_cashedAudioClipsShirikenHit == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsShirikenHit.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsShirikenHit[rand], volume);
            _lastShuriken = 0;
        }
    }

    /// <summary>
    /// Uses the shortest gap of all the delay constants, 0.03 s, which allows up to about 33
    /// wall-hit sounds per second.
    /// </summary>
    public static void PlayShurikenHitWall(AudioSource audioSource, float volume=1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastShurikenHitWall > SHURIKEN_WALL_DELAY)
        {
            if (_cashedAudioClipsShirikenHitWall == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsShirikenHitWall.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsShirikenHitWall[rand], volume);
            _lastShurikenHitWall = 0;
        }
    }

    /// <summary>
    /// Grenade explosions and grenade bounces keep separate 0.05 s timers, so a bounce does not
    /// hold back the explosion sound.
    /// </summary>
    public static void PlayGrenadeExplosion(AudioSource audioSource, float volume=1)
    {
        if (_lastGrenageExplode > GRENADE_EXPLODE_DELAY)
        {
            if (_cashedAudioClipsGrenadeExplosion == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsGrenadeExplosion.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsGrenadeExplosion[rand], volume);
            _lastGrenageExplode = 0;
        }
    }

    /// <summary>
    /// Grenade bounce sounds are limited to one per 0.05 s through their own timer.
    /// </summary>
    public static void PlayGrenadeJump(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastGrenageJump > GRENADE_JUMP_DELAY)
        {
            if (_cashedAudioClipsGrenadeJump == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsGrenadeJump.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsGrenadeJump[rand], volume);
            _lastGrenageJump = 0;
        }
    }


    /// <summary>
    /// Piranha attacks have no timer, so every call that has a loaded cache and a source plays a
    /// clip.
    /// </summary>
    public static void PlayPiranhaAttack(AudioSource audioSource, float volume = 1)
    {
        if (_cashedAudioClipsPiranha == null ||
            audioSource == null)
        {
            return;
        }
        audioSource.pitch = Random.Range(0.9f, 1.1f);
        var count = _cashedAudioClipsPiranha.Length;
        var rand = Random.Range(0, count);
        audioSource.PlayOneShot(_cashedAudioClipsPiranha[rand], volume);
    }

    /// <summary>
    /// Spring sounds have no timer either and play on every call that has a loaded cache and a
    /// source.
    /// </summary>
    public static void PlaySpring(AudioSource audioSource, float volume = 1)
    {
        if (_cashedAudioClipsSpring == null ||
            audioSource == null)
        {
            return;
        }
        audioSource.pitch = Random.Range(0.9f, 1.1f);
        var count = _cashedAudioClipsSpring.Length;
        var rand = Random.Range(0, count);
        audioSource.PlayOneShot(_cashedAudioClipsSpring[rand], volume);
    }

    /// <summary>
    /// Monster jump clips come from the MONSTER_JUMP entry and use their own 0.05 s timer.
    /// </summary>
    public static void PlayBugJump(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastBugJump > BUG_JUMP_DELAY)
        {
            if (_cashedAudioClipsBugJump == null ||
                 audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsBugJump.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsBugJump[rand], volume);
            _lastBugJump = 0;
        }
    }

    /// <summary>
    /// Monster attack clips are throttled by _lastBugHit, which is independent of the jump timer,
    /// so a jump and an attack can sound in the same frame.
    /// </summary>
    public static void PlayBugAttack(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if(_lastBugHit > BUG_HIT_DELAY)
        {
            if (_cashedAudioClipsBugAttack == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsBugAttack.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsBugAttack[rand], volume);
            _lastBugHit = 0;
        }
    }

    /// <summary>
    /// Rocket explosions have their own 0.05 s timer, separate from rocket launches and grenade
    /// explosions.
    /// </summary>
    public static void PlayRocketExplode(AudioSource audioSource, float volume=1)
    {
        if (_lastRocketExplode > ROCKET_EXPLODE_DELAY)
        {
            if (_cashedAudioClipsRocketExplode == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsRocketExplode.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsRocketExplode[rand], volume);
            _lastRocketExplode = 0;
        }
    }

    /// <summary>
    /// Weapon-hide sounds are limited to one per 0.2 s, so quick weapon switching yields at most
    /// about five per second.
    /// </summary>
    public static void PlayHideWeapon(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastHideWeapon > HIDE_WEAPON_DELAY)
        {
            if (_cashedAudioClipsHideWeapon == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsHideWeapon.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsHideWeapon[rand], volume);
            _lastHideWeapon = 0;
        }
    }

    /// <summary>
    /// Shotgun shots are limited to one sound per 0.05 s through their own timer.
    /// </summary>
    public static void PlayShootgun(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastShootgun > SHOOTGUN_DELAY)
        {
            if (_cashedAudioClipsShootgun == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsShootgun.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsShootgun[rand], volume);
            _lastShootgun = 0;
        }
    }

    /// <summary>
    /// Upgraded acid hitting a wall has its own 0.05 s timer, separate from acid hits on ragdolls.
    /// </summary>
    public static void PlayAcidUpgradeHitWall(AudioSource audioSource, float volume = 1)
    {
        if(SoundManager.muteSFX)
        {
            return;
        }
        if (_lastAcidUpgradeHitWall > ACID_UPGRADE_HIT_DELAY)
        {
            if (_cashedAudioClipsAcidUpgradeHitWall == null ||
                audioSource == null)
            {
                return;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            var count = _cashedAudioClipsAcidUpgradeHitWall.Length;
            var rand = Random.Range(0, count);
            audioSource.PlayOneShot(_cashedAudioClipsAcidUpgradeHitWall[rand], volume);
            _lastAcidUpgradeHitWall = 0;
        }
    }

    /// <summary>
    /// Returns true only when a teleport clip actually started, which tells the caller whether the
    /// 2 s window was used; it returns false when muted, throttled or missing a cache or source.
    /// </summary>
    public static bool PlayInTeleport(AudioSource audioSource, float volume = 1, bool idDungeon = false)
    {
        if(SoundManager.muteSFX)
        {
            return false;
        }
        if (_lastTeleportIn > TELEPORT_IN_DELAY)
        {
            // Both teleport caches must be loaded even though each call uses only one of them.
            if (_cashedAudioClipsInTeleport == null ||
                audioSource == null ||
                _cashedAudioClipsInTeleportDungeon == null)
            {
                return false;
            }
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            if (!idDungeon)
            {
                var count = _cashedAudioClipsInTeleport.Length;
                var rand = Random.Range(0, count);
                audioSource.PlayOneShot(_cashedAudioClipsInTeleport[rand], volume);
            }
            else {
                // The dungeon variant plays at a fixed 0.5 volume rather than the volume argument.
                var count = _cashedAudioClipsInTeleportDungeon.Length;
                var rand = Random.Range(0, count);
                audioSource.PlayOneShot(_cashedAudioClipsInTeleportDungeon[rand], 0.5f);
            }
            // One timer covers both teleport variants, so an ordinary and a dungeon teleport
            // within 2 s of each other produce a single sound.
            _lastTeleportIn = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Zeroes the teleport timer without playing anything, which blocks PlayInTeleport for the next
    /// 2 s and makes lastTeleportIn read 0.
    /// </summary>
    public static void resetTeleportTime()
    {
        _lastTeleportIn = 0;
    }


    /// <summary>
    /// Adds its own 0.15 s throttle and then hands playback to SoundManager.PlaySoundWeapon. The
    /// timer is zeroed before that call, so the window starts whatever SoundManager then does.
    /// </summary>
    public static void PlaySheepDoor(AudioSource source, float volume)
    {
        if (_lastSheepDoor > SHEEP_DOOR_DELAY)
        {
            _lastSheepDoor = 0;
            SoundManager.PlaySoundWeapon(source, WeaponSoundType.SHEEP_DOOR , volume, true, true);
        }
    }

    /// <summary>
    /// Same pattern as the sheep door sound, with its own 0.15 s timer.
    /// </summary>
    public static void PlaySheepAppear(AudioSource source, float volume)
    {
        if (_lastSheepAppear > SHEEP_APPEAR_DELAY)
        {
            _lastSheepAppear = 0;
            SoundManager.PlaySoundWeapon(source, WeaponSoundType.SHEEP_APPEAR, volume, true, true);
        }
    }


    /// <summary>
    /// Axe wall hits go through SoundManager with a 0.15 s timer that is separate from the 0.2 s
    /// timer used by PlayAxeHit.
    /// </summary>
    public static void PlayAxeHitWall(AudioSource source, float volume)
    {
        if (_lastAxeHitWall > AXE_HIT_WALL_DELAY)
        {
            _lastAxeHitWall = 0;
            SoundManager.PlaySoundWeapon(source, WeaponSoundType.AXE_HIT_WALL, volume, true, true);
        }
    }
    

    /// <summary>
    /// Same pattern as the other SoundManager-backed sounds, throttled by its own 0.15 s timer.
    /// </summary>
    public static void PlaySheepExplotion(AudioSource source, float volume)
    {
        if (_lastSheepExplotion > SHEEP_EXPLOTION_DELAY)
        {
            _lastSheepExplotion = 0;
            SoundManager.PlaySoundWeapon(source, WeaponSoundType.SHEEP_EXPLOTION, volume, true, true);
        }
    }


    /// <summary>
    /// Not throttled; every call is passed straight to SoundManager.PlaySoundWeapon.
    /// </summary>
    public static void PlayHMDaggerThrow(AudioSource source, float volume)
    {
        SoundManager.PlaySoundWeapon(source, WeaponSoundType.HM_DAGGER_THROW, volume, true, true);
    }
}
