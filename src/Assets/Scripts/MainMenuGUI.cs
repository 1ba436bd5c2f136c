/*
 * Drives the main menu screen. Start looks up its UI pieces under the doors hierarchy, fills
 * localized labels, progress bars and a random tip, and subscribes UpdateText to language changes
 * until OnDestroy removes it. Mode buttons don't load anything directly: each shows the loading
 * text, records a mode number and sets m_inLoadGameMode, and Update hands that number to
 * GameMode.SetGameMode once a short timer runs out. A static flag and mode number let a mode be
 * started later through Update, using the same numbers 1 to 6 as the buttons. Options and the
 * authors panel are shown through animator bools and close each other, and a shared confirmation
 * panel resets one of three progress tracks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MainMenuGUI : MonoBehaviour
{
    private GameObject m_doors;
    private GameObject m_back;
    private GameObject m_mainMenuButtons;
    private GameObject m_progressResetMenu;
    private Animator m_doorsAnimator;
    private GameObject m_options;
    private GameObject m_authors;
    private bool m_isOptionOpen;
    /// <summary>
    /// Seconds Update waits after a mode button is pressed before GameMode.SetGameMode runs. It is
    /// counted down by Time.deltaTime and is not restored once it runs out.
    /// </summary>
    private float m_loadWaitTime = 0.1f;

    private Text m_playText;
    private Text m_dungeonText;
    private Text m_optionsText;
    private Text m_exitText;
    private Text m_sandboxText;
    private Text m_SandboxHelpText;
    private Text m_desertText;
    private Text m_desertHelpText;
    private Text m_totalVolume;
    private Text m_music;
    private Text m_sounds;
    private Text m_language;
    private Text m_resetGameText;
    private Text m_yesText;
    private Text m_noText;
    private Text m_loadingText;
    private Text m_armoryText;

    private Text _restorePurchaiseIosText;

    /// <summary>
    /// Set by a mode button and cleared by Update once the mode is handed on. While it is true,
    /// further mode buttons are ignored, so only the first choice is loaded.
    /// </summary>
    private bool m_inLoadGameMode;
    /// <summary>
    /// The queued mode, as set by the buttons: 1 laboratory, 2 sandbox, 3 destroyer, 4 fantasy, 5
    /// hand move, 6 master.
    /// </summary>
    private int m_nextGameMode;

    enum ResetMode
    {
        NONE = 0,
        LAB = 1,
        DUNGEON = 2,
        HAND = 3
    }

    /// <summary>
    /// Chosen by whichever ShowReset*Menu opened the confirmation panel, and read by
    /// ResetStoryProgress. Left at NONE, the reset clears nothing.
    /// </summary>
    private ResetMode m_resetMode;

    /// <summary>
    /// These are static so they can be set without a reference to a menu instance.
    /// SetLoadModeAfterAds stores the mode and LoadModeAfterAdsWhenReady raises the flag; the next
    /// Update of a MainMenuGUI clears the flag and acts on the mode.
    /// </summary>
    private static int m_modeAfterAds;
    private static bool M_NEED_LOAD_MODE_AFTER_ADS = false;
    private static bool m_slapHint;

    private Slider m_mainSoundSlider;
    private Slider m_sfxSlider;
    private Slider m_musicSlider;
    private Toggle m_vibrationToggle;

    private Button m_authorButton;

    private bool m_showAuthors;
    private GameObject m_currLangSelect;

    private static bool BASE_SCENE_EASY_ADD = false;
    private static bool CARTOON_WAS_CREATED = false;

    public void Start()
    {
        if (HM_WeaponPrice.instance != null)
        {
            HM_WeaponPrice.instance.ClearText();
        }

        if (GameObject.Find("base_Loading") != null)
        {
            Destroy(GameObject.Find("base_Loading"));
        }

        if (AdsManager.m_inExitToMainMenu)
        {
            AdsManager.ShowNextAdd();
        }

        GetComponent<Canvas>().worldCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        // Only the mobile doors are used: the PC variant is switched off and the mobile one forced
        // active. All later lookups go through m_doors.
        m_doors = transform.Find("doors_holder").Find("doors_mobile").gameObject;
        transform.Find("doors_holder").Find("doors_pc").gameObject.SetActive(false);
        Debug.Log(m_doors.activeInHierarchy);
        m_doors.SetActive(true);
        Debug.Log("m_doors.activeInHierarchy: " + m_doors.activeInHierarchy);

        m_back = transform.Find("back").gameObject;
        m_doorsAnimator = m_doors.GetComponent<Animator>();
        m_mainMenuButtons = m_doors.transform.Find("mainMenuButtons").gameObject;
        m_progressResetMenu = m_doors.transform.Find("confirm_reset_progress").gameObject;


        m_options = m_doors.transform.Find("options").gameObject;
        m_authors = transform.Find("doors_holder/authors").gameObject;
        // The authors panel is moved under the doors' authors_holder so it follows the doors'
        // transforms. GetAuthors hands it out.
        m_authors.transform.parent = m_doors.transform.Find("authors_holder");

        m_currLangSelect = m_options.transform.Find("lang").gameObject;
        m_currLangSelect.SetActive(true);

        m_dungeonText = m_mainMenuButtons.transform.Find("play2/Text").gameObject.GetComponent<Text>();
        m_playText = m_mainMenuButtons.transform.Find("play/Text").gameObject.GetComponent<Text>();
        m_optionsText = m_mainMenuButtons.transform.Find("option/Text").gameObject.GetComponent<Text>();
        m_exitText = m_mainMenuButtons.transform.Find("exit/Text").gameObject.GetComponent<Text>();
        m_sandboxText = m_mainMenuButtons.transform.Find("sandbox/Text").gameObject.GetComponent<Text>();
        m_SandboxHelpText = m_mainMenuButtons.transform.Find("sandbox/sandbox_help_text").GetComponent<Text>();
        m_desertText = m_mainMenuButtons.transform.Find("desert/Text").gameObject.GetComponent<Text>();
        m_desertHelpText = m_mainMenuButtons.transform.Find("desert/sandbox_help_text").GetComponent<Text>();
        m_armoryText = m_mainMenuButtons.transform.Find("armory/text").GetComponent<Text>();


        m_SandboxHelpText.gameObject.SetActive(false);
        m_desertHelpText.gameObject.SetActive(false);

        // The sandbox and desert buttons can be clicked only when the save unlocks those modes.
        // UpdateButtonsProgress shows how far the player is from unlocking them.
        m_mainMenuButtons.transform.Find("sandbox").GetComponent<Button>().interactable = GameSave.IsSandboxAvaible();
        m_mainMenuButtons.transform.Find("desert").GetComponent<Button>().interactable = GameSave.IsDesertModeAvailable();

        m_resetGameText = m_doors.transform.Find("confirm_reset_progress").Find("Text").gameObject.GetComponent<Text>();
        m_yesText = m_doors.transform.Find("confirm_reset_progress").Find("yes").Find("Text").gameObject.GetComponent<Text>();
        m_noText = m_doors.transform.Find("confirm_reset_progress").Find("no").Find("Text").gameObject.GetComponent<Text>();

        m_loadingText = m_doors.transform.Find("loading_text").GetComponent<Text>();

        Transform options = m_doors.transform.Find("options");

        m_totalVolume = options.Find("t_general").gameObject.GetComponent<Text>();
        m_music = options.Find("t_music").gameObject.GetComponent<Text>();
        m_sounds = options.Find("t_sounds").gameObject.GetComponent<Text>();
        m_language = options.Find("t_language").gameObject.GetComponent<Text>();

        // This must be assigned before HideController runs. At this point
        // m_isControllerOptionsShow is still false, so HideController only deactivates the panel
        // and leaves the selection alone.
        m_controllerOptions = transform.Find("ControllerOptions").gameObject;
        HideController();

        // The restore-purchases entry is removed from options. As a result
        // _restorePurchaiseIosText is never assigned, and UpdateText skips it.
        GameObject restorePurchases = options.Find("restore_purchases").gameObject;
        if (restorePurchases != null)
            Destroy(restorePurchases);

        SetSliders(options.Find("allSound").GetComponent<Slider>(), options.Find("effects").GetComponent<Slider>(), options.Find("music").GetComponent<Slider>());

        // Subscribed only after every Text reference above is found, since UpdateText writes to
        // all of them.
        Localization.Instance.OnChangeLang += UpdateText;
        m_loadingText.gameObject.SetActive(false);

        UpdateText();

        if (MusicController.IsGameMusic())
        {
            MusicController.PlayMenuMusic();
        }

        UpdateButtonsProgress();

        if (CARTOON_WAS_CREATED == false)
        {
            CARTOON_WAS_CREATED = true;
        }

        m_authorButton = m_doors.transform.Find("Button").GetComponent<Button>();

        Text txt1 = null;

        transform.Find("doors_holder/tips_mobile").gameObject.SetActive(true);
        txt1 = transform.Find("doors_holder/tips_mobile/Text").GetComponent<Text>();

        if (txt1 != null)
        {
            List<string> tips = Localization.GetTipIds();

            if (tips.Count > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so the index runs from
                // 0 to Count-1. With three tips it is 0, 1 or 2.
                int randTip = Random.Range(0, tips.Count);
                txt1.text = Localization.GetText(tips[randTip], Language.NULL);
            }
        }
    }

    public void SetSelectedElement(string _element)
    {
        // Gives keyboard or gamepad focus to the named child of the main menu buttons, such as
        // play or sandbox.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_mainMenuButtons.transform.Find(_element).gameObject);
    }

    public void OnDestroy()
    {
        // Destroys any cartoon made by CreateCartoon and frees its textures before the language
        // handler is removed.
        UnloadCartoon();

        Localization.Instance.OnChangeLang -= UpdateText;
    }

    public void SetSliders(Slider mainSound, Slider sfx, Slider music)
    {
        m_mainSoundSlider = mainSound;
        m_sfxSlider = sfx;
        m_musicSlider = music;
    }

    void Update()
    {
        // A mode requested through LoadModeAfterAdsWhenReady is started here by calling the same
        // click handler a button would. The flag is cleared first so this fires once, and a mode
        // outside 1 to 6 is simply dropped. If a load is already pending, the handler's own
        // m_inLoadGameMode check ignores the request.
        if (M_NEED_LOAD_MODE_AFTER_ADS)
        {
            M_NEED_LOAD_MODE_AFTER_ADS = false;
            Debug.Log("M_NEED_LOAD_MODE_AFTER_ADS false m_modeAfterAds = " + m_modeAfterAds);


            if (m_modeAfterAds == 1)
            {
                PlayButtonClickNew();
            }
            else if (m_modeAfterAds == 2)
            {
                SandboxButtonClick();
            }
            else if (m_modeAfterAds == 3)
            {
                DestroyerModeButtonClick();
            }
            else if (m_modeAfterAds == 4)
            {
                PlayFantasyModeButtonClick();
            }
            else if (m_modeAfterAds == 5)
            {
                PlayHandMoveModeButtonClick();
            }
            else if (m_modeAfterAds == 6)
            {
                PlayMasterModeButtonClick();
            }
        }

        // The countdown uses real frame time. At 60 fps, roughly six or seven frames pass before
        // the mode is set, so the loading text is visible for a few frames first.
        if (m_inLoadGameMode == true)
        {
            m_loadWaitTime -= Time.deltaTime;

            if (m_loadWaitTime < 0)
            {
                GameMode.SetGameMode(m_nextGameMode);
                m_inLoadGameMode = false;
            }
        }
    }

    public void Show()
    {

    }

    public void Hide()
    {

    }

    /// <summary>
    /// Each ShowReset*Menu picks which track ResetStoryProgress will clear and writes the matching
    /// localized warning into the shared panel.
    /// </summary>
    public void ShowResetProgressMenu()
    {
        m_resetMode = ResetMode.LAB;


        m_progressResetMenu.SetActive(true);
        m_progressResetMenu.transform.Find("Text").GetComponent<Text>().text = Localization.GetText("game_progress_msg", Localization.currentLanguage).ToUpper();
    }

    public void ShowResetDungeonProgressMenu()
    {
        m_resetMode = ResetMode.DUNGEON;

        m_progressResetMenu.SetActive(true);
        m_progressResetMenu.transform.Find("Text").GetComponent<Text>().text = Localization.GetText("dungeon_progress_msg", Localization.currentLanguage).ToUpper();
    }

    public void ShowResetHandProgressMenu()
    {
        m_resetMode = ResetMode.HAND;

        m_progressResetMenu.SetActive(true);
        m_progressResetMenu.transform.Find("Text").GetComponent<Text>().text = Localization.GetText("armory_progress_msg", Localization.currentLanguage).ToUpper();
    }

    public void HideResetProgressMenu()
    {
        m_progressResetMenu.SetActive(false);
    }

    /// <summary>
    /// All mode buttons share one pattern: they are ignored while a load is pending, and otherwise
    /// show the loading screen and queue their mode number for Update. This one queues 1 and
    /// prepares achievement ids for the laboratory.
    /// </summary>
    public void PlayButtonClickNew()
    {
        if (m_inLoadGameMode == false)
        {
            ShowLoadingText();
            m_inLoadGameMode = true;
            m_nextGameMode = 1;
            BaseAchievement.InitNEXT_IDForLab();

            UISounds.PlayGuiButton();
        }
    }

    public void PlayFantasyModeButtonClick()
    {
        if (m_inLoadGameMode == false)
        {
            ShowLoadingText();
            m_inLoadGameMode = true;
            m_nextGameMode = 4;
            BaseAchievement.InitNEXT_IDForDungeon();

            UISounds.PlayGuiButton();

            // The dungeon tutorial progress is zeroed and saved only while the save's
            // dungeonTutorialReseted flag is still false. Setting the flag means later starts keep
            // their tutorial progress.
            if (GameSave.dungeonTutorialReseted == false)
            {
                GameSave.dungeonTutorialReseted = true;
                GameSave.SetTutorialProgress2(0);
                GameSave.Save(false);
            }
        }
    }

    public void PlayHandMoveModeButtonClick()
    {
        if (m_inLoadGameMode == false)
        {
            ShowLoadingText();
            m_inLoadGameMode = true;
            m_nextGameMode = 5;
            BaseAchievement.InitNEXT_IDForHand();

            UISounds.PlayGuiButton();
        }
    }

    /// <summary>
    /// The master, sandbox and destroyer handlers play no click sound and set up no achievement
    /// ids, unlike the other three.
    /// </summary>
    public void PlayMasterModeButtonClick()
    {
        if (m_inLoadGameMode == false)
        {
            ShowLoadingText();
            m_inLoadGameMode = true;
            m_nextGameMode = 6;
        }
    }

    public void SandboxButtonClick()
    {
        if (m_inLoadGameMode == false)
        {
            ShowLoadingText();
            m_inLoadGameMode = true;
            m_nextGameMode = 2;
        }
    }

    public void DestroyerModeButtonClick()
    {
        if (m_inLoadGameMode == false)
        {
            ShowLoadingText();
            m_inLoadGameMode = true;
            m_nextGameMode = 3;
        }
    }

    public void PlayButtonClick()
    {
    }


    private GameObject m_controllerOptions;
    bool m_isControllerOptionsShow = false;
    public void ExitToMainMenu()
    {
    }

    /// <summary>
    /// Toggles the options panel. Slider values are refreshed from SoundManager before opening,
    /// while m_isOptionOpen is still false. That way the level handlers below ignore any change
    /// these assignments cause.
    /// </summary>
    public void OptionsShow()
    {
        if (m_isOptionOpen == true)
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
        m_controllerOptions.SetActive(true);
        m_isControllerOptionsShow = true;
    }

    /// <summary>
    /// Gamepad selection returns to the general volume slider only when the controller panel was
    /// actually open.
    /// </summary>
    public void HideController()
    {
        if (m_isControllerOptionsShow)
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_options.transform.Find("allSound").gameObject);
        }
        m_controllerOptions.SetActive(false);
        m_isControllerOptionsShow = false;
    }

    public void SetOptionsCloseOffset()
    {
        m_options.GetComponent<OptionsControllerInput>().SetButtonBPressed(true);
    }

    /// <summary>
    /// Every bound and value is converted from decibels by SoundManager.DecibelToLinear, so the
    /// sliders work in linear units. The ranges are -80 to 0 dB for general, -80 to +5 dB for
    /// effects and -80 to -5 dB for music. A slider never passed to SetSliders is skipped.
    /// </summary>
    public void UpdateSoundSettings()
    {
        if (m_mainSoundSlider != null)
        {
            m_mainSoundSlider.minValue = SoundManager.DecibelToLinear(-80.0f);
            m_mainSoundSlider.maxValue = SoundManager.DecibelToLinear(0.0f);
            m_mainSoundSlider.value = SoundManager.DecibelToLinear(SoundManager.mainVolume);
        }

        if (m_sfxSlider != null)
        {
            m_sfxSlider.minValue = SoundManager.DecibelToLinear(-80.0f);
            m_sfxSlider.maxValue = SoundManager.DecibelToLinear(5.0f);
            m_sfxSlider.value = SoundManager.DecibelToLinear(SoundManager.sfxVolume);
        }

        if (m_musicSlider != null)
        {
            m_musicSlider.minValue = SoundManager.DecibelToLinear(-80.0f);
            m_musicSlider.maxValue = SoundManager.DecibelToLinear(-5.0f);
            m_musicSlider.value = SoundManager.DecibelToLinear(SoundManager.musicVolume);
        }
    }

    /// <summary>
    /// The dropdown index is cast straight to Language, so the dropdown entries must be in the
    /// enum's order. ShowOptions applies the reverse cast when opening.
    /// </summary>
    public void SetLanguage(Dropdown _dropDown)
    {
        int dIndex = _dropDown.value;
        Localization.currentLanguage = (Language)dIndex;

        UISounds.PlayGuiButton();
    }

    /// <summary>
    /// Hides every interactive part of the menu while a mode loads, leaving only the loading text.
    /// </summary>
    private void ShowLoadingText()
    {
        m_loadingText.gameObject.SetActive(true);
        m_options.SetActive(false);
        m_authors.SetActive(false);
        m_mainMenuButtons.SetActive(false);

        m_authorButton.gameObject.SetActive(false);
    }

    public void ShowOptions(bool _val)
    {
        // Returns when the state is unchanged, so repeated calls neither restart the animation nor
        // replay the click sound.
        if (m_isOptionOpen == _val)
            return;

        if (_val == true)
        {
            m_options.GetComponent<Animator>().SetBool("show", true);

            m_currLangSelect.GetComponent<Dropdown>().value = (int)Localization.currentLanguage;

            // Options and authors share the doors, so opening options closes authors; AuthorsClick
            // does the reverse.
            if (m_showAuthors == true)
            {
                AutorsShow(false);
            }

            // With a gamepad, the general volume slider gets focus and its selection marker is
            // shown; otherwise focus is cleared.
            if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_options.transform.Find("allSound").gameObject);
                m_options.transform.Find("allSound").Find("selection").gameObject.SetActive(true);
            }
            else
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            }
        }
        else
        {
            m_options.GetComponent<Animator>().SetBool("show", false);
        }

        m_isOptionOpen = _val;
        UISounds.PlayGuiButton();
    }

    public void ExitToDesktop()
    {
        UISounds.PlayGuiButton();
        Application.Quit();
    }

    public void AllSoundLevel(float val)
    {
        // The passed val is replaced by the slider's own value, and the change is applied only
        // while options are open. The music and effects handlers below work the same way.
        if (m_isOptionOpen == true)
        {
            val = m_mainSoundSlider.value;
            SoundManager.SetMainVolume(val);
        }
    }
    public void MusicLEvel(float val)
    {
        if (m_isOptionOpen == true)
        {
            val = m_musicSlider.value;
            SoundManager.SetMusicVolume(val, true);
        }
    }
    public void EffectsLevel(float val)
    {
        if (m_isOptionOpen == true)
        {
            val = m_sfxSlider.value;
            SoundManager.SetSFXVolume(val);
        }
    }

    private void StartPlayNew()
    {
    }

    private void ShowMainMenu(bool _val)
    {
        m_doors.SetActive(_val);
    }

    /// <summary>
    /// Rewrites every menu label from the current language in upper case. It runs once in Start and
    /// again on each OnChangeLang.
    /// </summary>
    private void UpdateText()
    {

        m_dungeonText.text = Localization.GetText("dungeon", Localization.currentLanguage).ToUpper();
        m_playText.text = Localization.GetText("laboratory", Localization.currentLanguage).ToUpper();
        m_optionsText.text = Localization.GetText("options", Localization.currentLanguage).ToUpper();
        m_exitText.text = Localization.GetText("exit", Localization.currentLanguage).ToUpper();
        m_sandboxText.text = Localization.GetText("sandbox", Localization.currentLanguage).ToUpper();
        m_desertText.text = Localization.GetText("desert", Localization.currentLanguage).ToUpper();

        m_SandboxHelpText.text = Localization.GetText("sandbox_help_text", Localization.currentLanguage).ToUpper();
        m_desertHelpText.text = Localization.GetText("desert_help_text", Localization.currentLanguage).ToUpper();


        m_totalVolume.text = Localization.GetText("general_sound", Localization.currentLanguage).ToUpper();
        m_music.text = Localization.GetText("music_text", Localization.currentLanguage).ToUpper();
        m_sounds.text = Localization.GetText("sound_text", Localization.currentLanguage).ToUpper();
        m_language.text = Localization.GetText("t_language", Localization.currentLanguage).ToUpper();

        m_resetGameText.text = Localization.GetText("game_progress_msg", Localization.currentLanguage).ToUpper();
        m_yesText.text = Localization.GetText("yes_txt", Localization.currentLanguage).ToUpper();
        m_noText.text = Localization.GetText("no_txt", Localization.currentLanguage).ToUpper();

        m_loadingText.text = Localization.GetText("loading_text", Localization.currentLanguage).ToUpper();

        m_armoryText.text = Localization.GetText("armory", Localization.currentLanguage).ToUpper();

        if (_restorePurchaiseIosText != null)
        {
            _restorePurchaiseIosText.text = Localization.GetText("restore_purchases", Localization.currentLanguage).ToUpper();
        }
    }

    public void AuthorsClick()
    {
        if (m_showAuthors == true)
        {
            AutorsShow(false);
        }
        else
        {
            if (m_isOptionOpen == true)
            {
                ShowOptions(false);
            }

            AutorsShow(true);
        }
    }

    public void AutorsShow(bool _val)
    {
        m_showAuthors = _val;

        // The doors Animator's in_about bool moves the authors panel in and out. The click sound
        // plays on every call, even when the state doesn't change.
        m_doorsAnimator.SetBool("in_about", m_showAuthors);

        UISounds.PlayGuiButton();
    }

    /// <summary>
    /// Fills each mode button's bar from save data against a fixed maximum. For example, 59
    /// completed laboratory achievements show 59/118 and a half-full bar. Locked sandbox and desert
    /// buttons instead show a best damage record toward 16100, in the inactive colour.
    /// </summary>
    void UpdateButtonsProgress()
    {
        MenuButtonProgress labMenuButton = m_mainMenuButtons.transform.Find("play").GetComponent<MenuButtonProgress>();
        if (labMenuButton != null)
            labMenuButton.SetProgress((int)GameSave.GetCompletedLabAchievementNum(), 118);

        MenuButtonProgress dungeonMenuButton = m_mainMenuButtons.transform.Find("play2").GetComponent<MenuButtonProgress>();
        if (dungeonMenuButton != null)
            dungeonMenuButton.SetProgress((int)GameSave.GetCompletedDungeonAchievementNum(), 98);

        MenuButtonProgress armoryMenutButton = m_mainMenuButtons.transform.Find("armory").GetComponent<MenuButtonProgress>();
        if (armoryMenutButton != null)
            armoryMenutButton.SetProgress((int)GameSave.GetCompletedHandAchievementNum(), 76);

        // When unlocked, the sandbox bar shows its own damage record out of 50000 and hides the
        // help icon. When locked, it shows the best of the GetDamageRecord, dungeon and hand
        // records; records of 9000, 12000 and 3000 give 12000/16100.
        MenuButtonProgress sandboxButton = m_mainMenuButtons.transform.Find("sandbox").GetComponent<MenuButtonProgress>();
        if (GameSave.IsSandboxAvaible())
        {
            sandboxButton.SetBarColor(SANBOX_ACTICE_COLOR);
            sandboxButton.SetProgress(GameSave.GetDamageRecordSandbox(), 50000);
            m_mainMenuButtons.transform.Find("sandbox/sandbox_help").gameObject.SetActive(false);
        }
        else
        {
            sandboxButton.SetBarColor(SANDBOX_INACTIVE_COLOR);
            int maxDamage = Mathf.Max(GameSave.GetDamageRecord(), GameSave.GetDungeonDamageRecord());
            maxDamage = Mathf.Max(GameSave.GetDamageRecordHand(), maxDamage);
            sandboxButton.SetProgress(maxDamage, 16100);
        }

        MenuButtonProgress destroyerButton = m_mainMenuButtons.transform.Find("desert").GetComponent<MenuButtonProgress>();
        // When unlocked, the desert bar shows the best distance in metres out of 100, clamped to
        // full by SetFProgress. It also activates the icon child whose name equals maxDistType.
        // When locked, only GetDamageRecord and the dungeon record count toward 16100; the hand
        // record is left out.
        if (GameSave.IsDesertModeAvailable())
        {
            destroyerButton.SetBarColor(SANBOX_ACTICE_COLOR);
            destroyerButton.SetFProgress(DestroyerModeRecords.maxDistRecord, 100f);
            m_mainMenuButtons.transform.Find("desert/sandbox_help").gameObject.SetActive(false);

            string curr = DestroyerModeRecords.maxDistType;
            m_mainMenuButtons.transform.Find("desert/icon").Find(curr).gameObject.SetActive(true);
        }
        else
        {
            destroyerButton.SetBarColor(SANDBOX_INACTIVE_COLOR);
            destroyerButton.SetProgress(Mathf.Max(GameSave.GetDamageRecord(), GameSave.GetDungeonDamageRecord()), 16100);
        }
    }

    /// <summary>
    /// Colours are packed as bytes with red in the top byte, and are unpacked by
    /// MenuButtonProgress.UIntToColor.
    /// </summary>
    const uint SANDBOX_INACTIVE_COLOR = 0xFFFFFF3D;
    const uint SANBOX_ACTICE_COLOR = 0x00FF37FF;
    public void ShowSanboxHelpText()
    {
        m_SandboxHelpText.gameObject.SetActive(true);
    }

    public void HideSandboxHelpText()
    {
        m_SandboxHelpText.gameObject.SetActive(false);
    }

    public void ShowDesertHelpText()
    {
        m_desertHelpText.gameObject.SetActive(true);
    }

    public void HideDesertHelpText()
    {
        m_desertHelpText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the track chosen when the panel opened, redraws the progress bars so the cleared
    /// values show, and closes the panel. With ResetMode.NONE, only the redraw and close happen.
    /// </summary>
    public void ResetStoryProgress()
    {
        switch (m_resetMode)
        {
            case ResetMode.LAB:
                GameSave.ResetStoryProgress();
                break;
            case ResetMode.DUNGEON:
                GameSave.ResetDungeonProgress();
                break;
            case ResetMode.HAND:
                GameSave.ResetHandProgress();
                break;
        }

        UpdateButtonsProgress();
        HideResetProgressMenu();
    }

    public void OnRestorePurchaseClick()
    {
    }

    /// <summary>
    /// Only stores the mode. Nothing starts until LoadModeAfterAdsWhenReady raises the flag, so the
    /// mode must be set first.
    /// </summary>
    public static void SetLoadModeAfterAds(int mode)
    {
        m_modeAfterAds = mode;
    }


    public static void LoadModeAfterAdsWhenReady()
    {
        Debug.Log("M_NEED_LOAD_MODE_AFTER_ADS");
        M_NEED_LOAD_MODE_AFTER_ADS = true;
    }

    public void SetVibreation()
    {
    }

    public bool isOptionShow
    {
        get { return m_isOptionOpen; }
    }
    public bool isAuthorShow
    {
        get { return m_showAuthors; }
    }
    public bool isControllerOptionsShow
    {
        get { return m_isControllerOptionsShow; }
    }

    public void OpenTranslateURL()
    {
        Application.OpenURL("https://steamcommunity.com/games/550010/announcements/detail/261604288220380870");
    }

    public GameObject GetAuthors()
    {
        return m_authors;
    }


    GameObject _cartoonCurrent;
    GameObject _cartoonPrefab;
    Texture2D[] _cartoonTextures;
    /// <summary>
    /// The textures are kept in _cartoonTextures so UnloadCartoon can unload each one. The instance
    /// is parented under the scene object cartoon_holder.
    /// </summary>
    public GameObject CreateCartoon()
    {
        _cartoonTextures = Resources.LoadAll<Texture2D>("cartoon/mobile/textures");
        _cartoonPrefab = Resources.Load("cartoon/mobile/CARTOON_mobile", typeof(GameObject)) as GameObject;

        _cartoonCurrent = Instantiate(_cartoonPrefab, GameObject.Find("cartoon_holder").transform) as GameObject;

        return _cartoonCurrent;
    }

    /// <summary>
    /// The unloading steps run inside try, so a failure only logs. Resources.UnloadUnusedAssets
    /// sits outside the try and runs in every case.
    /// </summary>
    void UnloadCartoon()
    {
        try
        {
            if (_cartoonCurrent != null)
            {
                Destroy(_cartoonCurrent);
                _cartoonCurrent = null;
            }

            _cartoonPrefab = null;
            if (_cartoonTextures != null)
            {
                for (int i = 0; i < _cartoonTextures.Length; i++)
                {
                    Resources.UnloadAsset(_cartoonTextures[i]);
                }
                _cartoonTextures = null;
            }
        }
        catch
        {
            Debug.Log("error to unload asset cartoon");
        }

        Resources.UnloadUnusedAssets();
    }
}
