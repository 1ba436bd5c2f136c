/*
 * Runs the in-game pause screen: a pair of animated doors that close over the game, with the main
 * buttons on the left door and an options panel on the right holding volume sliders and a language
 * dropdown. Start caches the mobile variants of the doors and the save and load GUIs, switches off
 * the PC ones, and schedules a Hide after 0.2 seconds so the doors open shortly after load. Show
 * and Hide are the paired entry points. Show sets game speed to 0, switches input to the PAUSE map
 * and wires button navigation by Game.state, and Hide restores speed and picks the input map that
 * state needs. Exiting takes two steps: ExitToMainMenu shows a loading text and sets a flag, and
 * Update calls ExitToMainMenuNow a few frames later to save and destroy the scene's game objects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PauseMenu : MonoBehaviour
{
	Animator				m_doorsAnimator;
	/// <summary>
	/// Mobile door set; Show fetches it again along with the button column, and isActive reports
	/// whether it is active, which the save and load menus switch off.
	/// </summary>
	GameObject				m_doors;
	GameObject				m_menuButtons;
	GameObject				m_saveMenu;
	GameObject				m_loadMenu;
	GameObject				m_loadRoomButton;
	GameObject				m_saveRoomButton;
	GameObject				m_exit;
	GameObject				m_option;
	bool					m_isOptionOpen;
	MainCamera				m_cam;
	PlacementGrid			m_grid;
	Slider					m_mainSoundSlider;
	Slider					m_sfxSlider;
	Slider					m_musicSlider;
	GameObject				m_options;
	Text					m_playText;
	Text					m_optionsText;
	Text					m_exitText;
	Text					m_totalVolume;
	Text					m_music;
	Text					m_sounds;
	Text					m_language;
	Text					m_loadingText;
	Text					m_tLoadRoom;
	Text					m_tSaveRoom;
	GameObject				m_lang;
	bool					m_isControllerOptionsShow;

	public bool isOptionShow { get { return m_isOptionOpen; } }

	/// <summary>
	/// Frames left before the deferred exit; Update counts it down from 5 and exits once it drops
	/// below 0, which is on the sixth frame after ExitToMainMenu.
	/// </summary>
	int 			m_exitCounter = 5;
	bool 			m_needExitToMM = false;

	bool			m_showing = false;
	public bool		isShowing { get { return m_showing; } }

	public bool		isActive { get { return m_doors.activeSelf; } }

    void Start()
    {
        // Only the mobile variant of each GUI is used; the PC doors and the PC save and load menus
        // are switched off here.
        m_doors = transform.Find("doors_holder").Find("doors_mobile").gameObject;

		transform.Find("doors_holder").Find("doors_pc").gameObject.SetActive(false);

        m_saveMenu = transform.Find("SaveRoomGUI_holder").Find("SaveRoomGUI_mobile").gameObject;
        m_loadMenu = transform.Find("LoadRoomGUI_holder").Find("LoadRoomGUI_mobile").gameObject;
        transform.Find("SaveRoomGUI_holder").Find("SaveRoomGUI_pc").gameObject.SetActive(false);
		transform.Find("LoadRoomGUI_holder").Find("LoadRoomGUI_pc").gameObject.SetActive(false);
		m_saveMenu.SetActive(false);
		m_loadMenu.SetActive(false);

        m_menuButtons = m_doors.transform.Find("doorLeft").Find("mainMenuButtons").gameObject;
		m_playText = m_menuButtons.transform.Find("play" + "/Text").gameObject.GetComponent<Text>();
		m_optionsText = m_menuButtons.transform.Find("option" + "/Text").gameObject.GetComponent<Text>();
		m_exitText = m_menuButtons.transform.Find("exit" + "/Text").gameObject.GetComponent<Text>();
		m_tLoadRoom = m_menuButtons.transform.Find("load_room" + "/Text").gameObject.GetComponent<Text>();
		m_tSaveRoom = m_menuButtons.transform.Find("save_room" + "/Text").gameObject.GetComponent<Text>();
		m_totalVolume = m_doors.transform.Find("doorRight").Find("options").Find("t_general").gameObject.GetComponent<Text> ();
		m_music = m_doors.transform.Find("doorRight").Find("options").Find("t_music").gameObject.GetComponent<Text> ();
		m_sounds = m_doors.transform.Find("doorRight").Find("options").Find("t_sounds").gameObject.GetComponent<Text> ();
		m_language = m_doors.transform.Find("doorRight").Find("options").Find("t_language").gameObject.GetComponent<Text> ();
		m_lang = m_doors.transform.Find("doorRight/options/lang").gameObject;
		m_loadingText = m_doors.transform.Find("loading_text").GetComponent<Text>();

		// m_options is still null at this point, so this only clears the controller flag and
		// selects nothing.
		HideController();

		m_loadingText.gameObject.SetActive(false);

		m_cam = GameObject.Find ("Main Camera").GetComponent<MainCamera> ();
        m_doors.SetActive(true);
        m_doorsAnimator = m_doors.GetComponent<Animator>();

		m_grid = GameObject.Find ("PlacementGrid").GetComponent<PlacementGrid> ();

        // After 0.2 s the menu hides itself and opens the doors; a Show inside that window cancels
        // this through StopAllCoroutines.
        StartCoroutine(HideSoon());

		m_options = m_doors.transform.Find("doorRight").Find("options").gameObject;
		SetSliders(m_doors.transform.Find("doorRight").Find("options").Find("allSound").GetComponent<Slider>(), 
			m_doors.transform.Find("doorRight").Find("options").Find("effects").GetComponent<Slider>(), 
			m_doors.transform.Find("doorRight").Find("options").Find("music").GetComponent<Slider>());

		UpdateText();

		// The desert backdrop is kept only in game mode 3.
		if (GameMode.GetGameMode() != 3)
		{
			transform.Find("BaseBg").Find("BaseBg_mobile").Find("DesertBack").gameObject.SetActive(false);
		}

        // Room buttons start disabled; Show enables them again outside the play state.
        m_menuButtons.transform.Find("load_room").gameObject.GetComponent<Button>().interactable = false;
        m_menuButtons.transform.Find("save_room").gameObject.GetComponent<Button>().interactable = false;
    }

	public void SetSliders(Slider mainSound, Slider sfx, Slider music)
	{
		m_mainSoundSlider = mainSound;
		m_sfxSlider = sfx;
		m_musicSlider = music;
	}

	/// <summary>
	/// The subscription pairs with the removal in OnDisable, so a disabled menu no longer rewrites
	/// its labels when the language changes.
	/// </summary>
	public void OnEnable()
	{
		Localization.Instance.OnChangeLang += UpdateText;
	}
	
	public void OnDisable()
	{
		Localization.Instance.OnChangeLang -= UpdateText;
	}


	/// <summary>
	/// False only for the Hide that HideSoon makes at startup, which then skips the click sound;
	/// every later Hide plays it.
	/// </summary>
	bool _needHideClick = false;

	IEnumerator			HideSoon()
	{
		yield return new WaitForSeconds(0.2f);

        _needHideClick = false;
        Hide();
	}

	void Update()
	{
		if (m_needExitToMM)
		{
			m_exitCounter -= 1;
			if (m_exitCounter < 0)
			{
				ExitToMainMenuNow();
				m_needExitToMM = false;
			}
		}
	}

	public void Show()
	{		
		// Multi-touch is off while paused; Hide turns it back on only in the play state.
		Input.multiTouchEnabled = false;
		m_grid.IgnoreSelection();
		m_doorsAnimator.SetTrigger("close");
		m_cam.GoToMenu();
		Game.instance.placementGrid.TrySellSelectedWeapon();
		m_showing = true;
		UISounds.PlayGuiButton();
		UISounds.ShowMenu();

		m_doors = transform.Find("doors_holder").Find("doors_mobile").gameObject;
		m_menuButtons = m_doors.transform.Find("doorLeft").Find("mainMenuButtons").gameObject;
        // Unscaled time keeps the door animation independent of Time.timeScale while the game is
        // paused.
        m_doors.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;


        m_loadRoomButton = m_menuButtons.transform.Find("load_room").gameObject;
        m_saveRoomButton = m_menuButtons.transform.Find("save_room").gameObject;
        m_option = m_menuButtons.transform.Find("option").gameObject;
        m_exit = m_menuButtons.transform.Find("exit").gameObject;
        // Every button is enabled first, and the play branch below then disables the two room
        // buttons again.
        Button[] _objs = m_menuButtons.GetComponentsInChildren<Button>();
        for (int i = 0; i < _objs.Length; ++i)
        {
            _objs[i].interactable = true;
        }
        // Navigation is a struct, so each edited copy has to be assigned back to its button to
        // take effect.
        Navigation _nav = new Navigation();
        // In the play state the column is option then exit, and the room buttons are left out of
        // navigation; otherwise it runs option, save, load, exit, each linked up and down
        // explicitly.
        if (Game.state == "play")
        {
            m_loadRoomButton.GetComponent<Button>().interactable = false;
            m_saveRoomButton.GetComponent<Button>().interactable = false;
			_nav.mode = Navigation.Mode.None;
			m_loadRoomButton.GetComponent<Button>().navigation = _nav;
			m_saveRoomButton.GetComponent<Button>().navigation = _nav;
			_nav = m_option.GetComponent<Button>().navigation;
			_nav.mode = Navigation.Mode.Explicit;
			_nav.selectOnDown = m_exit.GetComponent<Button>();
			m_option.GetComponent<Button>().navigation = _nav;
			_nav = m_exit.GetComponent<Button>().navigation;
			_nav.mode = Navigation.Mode.Explicit;
			_nav.selectOnUp = m_option.GetComponent<Button>();
			m_exit.GetComponent<Button>().navigation = _nav;
        }
        else
        {
            m_loadRoomButton.GetComponent<Button>().interactable = true;
            m_saveRoomButton.GetComponent<Button>().interactable = true;
            _nav = m_option.GetComponent<Button>().navigation;
            _nav.mode = Navigation.Mode.Explicit;
            _nav.selectOnDown = m_saveRoomButton.GetComponent<Button>();
            m_option.GetComponent<Button>().navigation = _nav;
            _nav = new Navigation();
            _nav.mode = Navigation.Mode.Explicit;
            _nav.selectOnUp = m_option.GetComponent<Button>();
            _nav.selectOnDown = m_loadRoomButton.GetComponent<Button>();
            m_saveRoomButton.GetComponent<Button>().navigation = _nav;
			_nav = new Navigation();
			_nav.mode = Navigation.Mode.Explicit;
			_nav.selectOnUp = m_saveRoomButton.GetComponent<Button>();
			_nav.selectOnDown = m_exit.GetComponent<Button>();
			m_loadRoomButton.GetComponent<Button>().navigation = _nav;
			_nav = m_exit.GetComponent<Button>().navigation;
			_nav.mode = Navigation.Mode.Explicit;
			_nav.selectOnUp = m_loadRoomButton.GetComponent<Button>();
			m_exit.GetComponent<Button>().navigation = _nav;
        }
        // Cancels a pending startup HideSoon so it cannot open the doors right after this Show.
        StopAllCoroutines();
        // Keyboard users start with nothing selected; any other input selects the play button.
        if (MyInputManager.instance.currentInput == InputType.KEYBOARD)
		{
			EventSystem.current.SetSelectedGameObject(null);
		}
		else
		{
			SetSelectedElement("play");
		}
		MyInputManager.instance.ChangeMenu (MenuType.PAUSE);
		Game.instance.SetSpeed (0);
		GUIManager.instance.GetBuildingGUI().SetStartGameButtonFXVisibility(false);
		GUIManager.instance.GetIngameGUI().SetStopGameButtonFXVisibility(false);

        if(GameMode.GetGameMode() == 5)
        {
            HM_WeaponCreater.instance.CreateFreeHand();
        }

        SpeedGameGUI.instance.ignoreKeyboard = true;
	}

	public void Hide()
	{
		// Multi-touch comes back only in the play state, so in other states it stays off after a
		// pause.
		if (Game.state == "play")
			Input.multiTouchEnabled = true;

		m_showing = false;
		Game.instance.SetSpeed (SpeedGameGUI.currentSpeed);
		// The input map follows Game.state: build returns to INGAME, while play and fatality
		// return to SPEED.
		if (Game.state == "build")
			MyInputManager.instance.ChangeMenu (MenuType.INGAME);
		if (Game.state == "play" || Game.state == "fatality")
			MyInputManager.instance.ChangeMenu (MenuType.SPEED);
		if (Game.state != "fatality")
		{
			// Tutorial progress 0 or 7 keeps the grid ignoring selection and switches to the
			// TUTORIAL map, since the < 10 test always holds for those two values; any other
			// progress, such as 3, enables grid selection again.
			if (GameSave.GetTutorialProgress () != 7 && GameSave.GetTutorialProgress () != 0)
				m_grid.StopIgnoreSelection ();
			else if (GameSave.GetTutorialProgress () < 10)
				MyInputManager.instance.ChangeMenu (MenuType.TUTORIAL);
		}

		m_doorsAnimator.SetTrigger("open");
		m_cam.GoToGame ();
		if (_needHideClick)
			UISounds.PlayGuiButton();
		_needHideClick = true;
		UISounds.HideMenu();

        StopAllCoroutines();
        // Buttons stay non-interactable while the doors are open, so they ignore input until the
        // next Show.
        Button[] _objs = m_menuButtons.GetComponentsInChildren<Button>();
        for (int i = 0; i < _objs.Length; ++i)
        {
            _objs[i].interactable = false;
        }

        // An open options panel is toggled shut so the next Show starts with it closed.
        if (isOptionShow)
        {
            OptionsShow();
		}

        GUIManager.instance.GetBuildingGUI().SetStartGameButtonFXVisibility(true);
        GUIManager.instance.GetIngameGUI().SetStopGameButtonFXVisibility(true);

        SpeedGameGUI.instance.ignoreKeyboard = false;
    }

	IEnumerator			HideDoor(bool _val, float _time)
	{
		yield return new WaitForSeconds(_time);
		if (_val)
		{
			m_doors.transform.position = new Vector3(0, -100, 0);
		}
		else
		{
			m_doors.transform.position = Vector3.zero;
		}
	}

	/// <summary>
	/// Toggle for the options button. When opening, the sliders are refreshed while m_isOptionOpen
	/// is still false, so the level handlers below ignore those value changes.
	/// </summary>
	public void OptionsShow()
	{
		if (m_isOptionOpen)
		{
			
			ShowOptions(false);
		}
		else
		{
			UpdateSoundSettings();

			ShowOptions(true);
		}
	}

	public void ShowController()
	{
		m_isControllerOptionsShow = true;
	}

	public void HideController()
	{
		m_isControllerOptionsShow = false;
		// Guarded because Start calls this before m_options is assigned.
		if (m_options)
			EventSystem.current.SetSelectedGameObject(m_options.transform.Find("allSound").gameObject);
	}

	public void SetOptionsCloseOffset()
	{
		m_options.GetComponent<OptionsControllerInput>().SetButtonBPressed(true);
		m_menuButtons.GetComponent<MainMenuControolerInput>().SetButtonBPressed(true);
	}

	public void ShowOptions(bool _val)
	{
		// A call asking for the current state returns early, with no sound and no change of
		// selection.
		if (m_isOptionOpen == _val)
			return;

		if (_val)
		{
			m_options.GetComponent<Animator>().SetBool("show", true);
			// Dropdown index equals the Language enum value, and SetLanguage casts back the same
			// way, so the dropdown options must follow the enum order.
			m_lang.GetComponent<Dropdown>().value = (int)Localization.currentLanguage;
			EventSystem.current.SetSelectedGameObject(m_options.transform.Find("allSound").gameObject);
		}
		else
		{
			m_options.GetComponent<Animator>().SetBool("show", false);
		}
		
		// With a gamepad the first slider gets focus and its selection marker; any other input
		// clears the focus, including the one set just above when opening.
		if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
		{
			EventSystem.current.SetSelectedGameObject(m_options.transform.Find("allSound").gameObject);
			m_options.transform.Find("allSound").Find("selection").gameObject.SetActive(true);
		}
		else
		{
			EventSystem.current.SetSelectedGameObject(null);
		}

		// Set only after the early-return check; this flag gates AllSoundLevel, MusicLEvel and
		// EffectsLevel.
		m_isOptionOpen = _val;

		UISounds.PlayGuiButton();
	}

	/// <summary>
	/// Sliders work in linear units. Each range is a decibel range converted by
	/// SoundManager.DecibelToLinear: -80 to 0 dB for main, -80 to +5 for effects and -80 to -5 for
	/// music. Each value is the stored volume converted the same way, and the null checks cover
	/// sliders not yet passed to SetSliders.
	/// </summary>
	public void UpdateSoundSettings ()
	{

		if (m_mainSoundSlider != null)
		{
			m_mainSoundSlider.minValue = SoundManager.DecibelToLinear(-80f);
			m_mainSoundSlider.maxValue = SoundManager.DecibelToLinear(0f);
			m_mainSoundSlider.value = SoundManager.DecibelToLinear(SoundManager.mainVolume);
		}

		if (m_sfxSlider != null)
		{
			m_sfxSlider.minValue = SoundManager.DecibelToLinear(-80f);
			m_sfxSlider.maxValue = SoundManager.DecibelToLinear(5f);
			m_sfxSlider.value = SoundManager.DecibelToLinear(SoundManager.sfxVolume);
		}

		if (m_musicSlider != null)
		{
			m_musicSlider.minValue = SoundManager.DecibelToLinear(-80f);
			m_musicSlider.maxValue = SoundManager.DecibelToLinear(-5f);
			m_musicSlider.value = SoundManager.DecibelToLinear(SoundManager.musicVolume);
		}
	}

	/// <summary>
	/// First half of the exit: shows the loading text, hides the options and buttons, and arms the
	/// countdown that Update uses to call ExitToMainMenuNow.
	/// </summary>
	public void ExitToMainMenu()
	{
		if (GameMode.GetGameMode() == 3)
		{
			DestroyerModeRecords.instance.Reset();
		}

        m_loadingText.gameObject.SetActive(true);

        m_options.SetActive(false);
        m_menuButtons.SetActive(false);

        m_needExitToMM = true;


        MainCamera.instance.GoToDefaulMask();
        UISounds.PlayGuiButton();

		MyInputManager.instance.ChangeMenu (MenuType.MAIN);
    }
        
    public void ExitToMainMenuNow()
    {
		// Speed and time scale go back to 1 and gravity to down, so the main menu does not inherit
		// paused or altered physics.
		Game.instance.SetSpeed (1.0f);
		Time.timeScale = 1.0f;
        SpeedGameGUI.ResetParams();
        GravityManager.instance.ChangeGravity(GravityDirection.DOWN, false);


        Game _game = GameObject.Find ("Game").GetComponent<Game>();
		PlacementGrid _grid = GameObject.Find ("PlacementGrid").GetComponent<PlacementGrid> ();

		// Placed objects are saved only from the build state, and the damage record is read from
		// the health GUI before the destroy calls below.
		if (Game.state == "build")
			_grid.SaveObjectsAccordingToGameMode();
		GameMode.UpdateDamageRecord( GUIManager.instance.GetHealthGUI().GetMaxDamage());
		GameSave.Save(false);
		_grid.DoCLearAllSilent();
		if (_game.GetRagdoll())
			Destroy (_game.GetRagdoll ().gameObject);
		// Unity defers these destroys to the end of the frame, so the pool, camera and helmet
		// resets below still run in this call.
		Destroy (GameObject.Find ("Canvas"));
		Destroy (_game.gameObject);
		Destroy (_grid.gameObject);

		Destroy (GameObject.Find ("FatalityManager"));
		Destroy (GameObject.Find ("ZeroGEffect"));
		Destroy (GameObject.Find ("GravityEffect"));
		Destroy (GameObject.Find ("VodooEffect"));
		Destroy (GameObject.Find ("ClearScreen"));
		Destroy (GameObject.Find ("WeaponsHideManager"));
		Destroy (GameObject.Find ("HideAnim"));
		Destroy (GameObject.Find ("Managers"));

		Destroy (GameObject.Find ("GameBackground"));
		Destroy (GameObject.Find ("MaskManager"));
		Destroy (GameObject.Find ("ScreenshotCamera"));
		Destroy (GameObject.Find ("SawTilesManager"));

		Destroy (GameObject.Find("HM_WeaponFormation"));
		Destroy (GameObject.Find("HM_WeaponCreater"));

        GameMode.SetGameMode(100);

        PoolManager.instance.ResetAllPools();
		MainCamera.instance.ResetCameraPosition ();
		HelmetManager.instance.GoToMenu ();

		// This static counter outlives the destroyed objects, so it is set to zero by hand.
		Barrel.BARRELS_IN_FLIGHT = 0;
	}

	public void SetLanguage (Dropdown _dropDown)
	{
	
		int _langId = _dropDown.value;
		Localization.currentLanguage = (Language)_langId;
		UISounds.PlayGuiButton();
	}

	/// <summary>
	/// Refreshes every label from its localization key, upper-cased; it runs at Start and on each
	/// OnChangeLang.
	/// </summary>
	void UpdateText()
	{
		m_playText.text = Localization.GetText("play", Localization.currentLanguage).ToUpper();
		m_optionsText.text = Localization.GetText("options", Localization.currentLanguage).ToUpper();
		m_exitText.text = Localization.GetText("exit_main_menu", Localization.currentLanguage).ToUpper();
		m_tLoadRoom.text = Localization.GetText("load_room", Localization.currentLanguage).ToUpper();
		m_tSaveRoom.text = Localization.GetText("save_room", Localization.currentLanguage).ToUpper();

		m_totalVolume.text = Localization.GetText("general_sound", Localization.currentLanguage).ToUpper();
		m_music.text = Localization.GetText("music_text", Localization.currentLanguage).ToUpper();
		m_sounds.text = Localization.GetText("sound_text", Localization.currentLanguage).ToUpper();
		m_language.text = Localization.GetText("t_language", Localization.currentLanguage).ToUpper();

		m_loadingText.text = Localization.GetText("loading_text", Localization.currentLanguage).ToUpper();

	}

    /// <summary>
    /// This and the two handlers below ignore their argument and read their slider directly, in
    /// linear units, and they act only while the options panel is open.
    /// </summary>
    public void AllSoundLevel(float val)
	{
		if (m_isOptionOpen)
		{
			val = m_mainSoundSlider.value;
			SoundManager.SetMainVolume(val);
		}
    }

    public void MusicLEvel(float val)
	{
		if (m_isOptionOpen)
		{
			val = m_musicSlider.value;
			SoundManager.SetMusicVolume (val, true);
		}
    }

    public void EffectsLevel(float val)
	{
		if (m_isOptionOpen)
		{
			val = m_sfxSlider.value;
			SoundManager.SetSFXVolume(val);
		}
    }

    /// <summary>
    /// Hiding the whole door set makes isActive false until HideSaveRoomMenu or HideLoadRoomMenu
    /// reactivates it and returns to the PAUSE input map.
    /// </summary>
    public void ShowSaveRoomMenu()
    {
        print(m_doorsAnimator);
        EventSystem.current.SetSelectedGameObject(null);

        m_saveMenu.SetActive(true);
        m_doors.SetActive(false);

		MyInputManager.instance.ChangeMenu (MenuType.SAVE);
    }

    public void HideSaveRoomMenu()
    {
        m_saveMenu.SetActive(false);
        m_doors.SetActive(true);

		MyInputManager.instance.ChangeMenu (MenuType.PAUSE);
    }

    public void ShowLoadRoomMenu()
    {
        m_loadMenu.SetActive(true);
        m_doors.SetActive(false);

		MyInputManager.instance.ChangeMenu (MenuType.LOAD);
    }

    public void HideLoadRoomMenu()
    {
        m_loadMenu.SetActive(false);
        m_doors.SetActive(true);

		MyInputManager.instance.ChangeMenu (MenuType.PAUSE);
    }

	/// <summary>
	/// RoomSelectButton reaches the load menu through this getter.
	/// </summary>
	public LoadRoomGUI GetLoadRoomGUI()
	{
		return m_loadMenu.GetComponent<LoadRoomGUI>();
	}

    /// <summary>
    /// _element names a direct child of the button column, such as play; an unknown name makes Find
    /// return null, and the gameObject access then throws.
    /// </summary>
    public void SetSelectedElement(string _element)
    {
        EventSystem.current.SetSelectedGameObject(m_menuButtons.transform.Find(_element).gameObject);
    }

	public void SetVibreation()
	{
	}
}
