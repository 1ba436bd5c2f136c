/*
 * Runs one persistent game session that moves between a build phase, where weapons are placed on
 * the placement grid, and a play phase, where they act on a ragdoll. Start finds the scene's
 * managers, loads saved counters and marks this object and its mode-specific helpers to survive
 * scene loads. A round runs through LoadGameScene (gated by the free-version start count),
 * StartGame and StopPlay/StopPlayWithMode; AfterClearScreen then loads the empty scene and tears
 * down the ragdoll, effects and damage. The mode string, game-state enum and purchase counters are
 * static, so every caller sees them through Game.instance or the static members. Hand mode also
 * keeps a water pool, a balloon registry and up to four delayed boxes here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Values for the static m_state string; within this class only PLAY_MODE and BUILD_MODE are
    /// ever assigned, and IsFatalityNow tests for FATALITY_MODE.
    /// </summary>
    public const string PLAY_MODE = "play";
    public const string BUILD_MODE = "build";
    public const string FATALITY_MODE = "fatality";
    public const string PRE_FATALITY_MODE = "pre_fatality";

    /// <summary>
    /// Set at the start of Start and never cleared in this class, so Game.instance stays null until
    /// this component's Start has run.
    /// </summary>
    private static Game _instance;

    /// <summary>
    /// Prefab for the buy-full-version dialog that CreateBuyFullVersionMenu builds under the
    /// Canvas.
    /// </summary>
    [SerializeField] private GameObject m_endStartsDialogPref;

    [SerializeField] private GameObject m_dungeonComplete;
    [SerializeField] private AudioClip m_dungeonCompleteText;
    [SerializeField] private AudioClip m_labCompleteText;
    [SerializeField] private AudioClip m_armoryCompleteText;

    private GameObject m_endStartsDialog;

    public GameObject ragdoll_prefab;
    public GameObject log_prefab;
    private PlacementGrid p_grid;
    private GameObject m_ragdollObj;
    private Ragdoll m_ragdollScript;
    /// <summary>
    /// Id handed to the next ragdoll; it starts at 1 and goes up once per CreateRagdoll, so after
    /// the first ragdoll it reads 2.
    /// </summary>
    private int m_ragdollId = 1;
    private GUIManager m_guiManager;
    private HealthGUI m_healthGUI;
    private DecalManager m_decalManager;
    private DamagesManager m_damagesManager;
    private WeaponsHideManager m_weaponsHideManager;
    private FatalityManager m_fatalityManager;
    private GameBackground m_background;
    private ClearScreen m_clearScreen;
    private TeleportManager m_teleportManager;
    private ZeroGEffect m_zeroGEffect;
    private GravityEffect m_gravityEffect;
    private VodooEffect m_vodooEffect;

    private PauseMenu m_pauseMenu;
    private BuildingGUI m_buildingGUI;

    private int step;

    private bool m_inited;
    private bool m_inStop;

    //mask
    private MaskManager m_maskManager;

    /// <summary>
    /// Game speed multiplier; Update copies it into Time.timeScale every frame, and SetSpeed is the
    /// path that also tells the sound system.
    /// </summary>
    public float m_timeSpeed = 1f;
    /// <summary>
    /// Both areas are centred at (0, -0.25) once Start runs; the centre area spans x -9.35..9.35
    /// and y -4.3..3.8, and the game area spans x -9.6..9.6 and y -4.55..4.05.
    /// </summary>
    private Bounds m_centerArea = new Bounds();
    private Bounds m_gameArea = new Bounds();

    /// <summary>
    /// Static, so ChangeState compares against the state left by any earlier Game instance.
    /// </summary>
    private static GAME_STATE m_gameState;

    /// <summary>
    /// Remaining free starts with locked weapons, read from PlayerPrefs key "countStarts" in Start
    /// and written back each time it changes.
    /// </summary>
    private static int m_countStarts;
    private static int m_goldWeaponsArmory;
    /// <summary>
    /// Cap restored by AddFullStartsAfterAdsSucces: 4 starts outside hand mode, or 4 gold weapons
    /// in hand mode.
    /// </summary>
    private const int MAX_STARTS = 4;
    private const int DEFAULT_STARTS = 0;
	private const int MAX_GOLD_WEAPONS = 4;

    /// <summary>
    /// Static timer that FixedUpdate advances; it starts at 1 rather than 0.
    /// </summary>
    public static float m_timeoutLastMineExplosion = 1f;

    private WaterPool m_hmWater;

	/// <summary>
	/// One-shot flag raised by ShowArmoryAddWeaponsTutorial and consumed by the next
	/// AfterClearScreen.
	/// </summary>
	private bool m_needShowArmoryAddWeaponsTutorial;

    /// <summary>
    /// Starts true, and every path in this class that writes it sets it back to true.
    /// </summary>
    private bool m_needShowDialog = true;

    public static string state
    {
        get { return m_state; }
        set { m_state = value; }
    }

    /// <summary>
    /// Static and starting as BUILD_MODE, so the mode outlives scene loads and Game instances.
    /// </summary>
    private static string m_state = BUILD_MODE;

    private GameObject m_destroyerModePref;
    private GameObject m_destroyerMode;

    public static Game instance
    {
        get
        {
            return _instance;
        }
    }

    public GUIManager guiManager
    {
        get
        {
            return m_guiManager;
        }
    }

    public DecalManager decalManager
    {
        get
        {
            return m_decalManager;
        }
    }

    public PlacementGrid placementGrid
    {
        get
        {
            return p_grid;
        }
    }

    public BuildingGUI buildingGUI
    {
        get
        {
            return m_buildingGUI;
        }
    }

    public DamagesManager damagesManager
    {
        get
        {
            return m_damagesManager;
        }
    }

    public FatalityManager fatalityManager
    {
        get
        {
            return m_fatalityManager;
        }
    }

    public GameBackground background
    {
        get
        {
            return m_background;
        }
    }

    int m_boxCounter;


    /// <summary>
    /// Initialises the session; GameObject.Find by name means each named object must exist in the
    /// active scene, or the GetComponent calls here throw.
    /// </summary>
    void Start()
    {
        // Assigned before any other work so Game.instance is already set while the managers below
        // initialise.
        _instance = this;
        // vSync is turned off so that the 30 frames per second target takes effect.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;

        m_centerArea.center = new Vector3(0, -0.25f);
        m_centerArea.size = new Vector3(18.7f, 8.1f);

        m_gameArea.center = new Vector3(0, -0.25f);
        m_gameArea.size = new Vector3(19.2f, 8.6f);

        WeaponsCounter.Init();

        p_grid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
        m_guiManager = GameObject.Find("Canvas").GetComponent<GUIManager>();
        m_guiManager.Init();
        m_healthGUI = m_guiManager.GetHealthGUI();
        m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
        m_damagesManager = GameObject.Find("DamagesManager").GetComponent<DamagesManager>();
        m_fatalityManager = GameObject.Find("FatalityManager").GetComponent<FatalityManager>();
        m_background = GameObject.Find("GameBackground").GetComponent<GameBackground>();
        m_clearScreen = GameObject.Find("ClearScreen").GetComponent<ClearScreen>();
        m_weaponsHideManager = GameObject.Find("WeaponsHideManager").GetComponent<WeaponsHideManager>();
        m_teleportManager = GameObject.Find("Managers").GetComponent<TeleportManager>();
        m_zeroGEffect = GameObject.Find("ZeroGEffect").GetComponent<ZeroGEffect>();
        m_gravityEffect = GameObject.Find("GravityEffect").GetComponent<GravityEffect>();
        m_vodooEffect = GameObject.Find("VodooEffect").GetComponent<VodooEffect>();

        m_buildingGUI = GameObject.Find("BuildingGUI_mobile").GetComponent<BuildingGUI>();

        // Both counters default when the key is missing: 0 starts and 0 gold weapons.
        m_countStarts = PlayerPrefs.GetInt("countStarts", DEFAULT_STARTS);
		m_goldWeaponsArmory = PlayerPrefs.GetInt("goldWeaponsArmory", 0);
		FullStartsManager.instance.SetCountStarts( m_countStarts );

        p_grid.Initialise();
        // Keeps this object alive through the SceneManager.LoadScene calls in LoadGameScene and
        // AfterClearScreen.
        DontDestroyOnLoad(this.gameObject);

        m_maskManager = GameObject.Find("MaskManager").GetComponent<MaskManager>();

        m_pauseMenu = GameObject.Find("Canvas").GetComponent<PauseMenu>();

        // On non-mobile builds with an initialised Steam session, the player's Steam persona name
        // goes to the log.
        if ( !Application.isMobilePlatform && MySteamManager.Initialized )
        {
            string name = Steamworks.SteamFriends.GetPersonaName();
            Debug.Log( name );
        }

        // The saved game is loaded before GameMode.GetGameMode is read below, so the mode checks
        // see the loaded value.
        GameMode.LoadGame();

        // NewRagdoll only clears the stop flag, opens the doors and applies the skin; the ragdoll
        // object itself comes from CreateRagdoll.
        NewRagdoll();

        HelmetManager.instance.SetHelmetShowing();

        // Mode 3 gets the destroyer-mode object, which DesertMode and AfterClearScreen later reach
        // through m_destroyerMode.
        if (GameMode.GetGameMode() == 3)
        {
            PrepareDestroyerMode();
        }

        m_guiManager.ShowGrid();
        ControllerIcons.instance.Init();

        // In mode 5 the water pool is built once, parked out of view at (-10, -40), initialised,
        // disabled and kept across scene loads; SetWaterLevel later moves and shows it.
        if( GameMode.GetGameMode() == 5 )
        {
            m_hmWater = GameObject.Find( "HM_WeaponCreater" ).GetComponent<HM_WeaponCreater>().CreateWeapon( HM_WeaponType.WATER, true ).GetComponent<WaterPool>();
            m_hmWater.transform.position = new Vector3( -10, -40, 0 );
            m_hmWater.GetComponent<WaterPool>().Init();
            m_hmWater.gameObject.SetActive( false );
            DontDestroyOnLoad( m_hmWater.gameObject );
        }

        RagdollDamageChecker.Init();
    }

    /// <summary>
    /// Loads the prefab from Resources, spawns one copy and keeps it alive across scene loads;
    /// OnDestroy removes it.
    /// </summary>
    void PrepareDestroyerMode()
    {
        m_destroyerModePref = Resources.Load( "DestroyerMode/pref/DestroyerMode" ) as GameObject;
        m_destroyerMode = Instantiate( m_destroyerModePref ) as GameObject;
        DontDestroyOnLoad( m_destroyerMode );
    }

    /// <summary>
    /// Removes the objects that were made to survive scene loads, since they are not children of
    /// this object and would otherwise stay behind.
    /// </summary>
    private void OnDestroy()
    {
        if( m_endStartsDialog != null )
        {
            Destroy( m_endStartsDialog );
        }

        // DestroyImmediate is passed allowDestroyingAssets set to true.
        DestroyImmediate( m_destroyerMode, true );
        m_destroyerMode = null;
        m_destroyerModePref = null;

        if( m_hmWater != null )
        {
            Destroy( m_hmWater.gameObject );
        }

        // Each box made by TryCreateBoxes is destroyed here, and the list is then emptied.
        for( int i = 0; i < m_hmBoxes.Count; i++ )
        {
            Destroy( m_hmBoxes[i] );
        }
        m_hmBoxes.Clear();
    }

    /// <summary>
    /// Boxes spawned by TryCreateBoxes, kept so OnDestroy can remove them.
    /// </summary>
    List<GameObject> m_hmBoxes = new List<GameObject>();

    public List<GameObject> hmBoxes
    {
        get
        {
            return m_hmBoxes;
        }
    }

    /// <summary>
    /// In build mode with a live ragdoll, pending hand-mode boxes are retried each frame;
    /// m_boxCounter counts frames since the last StopPlayWithMode reset it.
    /// </summary>
    void Update()
    {
        if( m_state == BUILD_MODE && m_ragdollObj != null )
        {
            TryCreateBoxes( false );
        }

        m_boxCounter++;

        // Time.timeScale is rewritten from m_timeSpeed on every frame, so any other write to it
        // lasts only until the next Update.
        Time.timeScale = m_timeSpeed;
    }

    private int temp;
    public static bool needSinglePrint;
    private bool createdWep;

    /// <summary>
    /// Raises the static print flag on each physics step.
    /// </summary>
    void FixedUpdate()
    {
        BaseWeapon.NEED_PRINT = true;
        temp++;

        // Inside FixedUpdate Time.deltaTime is the fixed step, so this timer grows by one physics
        // step per call.
        m_timeoutLastMineExplosion += Time.deltaTime;
    }

    /// <summary>
    /// Spawns the ragdoll at (0, 1.8) and wires it to the health GUI before calling Init and SetId,
    /// then refreshes the tutorial, damage stats, skin, helmet and replay.
    /// </summary>
    public void CreateRagdoll()
    {
        m_ragdollObj = Instantiate(ragdoll_prefab, new Vector3(0, 1.8f, 0), Quaternion.identity);
        m_ragdollObj.name = "ragdoll";
        m_ragdollScript = m_ragdollObj.GetComponent<Ragdoll>();
        m_healthGUI.Init(m_ragdollScript);
        m_ragdollScript.Init();
        m_ragdollScript.SetId(m_ragdollId);
        // Rating prompt: GameComplete sets the flag to 1 when m_appRatingShown is 2, so the next
        // ragdoll shows the rate menu, raises the count to 3 and sets the flag to -1.
        if(GameSave.gameData.m_showRatingAfterStops == 1)
        {
            GUIManager.instance.CreateAndroidRateAppMenu();
            GameSave.gameData.m_appRatingShown++;
        }
        // Any positive flag is consumed here, so the prompt appears on at most one ragdoll per
        // GameComplete.
        if( GameSave.gameData.m_showRatingAfterStops > 0 )
        {
            GameSave.gameData.m_showRatingAfterStops = -1;
        }
        // Incremented after SetId, so this ragdoll keeps the old value and GetRagdollNumber
        // reports the next one.
        m_ragdollId++;

        // The standard tutorial shows while its progress is below 8 outside hand mode; the armory
        // tutorial shows while its progress is below 2 in hand mode.
        if (GameSave.GetTutorialProgress() < 8 && !GameMode.IsHandMode())
        {
            m_guiManager.CreateTutorial(true);
        }

		if( GameSave.GetArmoryTutorialProgress() < 2 && GameMode.IsHandMode() )
		{
			m_guiManager.CreateTutorial( true );
		}

        m_guiManager.InitDamageStats();
        SkinManager.instance.SetCurrentSkin(false);
        HelmetManager.instance.SetHelmetShowing();
        GameObject.Find("Canvas").GetComponent<GIFPreviewGUI>().ClearReplay();
    }

    /// <summary>
    /// Returns the id the next ragdoll will receive, which is one more than the current ragdoll's
    /// id.
    /// </summary>
    public int GetRagdollNumber()
    {
        return m_ragdollId;
    }

    /// <summary>
    /// Stops the health GUI and records damage stats before the ragdoll is destroyed; afterwards
    /// GetRagdoll returns null and GetRagdollPos throws until CreateRagdoll runs.
    /// </summary>
    private void DestroyRagdoll()
    {
        m_healthGUI.Stop();
        m_guiManager.UpdateDamageStats();
        m_ragdollScript = null;
        Destroy(m_ragdollObj);
        m_ragdollObj = null;
    }

    /// <summary>
    /// Requires a live ragdoll; m_ragdollScript is null between DestroyRagdoll and the next
    /// CreateRagdoll.
    /// </summary>
    public Vector3 GetRagdollPos()
    {
        return m_ragdollScript.GetPos();
    }

    public Ragdoll GetRagdoll()
    {
        return m_ragdollScript;
    }

    /// <summary>
    /// Listener for the dialog's play button: without the full version it closes the dialog, then
    /// strips locked weapons from the grid, but it does not load the scene.
    /// </summary>
    public void DeletePremiumWeapons()
    {
        if (!IAPManager.HasFullVersion())
        {
            if (m_endStartsDialog != null)
            {
                Destroy( m_endStartsDialog );
            }
        }
        p_grid.DeleteLockedWeapon();

        m_needShowDialog = true;
    }

    /// <summary>
    /// Free-version gate before play. With locked weapons on the grid and starts left, one start is
    /// spent and saved, so 4 becomes 3. With none left and locked weapons, the buy dialog opens and
    /// the scene is not loaded. Otherwise locked weapons are removed and play goes ahead.
    /// </summary>
    public void LoadGameScene()
    {
        if (!IAPManager.HasFullVersion())
        {
            if (m_endStartsDialog != null)
            {
                Destroy( m_endStartsDialog );
            }

            // The count is checked against DEFAULT_STARTS (0), so it never drops below zero here.
            if ( p_grid.IsHaveLockedWeapon() && m_countStarts > DEFAULT_STARTS )
            {
                m_countStarts--;
                FullStartsManager.instance.SetCountStarts( m_countStarts );
                PlayerPrefs.SetInt( "countStarts", m_countStarts );
                PlayerPrefs.Save();
            }
            else
            {

                // Returning here leaves the grid, the GUI and the scene unchanged until the player
                // acts in the dialog.
                if( m_needShowDialog && p_grid.IsHaveLockedWeapon() )
                {
                    
                    CreateBuyFullVersionMenu();
                    
                    
                    return;
                }

                // Reached when the grid has no locked weapon or no dialog is due.
                p_grid.DeleteLockedWeapon();
            }

            m_needShowDialog = true;
        }

        m_guiManager.ShowGUI( 2 );
       
        // Colliders are disabled only after the scene load is requested; LoadScene does not finish
        // before the next frame.
        SceneManager.LoadScene( "game_scene" );
        DisableWeaponCollider();
    }

    /// <summary>
    /// Begins the play phase; it is ignored while a stop is in progress, that is, from
    /// StopPlayWithMode until NewRagdoll clears m_inStop.
    /// </summary>
    public void StartGame()
    {
        if (m_inStop) return;

        GameObject.Find("Canvas").GetComponent<GIFPreviewGUI>().addFrames = true;
        
        // Order matters: the ragdoll drops and the doors close before StartAllWeapons flips the
        // mode to PLAY_MODE, and the selected weapon is sold before selection is ignored.
        m_ragdollScript.Drop();
        m_background.CloseDoors();
        StartAllWeapons();
        p_grid.TrySellSelectedWeapon();
        p_grid.IgnoreSelection();

        m_guiManager.StartGame();

        Achievement128.StartTest();

        MusicController.PlayGameMusic();

        if (SkinMenu.instance != null)
        {
            SkinMenu.instance.ShowButton(false);
        }

        if (GameMode.GetGameMode() == 3)
        {
            DestroyerModeRecords.instance.StartPlay();
        }

		// In hand mode the armory tutorial moves on: at progress 1 the stage is hidden, and at
		// progress 10, the value set by AfterClearScreen's add-weapons step, progress becomes 11
		// and the stage is hidden.
		if( GameMode.IsHandMode() )
		{
			if ( GameSave.GetArmoryTutorialProgress() == 1 )
			{
                GameObject.Find("Canvas").GetComponent<GUIManager>().SetArmoryTutorialStage(-1);
			}

			if ( GameSave.GetArmoryTutorialProgress() == 10 )
			{
                GameSave.SetArmoryTutorialProgress( 11 );
                GameObject.Find("Canvas").GetComponent<GUIManager>().SetArmoryTutorialStage(-1);
			}

			guiManager.handModeWeaponsGUI.ResetWaterLevelSliderValue();
			if ( m_hmWater )
			{
				m_hmWater.CanAddParts();
			}
			HM_WeaponCreater.instance.TryCreateLastUsedWeapon();
			PlayerMoney.SaveMoneyHandMode();
			// Multi-touch is on only during hand-mode play; StopPlay turns it back off.
			Input.multiTouchEnabled = true;
		}

        MyInputManager.instance.ChangeMenu(MenuType.SPEED);
    }

    /// <summary>
    /// Switches the static mode to PLAY_MODE and puts every grid weapon into play mode, then builds
    /// the mask; it does nothing while a stop is in progress.
    /// </summary>
    public void StartAllWeapons()
    {
        if (!m_inStop)
        {
            p_grid.ResetSelection();
            m_state = PLAY_MODE;
            p_grid.AllWeaponsPlayMode();

            m_maskManager.GenerateMask();

            m_guiManager.GetIngameGUI().ShowStopButton();
        }
    }

    public void DisableWeaponCollider()
    {
        p_grid.DisableWeaponCollider();
    }

    /// <summary>
    /// Places five grid objects by index: four rotated 90 degrees about z along y = -4.5 at x = -2,
    /// -1, 0 and 1, and one unrotated at (-8, 3.6).
    /// </summary>
    private void CreateSomeWeapons()
    {
        Quaternion rot = new Quaternion();
        rot.eulerAngles = new Vector3(0, 0f, 90f);
        p_grid.CreateObject(5, rot, new Vector3(0, -4.5f, 0f), false);
        p_grid.CreateObject(5, rot, new Vector3(-1f, -4.5f, 0f), false);
        p_grid.CreateObject(4, rot, new Vector3(1f, -4.5f, 0f), false);
        p_grid.CreateObject(4, rot, new Vector3(-2f, -4.5f, 0f), false);
        rot.eulerAngles = new Vector3(0, 0f, 0f);
        p_grid.CreateObject(11, rot, new Vector3(-8f, 3.6f, 0f), false);
    }

    /// <summary>
    /// Stop path for the player's stop action: it clears helmet coroutines and the damage record,
    /// stops with clear mode 6, then switches input to the in-game menu and resets combos.
    /// </summary>
    public void StopPlay()
    {
        HelmetManager.instance.RemoveCoroutines();

        RagdollDamageChecker.ResetRecord();

        // StopPlayWithMode returns at once if a stop is already in progress, but the steps after
        // it in StopPlay still run.
        StopPlayWithMode(6);

        MyInputManager.instance.ChangeMenu(MenuType.INGAME);

        Combo.instance.Reset();

        Input.multiTouchEnabled = false;

        // One-shot upgrades hint outside hand mode: more than 1 euro and achievement progress
        // above 0.13 set tutorial stage 9 and raise the saved flag so it is not shown again.
        if (PlayerMoney.GetEuros() > 1
            && guiManager.GetAchievementProgress().GetPrc() > 0.13f
            && !GameSave.additionalUpgradesNotification
            && !GameMode.IsHandMode())
        {
            GameSave.additionalUpgradesNotification = true;
            GameObject.Find("Canvas").GetComponent<GUIManager>().SetTutorialStage2(9);
            GameSave.SetTutorialProgress2(9);
        }

        if( GameMode.GetGameMode() == 5 )
        {
            HM_WeaponPrice.instance.ClearText();
        }
    }

    /// <summary>
    /// Ends the play phase: it sets BUILD_MODE, restores speed 1 and starts the screen clear in the
    /// given mode. m_inStop makes repeat calls no-ops until NewRagdoll resets it.
    /// </summary>
    public void StopPlayWithMode(int mode)
    {
        if (m_inStop) return;
        SpeedGameGUI.ResetSpeed();
        m_inStop = true;
        // Restarts the frame count that TryCreateBoxes waits on, so hand-mode boxes appear only
        // after more than 120 further frames, roughly four seconds at the 30 fps target.
        m_boxCounter = 0;
        m_state = BUILD_MODE;
        SetSpeed(1);
        // The clear runs with the mode the caller passed; StopPlay passes 6.
        m_clearScreen.Clear(mode);

        p_grid.StopIgnoreSelection();
        FatalitySound.BuildingMode();
        UISounds.PlayGuiButton();
        SpeedGameGUI.ResetSpeed();

        MusicController.PlayMenuMusic();

        DesertSounds.SetTargetWindVolume(0);
        GIFPreviewGUI gIFPreviewGUI = GameObject.Find("Canvas").GetComponent<GIFPreviewGUI>();
        gIFPreviewGUI.ClearReplay();
        gIFPreviewGUI.addFrames = false;

        // The balloon registry is emptied here, so PopBaloons and the balloon queries find nothing
        // until balloons are added again.
        m_baloons.Clear();
    }

    /// <summary>
    /// Returns the session to build mode after the screen clear: it resets destroyer mode and the
    /// hand-mode water, loads the empty scene, destroys the ragdoll and every effect, updates the
    /// tutorial stages and saves the grid for the current game mode.
    /// </summary>
    public void AfterClearScreen(int mode = -1)
    {
        if (GameMode.GetGameMode() == 3)
        {
            DestroyerModeRecords.instance.Reset();
            m_destroyerMode.GetComponent<DestroyerMode>().Reset();
        }

        if( m_hmWater != null )
        {
            m_hmWater.GetComponent<WaterPool>().BuildingMode();
            SetWaterLevel( 0 );
        }

        // Loading the empty scene drops objects from the game scene; this object and the pieces
        // kept with DontDestroyOnLoad remain.
        SceneManager.LoadScene( "empty_scene" );

        GameObject.Find("Managers").GetComponent<RocketBulletManager>().Clear();
        m_guiManager.ShowGUI(1);

        if (!GameMode.IsHandMode())
        {
            m_guiManager.GetBuildingGUI().ShowExplosivesBlink(false);
            m_guiManager.GetBuildingGUI().ShowFiregunsBlink(false);
            m_guiManager.GetBuildingGUI().ShowMeleeWeaponsBlink(false);
            m_guiManager.GetBuildingGUI().ShowOtherWeaponsBlink(false);
        }

        WallManager.Reset();
        m_state = BUILD_MODE;
        p_grid.AllWeaponsBuildingMode(null);
        m_guiManager.ResetAchievements();
        if (GameMode.IsHandMode())
        {
            // Hand-mode money is restored from the copy saved by PlayerMoney.SaveMoneyHandMode in
            // StartGame.
            PlayerMoney.LoadMoneyHandMode();
        }
        // After this GetRagdoll returns null; the next ragdoll comes from CreateRagdoll.
        DestroyRagdoll();
        m_decalManager.DestroyAllBlood();
        m_fatalityManager.DestroyCurrFatality();
        m_maskManager.SetOn(false);
        m_weaponsHideManager.DestroyAllHiders();
        m_zeroGEffect.Stop(true);
        m_zeroGEffect.Clear();
        m_gravityEffect.Off();
        m_vodooEffect.Off();
        if (GameMode.IsHandMode())
        {
            GameObject.Find("HM_WeaponFormation").GetComponent<HM_WeaponFormation>().FormationNone( true );
        }
        m_damagesManager.DestroyAllDamages();

        if ( !GameMode.IsHandMode() )
        {
            // Standard tutorial: progress 3 or 4 jumps to 5, and progress 8 with any euros jumps
            // to 9.
            if ( GameSave.GetTutorialProgress() == 4
                 || GameSave.GetTutorialProgress() == 3 )
            {
                GameObject.Find( "Canvas" ).GetComponent<GUIManager>().SetTutorialStage2( 5 );
                GameSave.SetTutorialProgress2( 5 );
            }

            if ( PlayerMoney.GetEuros() > 0 && GameSave.GetTutorialProgress() == 8 )
            {
                GameObject.Find( "Canvas" ).GetComponent<GUIManager>().SetTutorialStage2( 9 );
                GameSave.SetTutorialProgress2( 9 );
            }
        }
        else
        {
            // Armory tutorial: progress 4, the value RoundEnd reacts to, becomes 5 and is saved.
            if( GameSave.GetArmoryTutorialProgress() == 4 )
            {
                GameSave.SetArmoryTutorialProgress( 5 );
                GameObject.Find("Canvas").GetComponent<GUIManager>().SetArmoryTutorialStage(5);
                GameSave.Save( false );
            }
        }

        // Consumes the one-shot flag: armory progress is set to 10, which StartGame then moves to
        // 11, and the hand weapons panel opens.
        if( m_needShowArmoryAddWeaponsTutorial )
        {
            m_needShowArmoryAddWeaponsTutorial = false;

            GameSave.SetArmoryTutorialProgress( 10 );
            GameObject.Find("Canvas").GetComponent<GUIManager>().SetArmoryTutorialStage(6);
            GameSave.Save( false );

			GUIManager.instance.GetBuildingGUI().ShowHandWeapons();
        }

        p_grid.SaveObjectsAccordingToGameMode();

        GUIManager.instance.handModeWeaponsGUI.SelectWeapon( HM_WeaponType.NONE );

        if ( !IAPManager.HasFullVersion() )
        {
            AdsManager.ShowAdsIfTime();
        }

        GUIManager.instance.HideColdweaponalityMobileInputs();
    }

    /// <summary>
    /// Readies a new round: it shows the skin button, clears the stop flag so StartGame and
    /// StartAllWeapons work again, opens the doors and applies the current skin.
    /// </summary>
    public void NewRagdoll()
    {
        if (SkinMenu.instance != null)
        {
            SkinMenu.instance.ShowButton(true);
        }
        m_inStop = false;
        m_background.OpenDoors();
        SkinManager.instance.SetCurrentSkin(true);
    }

    /// <summary>
    /// Called at round end; it blinks the start button, turns off any disco on the grid and shows
    /// tutorial stage 4 at progress 4 (hand mode) or 3 (standard) without saving progress.
    /// </summary>
    public void RoundEnd()
    {
        m_guiManager.GetIngameGUI().StartButtonBlink();
        GameObject disco = p_grid.GetDisco();
        if (disco)
        {
            disco.GetComponent<Disco>().TurnOff();
        }
        Achievement208.Check();

        if ( GameMode.IsHandMode() )
        {
            if ( GameSave.GetArmoryTutorialProgress() == 4 )
            {
                GameObject.Find( "Canvas" ).GetComponent<GUIManager>().SetArmoryTutorialStage( 4 );
            }
        }
        else
        {
            if ( GameSave.GetTutorialProgress() == 3 )
            {
                GameObject.Find( "Canvas" ).GetComponent<GUIManager>().SetTutorialStage2( 4 );
            }
        }
    }

    public void ZeroG()
    {
        m_ragdollScript.ZeroG();
    }

    /// <summary>
    /// Unlike ZeroG, this tolerates a missing ragdoll.
    /// </summary>
    public void ReduceZeroG()
    {
        if (m_ragdollScript != null)
        {
            m_ragdollScript.ReduceZeroG();
        }
    }

    /// <summary>
    /// Acts only when the state changes: GAME hides the pause menu and MENU shows it; other values
    /// are just stored.
    /// </summary>
    public void ChangeState(GAME_STATE _state)
    {
        if (m_gameState == _state) return;
        m_gameState = _state;

        switch (m_gameState)
        {
            case GAME_STATE.GAME:
                m_pauseMenu.Hide();
                break;
            case GAME_STATE.MENU:
                m_pauseMenu.Show();
                break;
        }
    }

    public static bool IsFatalityNow()
    {
        return state == FATALITY_MODE;
    }

    public void StartPurchase()
    {
        IAPManager.StartPurchase();
    }

    /// <summary>
    /// Closes the buy dialog, unlocks mobile weapons if they were locked and hides the start
    /// counter.
    /// </summary>
    public void CompletePurchase()
    {
        if (m_endStartsDialog != null)
        {
            Destroy(m_endStartsDialog);
        }

        if (LockWeaponForMobile.isLock)
        {
            LockWeaponForMobile.Lock(false);
        }

        FullStartsManager.instance.HideCountMobileStarts();
    }

    private void ShowAds()
    {
        AdsManager.ShowAds( false );
    }

    /// <summary>
    /// Sets Time.timeScale to 0 or 1 directly without changing m_timeSpeed.
    /// </summary>
    public void PauseFromAds(bool isPause)
    {
        Debug.Log("333");
        if(isPause)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
       
        Debug.Log("444");
    }

    /// <summary>
    /// Point test against the centre area set in Start.
    /// </summary>
    public bool IsInCenterArea(Vector3 point)
    {
        return m_centerArea.Contains(point);
    }

    public bool IsInGameArea(Vector3 point)
    {
        return m_gameArea.Contains(point);
    }

    /// <summary>
    /// Draws the tested bounds in red and the game area in green as debug lines, then tests the
    /// four x/y corners of the bounds.
    /// </summary>
    public bool IsInGameArea(Bounds bounds)
    {
        Debug.DrawLine(new Vector3(bounds.min.x, bounds.min.y), new Vector3(bounds.min.x, bounds.max.y), Color.red);
        Debug.DrawLine(new Vector3(bounds.min.x, bounds.max.y), new Vector3(bounds.max.x, bounds.max.y), Color.red);
        Debug.DrawLine(new Vector3(bounds.max.x, bounds.max.y), new Vector3(bounds.max.x, bounds.min.y), Color.red);
        Debug.DrawLine(new Vector3(bounds.max.x, bounds.min.y), new Vector3(bounds.min.x, bounds.min.y), Color.red);

        Debug.DrawLine(new Vector3(m_gameArea.min.x, m_gameArea.min.y), new Vector3(m_gameArea.min.x, m_gameArea.max.y), Color.green);
        Debug.DrawLine(new Vector3(m_gameArea.min.x, m_gameArea.max.y), new Vector3(m_gameArea.max.x, m_gameArea.max.y), Color.green);
        Debug.DrawLine(new Vector3(m_gameArea.max.x, m_gameArea.max.y), new Vector3(m_gameArea.max.x, m_gameArea.min.y), Color.green);
        Debug.DrawLine(new Vector3(m_gameArea.max.x, m_gameArea.min.y), new Vector3(m_gameArea.min.x, m_gameArea.min.y), Color.green);

        // True only when all four corners lie in the game area; bounds spanning x -9..9 and y
        // -4..4 pass, but a top edge at y = 4.1 fails against the 4.05 limit.
        if (m_gameArea.Contains(new Vector3(bounds.min.x, bounds.min.y)) &&
            m_gameArea.Contains(new Vector3(bounds.min.x, bounds.max.y)) &&
            m_gameArea.Contains(new Vector3(bounds.max.x, bounds.max.y)) &&
            m_gameArea.Contains(new Vector3(bounds.max.x, bounds.min.y)))
        {
            return true;
        }else
        {
            return false;
        }
    }

    /// <summary>
    /// Reward for a finished ad: hand mode refills gold weapons to 4, other modes refill starts to
    /// 4, both saved at once. The start counter shown is refreshed either way, so in hand mode it
    /// gets the unchanged start count.
    /// </summary>
    public static void AddFullStartsAfterAdsSucces()
    {
        if ( GameMode.IsHandMode() )
        {
            PlayerPrefs.SetInt("goldWeaponsArmory", MAX_GOLD_WEAPONS);
            m_goldWeaponsArmory = MAX_GOLD_WEAPONS;
        }
        else
        {
            PlayerPrefs.SetInt("countStarts", MAX_STARTS);
            m_countStarts = MAX_STARTS;

        }
        PlayerPrefs.Save();

        if( FullStartsManager.instance != null )
        {
            FullStartsManager.instance.SetCountStarts( m_countStarts );
        }
    }

    public int countStarts
    {
        get
        {
            return m_countStarts;
        }
    }

    public int goldWeaponsArmory
    {
        get
        {
            return m_goldWeaponsArmory;
        }

        set
        {
            m_goldWeaponsArmory = value;
        }
    }

    /// <summary>
    /// Destroys the current ragdoll and readies a new round; the ragdoll object itself is made
    /// later by CreateRagdoll.
    /// </summary>
    public void RecreateRagdoll()
    {
        DestroyRagdoll();
        NewRagdoll();
    }

    /// <summary>
    /// Requires destroyer mode to have been prepared in Start (mode 3); otherwise m_destroyerMode
    /// is null and this throws.
    /// </summary>
    public DestroyerMode DesertMode()
    {
       return m_destroyerMode.GetComponent<DestroyerMode>();
    }

    public void DestroyEndStartDialog()
    {
        if( m_endStartsDialog != null )
        {
            Destroy( m_endStartsDialog );
        }
    }

    public PauseMenu pauseMenu
    {
        get
        {
            return m_pauseMenu;
        }
    }

    /// <summary>
    /// The speed reaches Time.timeScale on the next Update.
    /// </summary>
    public void SetSpeed( float val )
    {
        m_timeSpeed = val;
        SoundManager.SetGameSpeed( val );
    }

    public float GetSpeed()
    {
        return m_timeSpeed;
    }

    /// <summary>
    /// Spawns the completion banner, hides all three titles, then shows the one for the current
    /// mode with its voice clip: 4 shows "dungeon", 1 "lab" and 5 "armory". Any other mode shows no
    /// title and plays no clip.
    /// </summary>
    public void GameComplete()
    {
        GameObject dungeonComplete = Instantiate( m_dungeonComplete ) as GameObject;
        AudioSource audio = dungeonComplete.transform.Find( "audioSource" ).GetComponent<AudioSource>();

		dungeonComplete.transform.Find( "anim/txt/dungeon" ).gameObject.SetActive( false );
		dungeonComplete.transform.Find( "anim/txt/lab" ).gameObject.SetActive( false );
		dungeonComplete.transform.Find( "anim/txt/armory" ).gameObject.SetActive( false );

        int gameMode = GameMode.GetGameMode();
        if ( gameMode == 4 )
        {
			dungeonComplete.transform.Find( "anim/txt/dungeon" ).gameObject.SetActive( true );
            audio.PlayOneShot( m_dungeonCompleteText );
        }
        else if ( gameMode == 1 )
        {
			dungeonComplete.transform.Find( "anim/txt/lab" ).gameObject.SetActive( true );
            audio.PlayOneShot( m_labCompleteText );
        }
		else if( gameMode == 5 )
		{
			dungeonComplete.transform.Find( "anim/txt/armory" ).gameObject.SetActive( true );
			audio.PlayOneShot( m_armoryCompleteText );
		}

        dungeonComplete.transform.position = new Vector3(0, -1f, 0);

        // Arms the rating prompt that the next CreateRagdoll shows.
        if(GameSave.gameData.m_appRatingShown == 2)
        {
            GameSave.gameData.m_showRatingAfterStops = 1;
        }
    }

    /// <summary>
    /// Sets the hand-mode water level from 0 to 1; this needs the mode-5 pool, as m_hmWater is used
    /// without a null check.
    /// </summary>
    public void SetWaterLevel( float val )
    {
        m_waterLevel = val;

        // Any level above 0 shows the pool, and 0 hides it.
        m_hmWater.gameObject.SetActive( val > 0 );

        // Mathf.Lerp clamps val to 0..1, so 0 gives y -4.6, 0.5 gives -0.15 and 1 gives 4.3.
        float y = Mathf.Lerp( -4.6f, 4.3f, val );

        m_hmWater.transform.position = new Vector3( -10, y, 0 );

        // Fish and goblins are removed, bombs leave the water and an achievement resets on every
        // level change.
        m_hmWater.GetComponent<WaterPool>().RemoveAllFish();
        m_hmWater.GetComponent<WaterPool>().RemoveAllGoblins();

        HM_WeaponCreater.instance.AllBombsExitWater();

        Achievement257.Reset();

        // At 0 the underwater sound and the head's air effect are turned off, and ragdoll parts
        // are reset from the water state.
        if ( val == 0 )
        {
            SoundManager.UnderwaterEffect( false );
            if ( m_ragdollObj )
            {
                m_ragdollObj.GetComponent<Ragdoll>().GetPartByType(1).WaterAirFX( false );
                m_ragdollScript.ResetPartsInWater();
            }
            Achievement258.Reset();
        }
        else if( val > 0.97f )
        {
            m_hmWater.transform.position = new Vector3( -10, 7.8f, 0 );
        }
    }

    public float waterLevel
    {
        get
        {
            return m_waterLevel;
        }
    }

    private float m_waterLevel;

    public GameObject GetHMWaterPool()
    {
        if ( m_hmWater )
        {
            return m_hmWater.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Tests only the object's pivot position against the pool's 2D box bounds, not the object's
    /// full extent.
    /// </summary>
    public bool IsObjInHMWater( GameObject obj )
    {
        return m_hmWater.GetComponent<BoxCollider2D>().bounds.Contains( obj.transform.position );
    }

    List<HM_Balloon> m_baloons = new List<HM_Balloon>();

    public void AddBaloon( HM_Balloon baloon )
    {
        m_baloons.Add( baloon );
    }

    public void RemoveBaloon( HM_Balloon baloon )
    {
        m_baloons.Remove( baloon );
    }

    /// <summary>
    /// Pops every hooked, unpopped balloon whose physics position lies closer to the centre than
    /// the radius; the bound is strict, so a balloon exactly at the radius stays.
    /// </summary>
    public void PopBaloons( Vector3 center, float radius )
    {
        for( int i = 0; i < m_baloons.Count; i++ )
        {
            HM_Balloon baloon = m_baloons[i];

            float dist = Vector3.Distance( baloon.GetPhysPos(), center );

            // Slot i is checked again after a pop, so if Pop shortens this list the balloon that
            // slides into slot i is not skipped.
            if( dist < radius && baloon.isHooked && !baloon.poped )
            {
                baloon.Pop();
                i--;
            }
        }
    }

    /// <summary>
    /// Collects balloons hooked to exactly this object that are not broken; the result is a new
    /// list, so callers can change it without touching the registry.
    /// </summary>
    public List<HM_Balloon> GetBalloonsOnObj( GameObject obj )
    {
        List<HM_Balloon> baloons = new List<HM_Balloon>();

        for( int i = 0; i < m_baloons.Count; i++ )
        {
            if( m_baloons[i].hookedObj != null && !m_baloons[i].isBreak && m_baloons[i].hookedObj == obj )
            {
                baloons.Add( m_baloons[i] );
            }
        }

        return baloons;
    }

    /// <summary>
    /// Collects balloons hooked to any object that has a RagdollPart on itself or a parent; unlike
    /// GetBalloonsOnObj, broken balloons are included.
    /// </summary>
    public List<HM_Balloon> GetBalloonsOnRagdoll()
    {
        List<HM_Balloon> baloons = new List<HM_Balloon>();

        for( int i = 0; i < m_baloons.Count; i++ )
        {
            if( m_baloons[i].hookedObj != null && m_baloons[i].hookedObj.GetComponentInParent<RagdollPart>() != null )
            {
                baloons.Add( m_baloons[i] );
            }
        }

        return baloons;
    }

    /// <summary>
    /// Pending-box flags set by CreateBox1..4 and cleared by TryCreateBoxes once each box is
    /// spawned.
    /// </summary>
    private bool m_needCreateBoxes;
    private bool m_needCreateBox1;
    private bool m_needCreateBox2;
    private bool m_needCreateBox3;
    private bool m_needCreateBox4;

    /// <summary>
    /// A box is queued only if the save does not mark it destroyed; CreateBox2..4 follow the same
    /// rule with their own flags.
    /// </summary>
    public void CreateBox1()
    {
        if( !GameSave.gameData.m_box1Destroyed )
        {
            m_needCreateBox1 = true;
        }
    }

    public void CreateBox2()
    {
        if( !GameSave.gameData.m_box2Destroyed )
        {
            m_needCreateBox2 = true;
        }
    }

    public void CreateBox3()
    {
        if( !GameSave.gameData.m_box3Destroyed )
        {
            m_needCreateBox3 = true;
        }
    }

    public void CreateBox4()
    {
        if( !GameSave.gameData.m_box4Destroyed )
        {
            m_needCreateBox4 = true;
        }
    }

    /// <summary>
    /// Spawns queued boxes only in hand mode; in other modes the flags stay set. Each box is
    /// spawned at most once per queue and added to m_hmBoxes.
    /// </summary>
    public void TryCreateBoxes( bool forceCreate )
    {
        if( m_needCreateBox1 || m_needCreateBox2 || m_needCreateBox3 || m_needCreateBox4 )
        {
            if( GameMode.IsHandMode() )
            {
                // Update passes false, so boxes wait until more than 120 frames have passed since
                // the last stop; forceCreate skips the wait.
                if( m_boxCounter > 120 || forceCreate )
                {
                    if( m_needCreateBox1 )
                    {
                        // The four boxes sit in mirrored pairs at x ±5.963 and ±3.08, all at y
                        // -0.224.
                        m_hmBoxes.Add( GameObject.Find( "HM_WeaponCreater" )
                                        .GetComponent<HM_WeaponCreater>()
                                        .CreateBox1( new Vector2( -5.963f, -0.224f ) ) );
                        m_needCreateBox1 = false;
                    }
                    if( m_needCreateBox2 )
                    {
                        m_hmBoxes.Add( GameObject.Find( "HM_WeaponCreater" )
                                        .GetComponent<HM_WeaponCreater>()
                                        .CreateBox2( new Vector2( -3.08f, -0.224f ) ) );
                        m_needCreateBox2 = false;
                    }
                    if( m_needCreateBox3 )
                    {
                        m_hmBoxes.Add( GameObject.Find( "HM_WeaponCreater" )
                                        .GetComponent<HM_WeaponCreater>()
                                        .CreateBox3( new Vector2( 3.08f, -0.224f ) ) );
                        m_needCreateBox3 = false;
                    }
                    if( m_needCreateBox4 )
                    {
                        m_hmBoxes.Add( GameObject.Find( "HM_WeaponCreater" )
                                        .GetComponent<HM_WeaponCreater>()
                                        .CreateBox4( new Vector2( 5.963f, -0.224f ) ) );
                        m_needCreateBox4 = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the buy dialog under the Canvas at local origin with unit scale, so it is centred and
    /// unscaled.
    /// </summary>
    public void CreateBuyFullVersionMenu()
    {
        m_endStartsDialog = Instantiate( m_endStartsDialogPref );
        m_endStartsDialog.transform.SetParent( GameObject.Find( "Canvas" ).transform );
        m_endStartsDialog.transform.localPosition = Vector3.zero;
        m_endStartsDialog.transform.localScale = Vector3.one;

        // The play, buy and ads buttons call DeletePremiumWeapons, StartPurchase and ShowAds; the
        // play child is found by the PLAY_MODE string, so its name must match that value.
        m_endStartsDialog.transform.Find( "playHolder" ).Find( PLAY_MODE ).GetComponent<Button>().onClick.AddListener( DeletePremiumWeapons );
        m_endStartsDialog.transform.Find( "buyHolder" ).Find( "buy" ).GetComponent<Button>().onClick.AddListener( StartPurchase );

        Button adsButton = m_endStartsDialog.transform.Find( "adsHolder" ).Find( "ads" ).GetComponent<Button>();
        adsButton.onClick.AddListener( ShowAds );
    }

    /// <summary>
    /// Also clears the reference; the other close paths keep it, and Unity's overloaded null test
    /// still reports a destroyed dialog as null.
    /// </summary>
    public void DestroyBuyFullVersionMenu()
    {
        if ( m_endStartsDialog != null )
        {
            Destroy( m_endStartsDialog );
            m_endStartsDialog = null;
        }
    }

    /// <summary>
    /// Only raises the flag; the tutorial appears at the next AfterClearScreen.
    /// </summary>
    public void ShowArmoryAddWeaponsTutorial()
    {
        m_needShowArmoryAddWeaponsTutorial = true;
    }
}
