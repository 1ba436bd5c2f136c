/*
 * Builds and drives the single game canvas. Init must run before any other member: it caches the
 * mobile or iPad variant of each panel, disables the PC variants, wires the sub-GUIs to the
 * placement grid and opens the building screen. Other scripts then reach it through the static
 * instance to switch between building, in-game, damage, upgrades and speed-game panels. Each
 * switch also points MyInputManager at the matching menu and sets whether the placement grid
 * ignores selection. Tutorial progress is read from and written to GameSave here, so opening or
 * closing panels can advance the tutorial. Weapon price labels and body-part icons are placed by
 * converting world positions through the main camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class GUIManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Init rather than Awake, so instance is null until Init has run.
	/// </summary>
	private static GUIManager m_instance = null;

	[SerializeField]
	private GameObject m_iconpartBodyPref;

	public GameObject m_tutorialPrefab_pc;
	public GameObject m_tutorialPrefab_mobile;
	public GameObject m_androidRate;

	//handmode
	public GameObject m_tutorialPrefab_pcArmory;
	public GameObject m_tutorialPrefab_mobileArmory;

	private GameObject m_buildingGUI;
	private GameObject m_ingameGUI;
	private GameObject m_damageGUI;
	private GameObject m_upgradesGUI;
	private GameObject m_upgradesGUI_dungeon;
	private GameObject m_healthGUI;

	/// <summary>
	/// Either the mobile or the iPad BaseGUI, chosen in Init; the other variant is destroyed there.
	/// </summary>
	private BaseGUI m_baseGUI;

	private GameObject m_normal_grid;
	private GameObject m_tiles_grid;
	private GameObject m_bSelectRotation;
	private GameObject m_upgradesButton;
	private GameObject m_doors;
	/// <summary>
	/// Created lazily by CreateTutorial and null until then, which is why ShowGUI checks it before
	/// use.
	/// </summary>
	private GameObject m_tutorial;
	private GameObject m_tutorialHolder;
	private GameObject m_weaponPrice;
	private Animator m_sandboxOpen;
	private Combo m_combo;
	private Camera m_cam;
	private TotalAchievementsProgress m_achievementsProgress;
	private HandModeWeaponsGUI m_handModeWeaponsGUI;
	private GameObject m_achievProgressHolder;
	private GameObject m_speedGameGUI;
	private PlacementGrid m_grid;

	private GameObject m_iconBody;
	private GameObject m_iconHead;

	private Game m_game;
	/// <summary>
	/// Reused by UpdateIcons to hold the camera-to-ragdoll-part vector between calls.
	/// </summary>
	private Vector3 m_dirToPartBody = new Vector3 ();

	//MENU TYPES
	public const int BUILDING_GUI = 1;
	/// <summary>
	/// Values accepted by ShowGUI; any other value leaves both the building and in-game panels
	/// hidden.
	/// </summary>
	public const int INGAME_GUI = 2;

	//device
	public static bool IS_IPAD = false;

	private ColdweaponalityMobileInputs m_coldweaponalityMobileInputs;

	/// <summary>
	/// Most methods below use the references cached here without null checks. Each holder has a _pc
	/// and a _mobile child: the _pc one is disabled and the _mobile one kept, except the base GUI,
	/// where iPad gets its own variant.
	/// </summary>
	public void Init()
	{
		m_instance = this;

		m_damageGUI = transform.Find ("DamageGUI").gameObject;
	
		m_achievProgressHolder = transform.Find ("TotalAchievementsProgress_holder").gameObject;

		// The canvas renders through Final Camera when MainCamera.PC_CAM_MODE is set, otherwise
		// through Main Camera.
		if (MainCamera.PC_CAM_MODE) {
			GetComponent<Canvas> ().worldCamera = GameObject.Find ("Final Camera").GetComponent<Camera> ();
		} else {
			GetComponent<Canvas> ().worldCamera = GameObject.Find ("Main Camera").GetComponent<Camera> ();
		}

		//ACHIEVEMENT PROGRESS
		transform.Find ("TotalAchievementsProgress_holder").Find ("TotalAchievementsProgress_pc").gameObject.SetActive (false);
		RectTransform achievRT = (RectTransform)transform.Find ("TotalAchievementsProgress_holder").transform;
		// Moves the achievements holder 960 units left and 450 up from its parent's origin.
		achievRT.localPosition = new Vector3 (-960f, 450f, 0f);
		m_achievementsProgress = transform.Find ("TotalAchievementsProgress_holder").Find ("TotalAchievementsProgress_mobile").GetComponent<TotalAchievementsProgress> ();

		//COLDWEAPONALITY
		m_coldweaponalityMobileInputs = transform.Find("ColdweaponalityMobileInputs").GetComponent<ColdweaponalityMobileInputs>();

		//BASE GUI
		transform.Find ("BaseGUI_holder").Find ("BaseGUI_pc").gameObject.SetActive (false);
		transform.Find ("BaseGUI_holder").Find ("BaseGUI_mobile").gameObject.SetActive (false);

		//DecoBg
		transform.Find ("BaseBg").Find ("BaseBg_pc").gameObject.SetActive (false);
		transform.Find ("BaseBg").Find ("BaseBg_mobile").gameObject.SetActive (true);

		//ipad set?
		if (SystemInfo.deviceModel.Contains ("iPad")) {
			IS_IPAD = true;
		}

		if(IS_IPAD) {
			m_baseGUI = transform.Find("BaseGUI_holder").Find("BaseGUI_ipad").GetComponent<BaseGUI>();

			//destroy canvas not in use
			Destroy (transform.Find ("BaseGUI_holder").Find ("BaseGUI_mobile").gameObject);

			// The iPad layout raises the mobile top bar by 51 units and fixes its height at 100.
			RectTransform baseBgRT = transform.Find("BaseBg").Find("BaseBg_mobile/top_bar").GetComponent<RectTransform>();
			baseBgRT.localPosition = new Vector3 (baseBgRT.localPosition.x, baseBgRT.localPosition.y + 51f, 0f);
			baseBgRT.sizeDelta = new Vector2 (baseBgRT.sizeDelta.x, 100f);

		} else {
			m_baseGUI = transform.Find("BaseGUI_holder").Find("BaseGUI_mobile").GetComponent<BaseGUI>();

			//destroy canvas not in use
			Destroy (transform.Find ("BaseGUI_holder").Find ("BaseGUI_ipad").gameObject);
		}

		//CACHE BUILDING GUI
		m_buildingGUI = transform.Find ("BuildingGUI_holder").Find ("BuildingGUI_mobile").gameObject;
		transform.Find ("BuildingGUI_holder").Find ("BuildingGUI_pc").gameObject.SetActive (false);

		//CACHE SPEED GAME GUIs
		transform.Find ("SpeedGameGUI_holder").Find ("SpeedGameGUI_pc").gameObject.SetActive (false);
		m_speedGameGUI = transform.Find ("SpeedGameGUI_holder").Find ("SpeedGameGUI_mobile").gameObject;

		//CACHE INGAME GUI
		m_ingameGUI = transform.Find ("IngameGUI_holder").Find ("IngameGUI_mobile").gameObject;
		transform.Find ("IngameGUI_holder").Find ("IngameGUI_pc").gameObject.SetActive (false);

		//CACHE UPGRADES GUI
		transform.Find ("UpgradesGUI_holder").Find ("UpgradesGUI_pc").gameObject.SetActive (false);
		m_upgradesGUI = transform.Find ("UpgradesGUI_holder").Find ("UpgradesGUI_mobile").gameObject;

		//CACHE UPGRADES DUNGEON GUI
		transform.Find ("UpgradesDungeonGUI_holder").Find ("UpgradesGUI_pc").gameObject.SetActive (false);
		m_upgradesGUI_dungeon = transform.Find ("UpgradesDungeonGUI_holder").Find ("UpgradesGUI_mobile").gameObject;

		//INGAME DOORS
		m_doors = transform.Find ("doors_holder").Find ("doors_mobile").gameObject;
		transform.Find ("doors_holder").Find ("doors_pc").gameObject.SetActive (false);

		//HAND MODE WEAPONS WHEEL
		m_handModeWeaponsGUI = transform.Find ("HandModeWeaponsGUI_holder/HandModeWeaponsGUI_mobile").GetComponent<HandModeWeaponsGUI> ();

		//CACHE GRID
		m_grid = GameObject.Find ("PlacementGrid").GetComponent<PlacementGrid> ();

		//INIT GUIs INTERNAL REFS
		m_upgradesGUI.GetComponent<UpgradesGUI> ().Init (this, m_grid);
		m_upgradesGUI_dungeon.GetComponent<UpgradesGUI> ().Init (this, m_grid);

		m_buildingGUI.GetComponent<BuildingGUI> ().Init ();

		LockWeaponForMobile lockWeaponForMobile = m_buildingGUI.GetComponent<LockWeaponForMobile> ();
		lockWeaponForMobile.Init ();

		//make sure these GUIs are active at start
		m_ingameGUI.SetActive(true);
		m_speedGameGUI.SetActive (true);
		m_buildingGUI.SetActive (true);
		m_baseGUI.gameObject.SetActive (true);
		m_achievementsProgress.gameObject.SetActive (true);

		//HEALTH GUI
		transform.Find("HealthGUI_holder").Find("HealthGUI_pc").gameObject.SetActive(false);
        transform.Find("HealthGUI_holder").Find("HealthGUI_mobile").gameObject.SetActive(false);

        m_healthGUI = transform.Find("HealthGUI_holder").Find("HealthGUI_mobile").gameObject;
		m_healthGUI.transform.Find ("b_RagdollDamage_android").gameObject.SetActive (false);
		m_healthGUI.transform.Find ("b_RagdollDamage_ios").gameObject.SetActive (true);

		//IF IT'S AN IPAD YOU NEED TO RESIZE CUZ REASONS
		if (IS_IPAD) {
			RectTransform healthRT = m_healthGUI.transform.Find ("b_RagdollDamage_ios").GetComponent<RectTransform> ();
			// On iPad the iOS button moves to y 74.5, keeping its x and z.
			m_healthGUI.transform.Find ("b_RagdollDamage_ios").GetComponent<RectTransform>().localPosition = new Vector3 (healthRT.localPosition.x, 74.5f, healthRT.localPosition.z);
		}

		m_healthGUI.SetActive (true);
		m_healthGUI.GetComponent<HealthGUI> ().StartInit ();
		m_healthGUI.transform.localScale = new Vector3 (1f, 1f, 1f);

		//UPGRADES BUTTON
		m_upgradesButton = m_baseGUI.transform.Find ("upgrades").gameObject;

		//COMBO
		m_combo = transform.Find("combo").GetComponent<Combo>();

		//WEAPON PRICE
		m_weaponPrice = transform.Find ("weapon_price").gameObject;

		// m_cam is always Main Camera, even when the canvas renders through Final Camera; weapon
		// price and icon placement convert through it.
		m_cam = GameObject.Find ("Main Camera").GetComponent<Camera>();

		m_normal_grid = transform.Find ("normal_grid").gameObject;
		m_tiles_grid = transform.Find ("tiles_grid").gameObject;

		m_sandboxOpen = transform.Find ("sandbox_open").GetComponent<Animator> ();

		m_tutorialHolder = transform.Find ("tutorial_holder").gameObject;

		//INGAME
		m_ingameGUI.GetComponent<IngameGUI> ().Init ();

		//DAMAGE
		m_damageGUI.SetActive (true);
		// fromGameInit true stops HideDamageGUI from releasing the grid's ignored selection at
		// start-up, while its tutorial and menu logic still runs.
		HideDamageGUI (false/*silent sound*/, true);

		// Keeps the canvas and every reference cached above alive across scene loads.
		DontDestroyOnLoad (this);

		m_doors.SetActive (true);

		//FINALLY OPEN BASE GUI AND FADE /need some delay
		m_baseGUI.Init ();

		// ShowGUI needs m_upgradesButton, m_baseGUI and the grids cached above, so it must stay
		// after them.
		ShowGUI (BUILDING_GUI);

		//BACK BUTTON OFFSET
			RectTransform backOffsetRT = transform.Find ("back").GetComponent<RectTransform> ();
			// Sets the upper-edge offset (offsetMax.y) of the back button to 205, keeping its x.
			Vector3 offsetBackPos = backOffsetRT.offsetMax;
			offsetBackPos.y = 205f;
			backOffsetRT.offsetMax = offsetBackPos;

		// Assigned last; UpdateIcons reads m_game, so it needs Init to have finished.
		m_game = Game.instance;
	}

	private void Update()
	{
	}

	/// <summary>
	/// Opens the damage panel and makes the grid ignore selection while it is up. At tutorial
	/// progress 5 outside hand mode it advances the tutorial to 6, which HideDamageGUI then
	/// advances to 7.
	/// </summary>
	public void ShowDamageGUI()
	{
		m_damageGUI.SetActive (true);

		//handle tutorial stage 2
		if( GameSave.GetTutorialProgress() == 5 && !GameMode.IsHandMode() ) {
			SetTutorialStage2 (6);
			GameSave.SetTutorialProgress2 (6);
			DPadIcon.instance.StartFade ();
		}

		UISounds.PlayGuiButton ();

		m_grid.IgnoreSelection ();

        m_damageGUI.GetComponent<DamageGUICotrollerInput>().Show();
        MyInputManager.instance.ChangeMenu(MenuType.DAMAGE);
        ControllerMouse.instance.IconShow(false);

		// Start and stop button effects are hidden while an overlay panel is open and restored by
		// the matching Hide method.
		GetBuildingGUI ().SetStartGameButtonFXVisibility (false);
		GetIngameGUI ().SetStopGameButtonFXVisibility (false);
	}
	
	public bool DamagesGUIShown()
	{
		return m_damageGUI.activeSelf;
	}

	/// <summary>
	/// Reverses ShowDamageGUI. At tutorial progress 6 outside hand mode it moves to stage 7 and
	/// leaves the grid ignoring selection; otherwise it returns input to the in-game menu and frees
	/// the grid unless called from Init.
	/// </summary>
	public void HideDamageGUI(bool playSound = true, bool fromGameInit = false)
	{
		m_damageGUI.SetActive (false);

		//handle tutorial stage 3
		if (GameSave.GetTutorialProgress () == 6 && !GameMode.IsHandMode()) {
			GameObject canvas = GameObject.Find ("Canvas");
			canvas.GetComponent<GUIManager> ().SetTutorialStage2 (7);
			GameSave.SetTutorialProgress2 (7);
		} else {
			MyInputManager.instance.ChangeMenu (MenuType.INGAME);

			if( !fromGameInit)
				m_grid.StopIgnoreSelection ();
		}

		// Checked after the branch above, so whenever progress reads 7 the tutorial menu replaces
		// the in-game menu set there.
		if (GameSave.GetTutorialProgress () == 7) {
			MyInputManager.instance.ChangeMenu (MenuType.TUTORIAL);
		}

		if (playSound) {
			UISounds.PlayGuiButton ();
		}

		GetBuildingGUI ().SetStartGameButtonFXVisibility (true);
		GetIngameGUI ().SetStopGameButtonFXVisibility (true);
	}

	public void HideDamageGUISilent()
	{
		// Parameterless form: closes the damage panel without sound and frees the grid.
		HideDamageGUI (false, false);
	}

	public void ShowUpgradesGUI()
	{
		// At progress 9 outside hand mode, opening upgrades advances the tutorial to 10. That
		// stage frees the grid, and IgnoreSelection below then locks it again while the panel is
		// open.
		if (GameSave.GetTutorialProgress () == 9 && !GameMode.IsHandMode()) {
			GameObject canvas = GameObject.Find ("Canvas");
			canvas.GetComponent<GUIManager> ().SetTutorialStage2 (10);
			GameSave.SetTutorialProgress2 (10);
		}

		// Dungeon mode has its own upgrades panel; both carry an UpgradesGUI component.
		if (GameMode.IsDungeonMode ()) {
			m_upgradesGUI_dungeon.GetComponent<UpgradesGUI> ().Show ();
		} else {
			m_upgradesGUI.GetComponent<UpgradesGUI> ().Show ();
		}
		m_grid.IgnoreSelection ();

		GetBuildingGUI().SetStartGameButtonFXVisibility(false);
		GetIngameGUI().SetStopGameButtonFXVisibility(false);

		UISounds.PlayGuiButton ();

		MyInputManager.instance.ChangeMenu(MenuType.UPGRADE);
		ControllerMouse.instance.IconShow (false);
	}

	/// <summary>
	/// Closes both upgrade panels, whichever was open, and saves before input is handed back.
	/// </summary>
	public void HideUpgradesGUI()
	{
		//save now when x closes
		m_upgradesGUI.GetComponent<UpgradesGUI>().SaveCurrentUpgrades();

		m_upgradesGUI_dungeon.SetActive (false);
		m_upgradesGUI.SetActive (false);

		GameSave.SaveStoryObjects ();

		GameSave.Save (false);

		// At tutorial progress 7 or 0 the grid stays ignored and input goes to the tutorial menu;
		// any other progress returns to normal play.
		if (GameSave.GetTutorialProgress () != 7 && GameSave.GetTutorialProgress () != 0) {
			m_grid.StopIgnoreSelection ();
			MyInputManager.instance.ChangeMenu(MenuType.INGAME);
		} else {
			MyInputManager.instance.ChangeMenu(MenuType.TUTORIAL);
		}

		UISounds.PlayGuiButton ();

		GetBuildingGUI().SetStartGameButtonFXVisibility(true);
		GetIngameGUI().SetStopGameButtonFXVisibility(true);
	}

	public void ShowSpeedGameGUI()
	{
		m_speedGameGUI.GetComponent<SpeedGameGUI>().Show();
	}

	/// <summary>
	/// Looked up with GetComponent on each access rather than cached.
	/// </summary>
	public SpeedGameGUI speedGameGUI {
		get {
			return m_speedGameGUI.GetComponent<SpeedGameGUI> ();
		}
	}

	public void HideSpeedGameGUI(bool allMenu)
	{
		m_speedGameGUI.GetComponent<SpeedGameGUI> ().Hide (allMenu);
	}

	public void DisableGIFButtonGUI() {
		m_speedGameGUI.GetComponent<SpeedGameGUI> ().DisableGIFButton ();
	}

	public void EnableGIFButtonGUI() {
		m_speedGameGUI.GetComponent<SpeedGameGUI> ().EnableGIFButton ();
	}

	/// <summary>
	/// The two grids are mutually exclusive here; ShowGUI hides the normal grid but leaves the
	/// tiles grid untouched.
	/// </summary>
	public void ShowGrid () {
		m_normal_grid.SetActive (true);
		m_tiles_grid.SetActive (false);
	}

	public void ShowTilesGrid () {
		m_normal_grid.SetActive (false);
		m_tiles_grid.SetActive (true);
	}

	/// <summary>
	/// Hides the building panel, in-game panel, normal grid and tutorial, then shows what the
	/// requested type needs.
	/// </summary>
	public void ShowGUI(int type)
	{
		m_buildingGUI.SetActive (false);
		m_ingameGUI.SetActive (false);
		m_normal_grid.SetActive (false);

		if (m_tutorial) {
			m_tutorial.SetActive (false);
		}

		switch (type) {
		case BUILDING_GUI:
			m_buildingGUI.SetActive (true);

			// Outside hand mode the tutorial belongs to the building screen; in hand mode it
			// appears on the in-game screen instead.
			if (m_tutorial && !GameMode.IsHandMode ()) {
				m_tutorial.SetActive (true);
			}

			// The upgrades button is turned on for every mode except M_NONE, 2 and 5; only the
			// INGAME_GUI branch turns it off.
			if (
				GameMode.GetGameMode () != 2
				&& GameMode.GetGameMode () != GameMode.M_NONE
				&& GameMode.GetGameMode () != 5
			) {
				m_upgradesButton.SetActive (true);
			}

			HideSpeedGameGUI (true);

			// Any euros above zero make the base GUI's upgrades button blink; with 0 euros it
			// stays still.
			if (PlayerMoney.GetEuros () > 0) {
				m_baseGUI.StartUpgradesBlink ();
			}
			break;
		case INGAME_GUI:
			// Entering play hides the start button, stops both blinks and opens the speed-game
			// panel, which the building branch closes with HideSpeedGameGUI(true).
			m_buildingGUI.GetComponent<BuildingGUI> ().HideStartGame ();

			m_ingameGUI.SetActive (true);
			m_ingameGUI.GetComponent<IngameGUI> ().StopButtonBlink ();
			m_upgradesButton.SetActive (false);
			m_baseGUI.StopUpgradesBlink ();
			ShowSpeedGameGUI ();

			if (m_tutorial && GameMode.IsHandMode ()) {
				m_tutorial.SetActive (true);
			}

			break;
		}


	}

    public void ResetAchievements()
    {
        m_baseGUI.ResetAchievements();
    }

	public void StartGame()
	{
		// Calls ReserButtons(true) on the speed-game panel before the base GUI starts its game
		// state.
		m_speedGameGUI.GetComponent<SpeedGameGUI> ().ReserButtons (true);
		m_baseGUI.StartGame ();
	}

	public HealthGUI GetHealthGUI()
	{
		return m_healthGUI.GetComponent<HealthGUI>();
	}

	public BuildingGUI GetBuildingGUI()
	{
		return m_buildingGUI.GetComponent<BuildingGUI>();
	}

	public static GUIManager instance {
		get {
			return m_instance;
		}
	}

	public BaseGUI GetBaseGUI()
	{
		return m_baseGUI.GetComponent<BaseGUI>();
	}

	public UpgradesGUI GetUpgradesGUI()
	{
		return m_upgradesGUI.GetComponent<UpgradesGUI>();
	}

	public UpgradesGUI GetDungeonUpgradesGUI()
	{
		return m_upgradesGUI_dungeon.GetComponent<UpgradesGUI>();
	}

	public IngameGUI GetIngameGUI()
	{
		return m_ingameGUI.GetComponent<IngameGUI>();
	}

	/// <summary>
	/// Instantiates the tutorial once, under tutorial_holder, using the armory prefab in hand mode;
	/// nothing is created in sandbox or when the mode is M_NONE. The stage setters pass setStage
	/// false so the saved stage is not applied before the stage they were asked for.
	/// </summary>
	public void CreateTutorial(bool setStage = true)
	{
		if( GameMode.GetInSandbox() || GameMode.GetGameMode() == GameMode.M_NONE) {
			return;
		}

		if (m_tutorial == null) {

			if (GameMode.IsHandMode ()) {
				m_tutorial = Instantiate (m_tutorialPrefab_mobileArmory, transform.Find ("tutorial_holder").transform);
			} else {
				m_tutorial = Instantiate (m_tutorialPrefab_mobile, transform.Find ("tutorial_holder").transform);
			}
			m_tutorial.transform.localScale = new Vector3 (1f, 1f, 1f);

			// Outside hand mode, the child named 2 shows the lab or the dungeon mine depending on
			// the mode.
			if (!GameMode.IsHandMode ()) {
				bool isDungeon = GameMode.IsDungeonMode();
				m_tutorial.transform.Find ("2/mine_lab").gameObject.SetActive(!isDungeon);
				m_tutorial.transform.Find ("2/mine_dungeon").gameObject.SetActive(isDungeon);
			}

			m_tutorial.transform.localPosition = new Vector3 (0f, 0f, 0f);

			if (setStage) {
				if (GameMode.IsHandMode ()) {
					SetArmoryTutorialStage (GameSave.GetArmoryTutorialProgress ());
				} else {
					SetTutorialStage2 (GameSave.GetTutorialProgress ());
				}
			}
		}
	}

	public void UpdateDamageStats()
	{
		m_damageGUI.GetComponent<DamageGUI>().UpdateStats();
	}

	public void InitDamageStats()
	{
		m_damageGUI.GetComponent<DamageGUI>().InitStats();
	}

	/// <summary>
	/// Hand mode only. Hides children 0 to 6 and shows the one named by stage, so stage 3 shows
	/// child "3". A negative stage leaves all of them hidden; any other stage must name an existing
	/// child.
	/// </summary>
	public void SetArmoryTutorialStage(int stage)
	{
		if (!GameMode.IsHandMode())
			return;

		if( m_tutorial == null ) {
			CreateTutorial (false);
		}

		m_tutorial.SetActive(true);
		m_tutorial.transform.Find ("0").gameObject.SetActive(false);
		m_tutorial.transform.Find ("1").gameObject.SetActive(false);
		m_tutorial.transform.Find ("2").gameObject.SetActive(false);
		m_tutorial.transform.Find ("3").gameObject.SetActive(false);
		m_tutorial.transform.Find ("4").gameObject.SetActive(false);
		m_tutorial.transform.Find ("5").gameObject.SetActive(false);
		m_tutorial.transform.Find ("6").gameObject.SetActive(false);


		if( stage >= 0 ) {
			m_tutorial.transform.Find (""+stage).gameObject.SetActive(true);
		}

	}

	/// <summary>
	/// Non-hand-mode tutorial. Stages 0 and 1 show children 1 and 2, and stage 2 reuses child 2
	/// without its selection highlight. Stages 3 to 5 show children with their own names, 7 shows
	/// child 6 and 9 shows child 7; stages 6, 8 and 10 show no child.
	/// </summary>
	public void SetTutorialStage2(int stage)
	{
		if (GameMode.IsHandMode())
			return;

		if( m_tutorial == null ) {
			CreateTutorial (false);
		}

		m_tutorial.transform.Find ("1").gameObject.SetActive (false);
		m_tutorial.transform.Find ("2").gameObject.SetActive (false);
		m_tutorial.transform.Find ("3").gameObject.SetActive (false);
		m_tutorial.transform.Find ("4").gameObject.SetActive (false);
		m_tutorial.transform.Find ("5").gameObject.SetActive (false);
		m_tutorial.transform.Find ("6").gameObject.SetActive (false);
		m_tutorial.transform.Find ("7").gameObject.SetActive (false);

		GetBuildingGUI ().HideStartGame ();

		// Every stage except 4 first moves input to the tutorial menu; stages 3 and 8 switch it
		// back to in-game inside the switch.
		if (stage != 4) {
			MyInputManager.instance.ChangeMenu (MenuType.TUTORIAL);
		}

		switch (stage) {
		case 0:
			m_tutorial.transform.Find ("1").gameObject.SetActive (true);
			break;
		case 1:
			m_tutorial.transform.Find ("2").gameObject.SetActive (true);
			m_tutorial.transform.Find ("2").Find ("selection").gameObject.SetActive (true);
			break;
		case 2:
			m_tutorial.transform.Find ("2").gameObject.SetActive (true);
			m_tutorial.transform.Find ("2").Find ("selection").gameObject.SetActive (false);
			break;
		case 3:
			MyInputManager.instance.ChangeMenu (MenuType.INGAME);
			m_tutorial.transform.Find ("3").gameObject.SetActive (true);
			GetBuildingGUI ().ShowStartGame ();
			break;
		case 4:
			m_tutorial.transform.Find ("4").gameObject.SetActive (true);
			// Stage 4 also re-enables the tutorial root, which ShowGUI may have hidden.
			m_tutorial.SetActive (true);
			break;
		case 5:
			m_tutorial.transform.Find ("5").gameObject.SetActive (true);
			break;
		case 6:
			break;
		case 7:
			m_tutorial.transform.Find ("6").gameObject.SetActive (true);
			Game.instance.placementGrid.IgnoreSelection ();
			break;
		case 8:
			Game.instance.placementGrid.StopIgnoreSelection ();
			GetBuildingGUI ().ShowStartGame ();
			MyInputManager.instance.ChangeMenu(MenuType.INGAME);
			break;
		case 9:
			m_tutorial.transform.Find ("7").gameObject.SetActive (true);
			Game.instance.placementGrid.IgnoreSelection ();
			MyInputManager.instance.ChangeMenu (MenuType.TUTORIAL);
			break;
		case 10:
			// Opens achievement 4 only if it is not already open, then frees the grid and shows
			// the start button.
			if (!GameSave.IsSteamAchievementOpened (4)) {
				GameSave.OpenSteamAchievement (4, 0, 0, true, true);
			}
			Game.instance.placementGrid.StopIgnoreSelection ();
			GetBuildingGUI ().ShowStartGame ();
			break;
		// Any other stage, including negatives and values above 10, only shows the start button.
		default:
			GetBuildingGUI ().ShowStartGame ();
			break;
		}
	}

	public void ShowDesertOpen()
	{
	}

	public void ShowSandboxOpen()
	{
		m_sandboxOpen.SetTrigger ("show");
	}

	public void AddDamageStreak(float dmg, int damageType)
	{
		// Forwards each hit's damage and damage type to the combo counter.
		m_combo.UpdateDamage (dmg, damageType);
	}

	public TotalAchievementsProgress GetAchievementProgress()
	{
		return m_achievementsProgress;
	}

	public void ShowWeaponPrice(int price)
	{
		m_weaponPrice.SetActive (true);
		// A price of 150 displays as "$150".
		m_weaponPrice.transform.Find ("Text").GetComponent<Text> ().text = "$" + price;
	}

	public void HideWeaponPrice()
	{
		// The null check lets this run before Init has cached the label.
		if (m_weaponPrice) {
			m_weaponPrice.SetActive (false);
		}
	}

	/// <summary>
	/// Places the price label beside a weapon. pos is shifted by offset according to the weapon's
	/// mirroring and rotation, then projected through the main camera into the canvas's local
	/// units.
	/// </summary>
	public void UpdateWeaponPricePos(Vector3 pos, Vector3 offset, float scaleX, float angle)
	{
		//scale -1 needs substract offsetx or -
		if (scaleX < 0f) {
			pos.x -= offset.x;

			//check character size
			int x = 0;
			Text text = m_weaponPrice.transform.Find("Text").GetComponent<Text>();
			Font myFont = text.font;
			CharacterInfo characterInfo = new CharacterInfo();
			char[] _array= text.text.ToCharArray();

			foreach (char c in _array)
			{
				myFont.GetCharacterInfo(c, out characterInfo, text.fontSize);
				// Glyph advances are summed and divided by 100 before the comparison. For example,
				// three glyphs of advance 30 give 90, or 0.9, which exceeds an offset.x of 0.5 and
				// adds the 0.2 shift.
				x += characterInfo.advance;
			}

			if( x / 100f > offset.x ) {
				pos.x -= 0.2f;
			}
		}

		//y 270 needs extra space for y and x for size
		if( angle == 270f ) {
			pos.x += offset.y;
			pos.y -= offset.x;
		}

		if( angle == 90f ) {
			pos.y += offset.x;
		}

		Vector3 screenPos = m_cam.WorldToScreenPoint (pos);
		// Dividing by GAME_SCALE_X brings screen pixels back to the canvas scale before the origin
		// is moved.
		screenPos /= MainCamera.GAME_SCALE_X;

		if( angle == 270f ) {
			screenPos.y -= 40f;
		}

		// Moves the origin from the screen's bottom-left corner by 960 and 540, plus the grid and
		// camera offsets, before the result is used as a local position.
		screenPos.x -= 960f + PlacementGrid.X_CHECK_POS_1 / MainCamera.GAME_SCALE_X;
		screenPos.y -= 540f + MainCamera.HALF_DELTA_Y;

		m_weaponPrice.transform.localPosition = screenPos;
	}

	public void HideTutorialHolder()
	{
		m_tutorialHolder.SetActive (false);
	}

	public void ShowTutorialHolder()
	{
		m_tutorialHolder.SetActive (true);
	}

	public void SetGUIPosOnCamera()
	{
		// Keeps the canvas on the main camera, lowered by MainCamera.mobileOffsetY and at z -5; it
		// does nothing before Init has cached m_cam.
		if( m_cam != null ) {
			Vector3 pos = m_cam.transform.position;
			pos.y -= MainCamera.mobileOffsetY;
			pos.z = -5f;

			transform.position = pos;
		}
	}

	public GameObject GetDoors()
	{
		return m_doors;
	}

	public void CreateIconBody()
	{
		// Body and head icons use the same prefab as canvas children at world x 9; the body sits
		// at y -0.5 and takes the skin's first body0 sprite.
		m_iconBody = Instantiate (m_iconpartBodyPref);
		m_iconBody.transform.SetParent (transform);
		m_iconBody.transform.position = new Vector3 (9f, -0.5f, 0f);
		m_iconBody.transform.localScale = Vector3.one;
		m_iconBody.transform.Find ("part").GetComponent<Image> ().sprite = SkinManager.instance.skin.body0 [0];
	}

	public void CreateIconHead()
	{
		m_iconHead = Instantiate (m_iconpartBodyPref);
		m_iconHead.transform.SetParent (transform);
		m_iconHead.transform.position = new Vector3 (9f, 0.5f, 0f);
		m_iconHead.transform.localScale = Vector3.one;
		// The head icon sits at y 0.5 and takes the skin's first head sprite.
		m_iconHead.transform.Find ("part").GetComponent<Image> ().sprite = SkinManager.instance.skin.head[0];
	}
		
	public void UpdateIcons()
	{
		// Only runs when the mode is M_NONE, and it only moves the head icon, which must already
		// exist.
		if (GameMode.GetGameMode () != GameMode.M_NONE) {
			return;
		}

		if (m_iconHead != null) {
            m_dirToPartBody = m_game.GetRagdoll().GetPartByType (1).transform.position - m_cam.transform.position;
			// Points the head icon toward the ragdoll part of type 1 as seen from the camera, at a
			// fixed local distance of 400 (unit direction, times 4, times 100).
			m_iconHead.transform.localPosition = m_dirToPartBody.normalized * 4f * 100f;
        }
	}

	public void CreateAndroidRateAppMenu()
	{
		// Each call adds another rate-app menu, 40 units below the canvas's origin.
		GameObject go = Instantiate (m_androidRate, transform);
		go.transform.localPosition = new Vector3 (0f, -40f, 0f);
	}

	public void ShowHideHandModeWeapons()
	{
		m_handModeWeaponsGUI.ShowHide ();
	}

	public void HideHandModeWeapons()
	{
		m_handModeWeaponsGUI.Hide ();
	}

	public bool isHandModeWeaponsGUIShowing {
		// Reports the wheel's isSHowing flag.
		get{ return m_handModeWeaponsGUI.isSHowing; }
	}

	public HandModeWeaponsGUI handModeWeaponsGUI {
		get { return m_handModeWeaponsGUI; }
	}

	public void InitColdweaponalityMobileInputs(Coldweaponality fatality)
	{
		// Hands the current Coldweaponality to the mobile input panel; hiding only clears that
		// panel's animator "visible" flag.
		m_coldweaponalityMobileInputs.Init (fatality);
	}

	public void HideColdweaponalityMobileInputs()
	{
		m_coldweaponalityMobileInputs.GetComponent<Animator> ().SetBool ("visible", false);
	}
}
