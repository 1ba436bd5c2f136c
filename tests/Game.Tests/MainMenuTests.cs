/*
 * Builds the main menu and the building scene as bare object trees that carry the components their
 * scripts look up, then drives MainMenuGUI, GameMode, GameSave, PlayerMoney and Localization
 * directly. Data that Start or LoadGame should read goes into GameSave.gameData before the scene
 * is built and run. The per-mode test saves, reloads and compares each field. The options test
 * simulates two starts to show that volumes and language survive through PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The main menu shows which modes are open, and the mode chosen is loaded with its own data.
// Volumes and language are kept in PlayerPrefs and come back at the next start.
public class MainMenuTests : PlayerTest
{
    /// <summary>
    /// Path prefixes under the Canvas: D is the mobile doors panel, B its menu buttons and O its
    /// options panel, and every path below is built from them.
    /// </summary>
    const string D = "doors_holder/doors_mobile/", B = D + "mainMenuButtons/", O = D + "options/";

    public MainMenuTests()
    {
        // Each test starts with no mode chosen and sets its own.
        Scene.SetStatic(typeof(GameMode), "m_mode", GameMode.M_NONE);
        Scene.Obj("GameSave", typeof(GameSave)); // Awake: a new save in the temp folder
    }

    // The main menu canvas with the children MainMenuGUI.Start looks up.
    static MainMenuGUI Menu()
    {
        Scene.Obj("Main Camera", typeof(Camera));
        Scene.Obj("EventSystem", typeof(EventSystem));
        GameObject c = Scene.Obj("Canvas", typeof(Canvas));
        // Adds one child per space-separated path, with component t or with none when t is null,
        // so a path can never contain a space.
        void Add(Type t, string paths) { foreach (string p in paths.Split(' ')) Scene.Child(c, p, t == null ? Type.EmptyTypes : new[] { t }); }
        Add(typeof(Animator), D + "doors_mobile " + O.TrimEnd('/'));
        Add(typeof(Text), B + "play/Text " + B + "play2/Text " + B + "option/Text " + B + "exit/Text " + B + "sandbox/Text "
            + B + "sandbox/sandbox_help_text " + B + "desert/Text " + B + "desert/sandbox_help_text " + B + "armory/text "
            + D + "confirm_reset_progress/Text " + D + "confirm_reset_progress/yes/Text " + D + "confirm_reset_progress/no/Text "
            + D + "loading_text " + O + "t_general " + O + "t_music " + O + "t_sounds " + O + "t_language doors_holder/tips_mobile/Text");
        Add(typeof(Button), B + "sandbox " + B + "desert " + D + "Button");
        Add(typeof(Slider), O + "allSound " + O + "effects " + O + "music");
        Add(typeof(Dropdown), O + "lang");
        Add(null, "doors_holder/doors_pc back doors_holder/authors ControllerOptions " + D + "authors_holder "
            + O + "restore_purchases " + B + "sandbox/sandbox_help " + B + "desert/sandbox_help " + B + "desert/icon/top " + B + "desert/icon/left " + B + "desert/icon/right");
        // Each mode button gets a MenuButtonProgress with a fill Image and a progress text, the
        // children that the progress assertions read.
        foreach (string b in "play play2 armory sandbox desert".Split(' '))
        {
            Add(typeof(MenuButtonProgress), B + b);
            Add(typeof(Image), B + b + "/progress");
            Add(typeof(Text), B + b + "/progress_txt");
        }
        // MainMenuGUI is added last, once every child exists; its Start runs on the next
        // Engine.Frame, which is why each test calls Frame after Menu.
        return c.AddComponent<MainMenuGUI>();
    }

    static T At<T>(string path) { return GameObject.Find("Canvas").transform.Find(path).GetComponent<T>(); }

    // What "building_scene_new" holds for GameMode.LoadGame: the grid and the Canvas's GUIs as GUIManager.Init keeps them.
    static HealthGUI BuildingScene()
    {
        Scene.Obj("PlacementGrid", typeof(PlacementGrid));
        GameObject c = Scene.Obj("Canvas", typeof(GUIManager));
        var building = Scene.Child(c, "BuildingGUI", typeof(BuildingGUI)).GetComponent<BuildingGUI>();
        // BuildingGUI gets one empty child per category field; Set returns the component, which
        // lets the calls below chain.
        foreach (string f in "m_explosives m_fireguns m_meleeweapons m_other m_other2".Split(' ')) building.Set(f, Scene.Child(c, "BuildingGUI/" + f));
        var upgrades = Scene.Child(c, "UpgradesGUI", typeof(UpgradesGUI)).GetComponent<UpgradesGUI>().Set("m_buildings", building);
        // In each group the first word is the UpgradesGUI field and the remaining words are the
        // weapon entries created under it.
        foreach (string group in new[] { "m_explosives mine rocket bombs barel", "m_fireguns crossbow minigun firegun gun shotgun laser gravity acid sawgun frost",
            "m_melee saw axe hook spikes stake", "m_other spring block water lightning zero_g monstro minilaser disco deathray blackhole" })
        {
            string[] n = group.Split(' ');
            upgrades.Set(n[0], Scene.Child(c, "UpgradesGUI/" + n[0]));
            // The loop starts at 1 to skip the field name; each weapon gets a button and a
            // progresor child, and then its own WeaponInfoForUpgrade.
            for (int i = 1; i < n.Length; i++)
            {
                Scene.Child(c, "UpgradesGUI/" + n[0] + "/" + n[i] + "/button", typeof(Button));
                Scene.Child(c, "UpgradesGUI/" + n[0] + "/" + n[i] + "/progresor");
                Scene.Child(c, "UpgradesGUI/" + n[0] + "/" + n[i], typeof(WeaponInfoForUpgrade));
            }
        }
        var baseGui = Scene.Child(c, "BaseGUI", typeof(BaseGUI)).GetComponent<BaseGUI>();
        Scene.Child(c, "BaseGUI/sandbox/description_bg");
        Scene.Child(c, "BaseGUI/sandbox", typeof(Text));
        // Builds three achievement slots, named 1 to 3, each with the Text children, progress and
        // background that GUIAchievement uses, and assigns them to m_ach1 to m_ach3.
        for (int i = 1; i <= 3; i++)
        {
            GameObject slot = Scene.Child(c, "BaseGUI/achievement_" + i, typeof(Animator), typeof(GUIAchievement));
            foreach (string t in "ach_num caption description reward".Split(' ')) Scene.Child(slot, t, typeof(Text));
            Scene.Child(slot, "ach_progress"); Scene.Child(slot, "description2_bg");
            slot.SetActive(false); // its achievement is the Lab campaign's
            baseGui.Set("m_ach" + i, slot.GetComponent<GUIAchievement>());
        }
        var health = Scene.Child(c, "HealthGUI", typeof(HealthGUI)).GetComponent<HealthGUI>()
            .Set("m_damageRecordLine", Scene.Child(c, "HealthGUI/damage_record"))
            .Set("_greenBarTransform", Scene.Child(c, "HealthGUI/health_bar", typeof(RectTransform)).transform)
            .Set("m_weapons1", Scene.Child(c, "HealthGUI/weapons_1")).Set("m_weaponsDungeon", Scene.Child(c, "HealthGUI/weapons_dungeon"))
            .Set("m_weaponsHand", Scene.Child(c, "HealthGUI/weapons_hand"));
        c.GetComponent<GUIManager>().Set("m_buildingGUI", building.gameObject).Set("m_upgradesGUI", upgrades.gameObject)
            .Set("m_baseGUI", baseGui).Set("m_healthGUI", health.gameObject).Set("m_tutorialHolder", Scene.Child(c, "tutorial_holder"))
            .Set("m_achievementsProgress", Scene.Child(c, "progress", typeof(TotalAchievementsProgress)).GetComponent<TotalAchievementsProgress>())
            .Set("m_sandboxOpen", Scene.Child(c, "sandbox_open", typeof(Animator)).GetComponent<Animator>());
        return health;
    }

    [Fact]
    public void MenuShowsTheOpenModesAndLoadsTheChosenOne()
    {
        // Opens the Desert and sets a top record of 20 and a Dungeon record of 4000; the menu
        // reads these in Start, so they are set before Menu is built.
        GameSave.gameData.m_desertAvaible = true;
        GameSave.gameData.m_topRecord = 20f;
        GameSave.gameData.m_damageRecordDungeon = 4000;
        MainMenuGUI menu = Menu();
        // One frame runs MainMenuGUI.Start, which fills every button state and progress text
        // asserted below.
        Engine.Frame();

        // The sandbox stays locked at 4000 of 16100, while the Desert is open because its flag is
        // set and shows its distance in metres.
        Assert.False(At<Button>(B + "sandbox").interactable);
        Assert.Equal("4000/16100", At<Text>(B + "sandbox/progress_txt").text);
        Assert.True(At<Button>(B + "desert").interactable);
        Assert.Equal("14.5 m", At<Text>(B + "desert/progress_txt").text);
        Assert.Equal("LABORATORY", At<Text>(B + "play/Text").text);

        // The dungeon button switches the mode, requests a tutorial reset and loads the building
        // scene; the 0.2 s run lets that load finish.
        menu.PlayFantasyModeButtonClick();
        Engine.Run(0.2f);
        Assert.Equal("building_scene_new", Engine.activeScene);
        Assert.Equal(GameMode.M_DUNGEON, GameMode.GetGameMode());
        Assert.True(GameSave.dungeonTutorialReseted);
    }

    // Records: Lab 1610, Sandbox 5000, Dungeon 3220, Hand 805, Master 4830; € Lab 2, Dungeon 4. $ = the mode's base + 3000 × record share.
    [Theory]
    [InlineData(GameMode.M_LAB_STORY, 1610, 375, 2)]
    [InlineData(GameMode.M_SANDBOX, 5000, 1, 0)]
    [InlineData(GameMode.M_DESERT, 16100, 1, 0)]
    [InlineData(GameMode.M_DUNGEON, 3220, 675, 4)]
    [InlineData(GameMode.M_HAND, 805, 800, 0)]
    [InlineData(GameMode.M_MASTER, 4830, 15900, 0)]
    public void GameSaveLoadsAndSavesTheDataOfTheModeInPlay(int mode, int record, int dollars, int euros)
    {
        // Each mode's record and € get distinct values, so reading the wrong field shows up as a
        // wrong number. For the Lab, 1610 is a tenth of 16100, so 3000 × 0.1 adds 300, and the
        // expected 375 leaves a base of 75.
        GameData d = GameSave.gameData;
        d.m_damageRecordStory = 1610; d.m_damageRecordSandbox = 5000; d.m_damageRecordDungeon = 3220;
        d.m_damageRecordHand = 805; d.m_damageRecordMaster = 4830; d.m_euros = 2; d.m_eurosDungeon = 4;
        GameSave.Save();
        GameSave.Load(); // the game's start, in the main menu
        HealthGUI health = BuildingScene();
        // Money from another mode is preloaded so the test proves that LoadGame replaces it; for
        // the Lab, 1 $ and 5 € must become 375 $ and 2 €.
        PlayerMoney.LoadMoney(1, 5); // left from the mode played before
        Scene.SetStatic(typeof(GameMode), "m_mode", mode);

        GameMode.LoadGame();
        Assert.Equal(record, health.GetRecordDamage());
        Assert.Equal(dollars, PlayerMoney.GetDollars());
        Assert.Equal(euros, PlayerMoney.GetEuros());

        // A new record and one € more in this mode change this mode's saved record and € only (the Desert keeps none).
        GameMode.UpdateDamageRecord(7000);
        PlayerMoney.IncEuros(1);
        GameSave.Save();
        GameSave.Load();
        d = GameSave.gameData;
        // Three parallel arrays indexed by field: the value before, the mode that owns that field,
        // and the value read back after the new save and load.
        int[] was = { 1610, 5000, 3220, 805, 4830, 2, 4 };
        int[] own = { GameMode.M_LAB_STORY, GameMode.M_SANDBOX, GameMode.M_DUNGEON, GameMode.M_HAND, GameMode.M_MASTER, GameMode.M_LAB_STORY, GameMode.M_DUNGEON };
        int[] now = { d.m_damageRecordStory, d.m_damageRecordSandbox, d.m_damageRecordDungeon, d.m_damageRecordHand, d.m_damageRecordMaster, d.m_euros, d.m_eurosDungeon };
        // An owned record (index below 5) must now be 7000 and an owned € must be the old value
        // plus 1; every other field is untouched. For the Dungeon, index 2 becomes 7000 and index
        // 6 goes from 4 to 5; for the Desert no field is owned, so all seven stay as they were.
        for (int i = 0; i < was.Length; i++) Assert.Equal(own[i] != mode ? was[i] : i < 5 ? 7000 : was[i] + 1, now[i]);
    }

    [Fact]
    public void DestroyingTheLabDummyOpensTheSandbox()
    {
        Scene.SetStatic(typeof(GameMode), "m_mode", GameMode.M_LAB_STORY);
        BuildingScene();
        GameMode.LoadGame();
        // 16099 stays one short of the 16100 that opens the sandbox; 16100 itself opens it and
        // sets the sandbox_open animator's show flag.
        GameMode.UpdateDamageRecord(16099);
        Assert.False(GameSave.IsSandboxAvaible());
        GameMode.UpdateDamageRecord(16100);
        Assert.True(At<Animator>("sandbox_open").GetBool("show"));

        // The game goes back to the main menu, and after the end of frame the in-memory data is
        // replaced and reloaded, so the opened sandbox must have been written to disk.
        GameMode.SetGameMode(GameMode.M_MAIN_MENU);
        Engine.EndOfFrame();
        GameSave.gameData = new GameData();
        GameSave.Load();
        Menu();
        Engine.Frame();
        Assert.True(GameSave.labDummyDestroyed);
        // Once the sandbox is open, its button is interactable and its progress counts against
        // 50000 instead of 16100.
        Assert.True(At<Button>(B + "sandbox").interactable);
        Assert.Equal("0/50000", At<Text>(B + "sandbox/progress_txt").text);
    }

    [Fact]
    public void VolumesAndLanguageComeBackAtTheNextStart()
    {
        // A start, as a new process: a new Localization and SoundManager read PlayerPrefs; the menu's options open.
        MainMenuGUI Start()
        {
            // Engine.Reset and the cleared statics make each call act as a fresh start, so the
            // only link between the two calls is what was written to PlayerPrefs.
            Engine.Reset();
            foreach (string f in "_mainVolume _musicVolume _sfxVolume".Split(' ')) Scene.SetStatic(typeof(SoundManager), f, 0f);
            Scene.SetStatic(typeof(Localization), "m_instanceSingleton", null);
            Scene.SetStatic(typeof(Localization), "m_createInstance", false);
            Scene.SetStatic(typeof(Localization), "m_currentLanguage", Language.EN);
            Scene.Obj("InputManager", typeof(MyInputManager));
            Scene.Obj("SoundManager", typeof(AudioSource), typeof(SoundManager));
            MainMenuGUI m = Menu();
            Engine.Frame();
            m.OptionsShow();
            return m;
        }
        // The finally block puts the static language back to English so that later tests do not
        // inherit German.
        try
        {
            MainMenuGUI menu = Start();
            // Each handler is called with 0f, yet 0.5, 0.25 and 0.1 are expected back, so what
            // gets stored is the slider's value and not the argument.
            At<Slider>(O + "allSound").value = 0.5f; menu.AllSoundLevel(0f);
            At<Slider>(O + "music").value = 0.25f; menu.MusicLEvel(0f);
            At<Slider>(O + "effects").value = 0.1f; menu.EffectsLevel(0f);
            At<Dropdown>(O + "lang").value = (int)Language.DE;
            menu.SetLanguage(At<Dropdown>(O + "lang"));
            Assert.Equal("SPRACHE", At<Text>(O + "t_language").text);

            // Only the second start is checked: the language, the texts, the dropdown and the
            // slider positions must all come from the saved preferences, with volumes compared to
            // 3 decimals.
            Start();
            Assert.Equal(Language.DE, Localization.currentLanguage);
            Assert.Equal("SPRACHE", At<Text>(O + "t_language").text);
            Assert.Equal("JA", At<Text>(D + "confirm_reset_progress/yes/Text").text);
            Assert.Equal(("LABOR", "MUSIK"), (At<Text>(B + "play/Text").text, At<Text>(O + "t_music").text));
            Assert.Equal((int)Language.DE, At<Dropdown>(O + "lang").value);
            Assert.Equal(0.5f, At<Slider>(O + "allSound").value, 3);
            Assert.Equal(0.25f, At<Slider>(O + "music").value, 3);
            Assert.Equal(0.1f, At<Slider>(O + "effects").value, 3);
        }
        finally { Localization.currentLanguage = Language.EN; }
    }

    /// <summary>
    /// GetText with a language reads that language's column whatever currentLanguage is, and
    /// without one it uses the current language. An unknown key gives a not-found text that names
    /// the key, while ach_1 in French gives "translate error", so the two kinds of miss differ.
    /// </summary>
    [Fact]
    public void GetTextReadsTheColumnOfTheLanguage()
    {
        Localization.currentLanguage = Language.EN;
        Assert.Equal("Да", Localization.GetText("yes_txt", Language.RU));
        Assert.Equal("نعم", Localization.GetText("yes_txt", Language.AR));
        Assert.Equal("Laboratory", Localization.GetText("laboratory"));
        Assert.Equal("Laboratoire", Localization.GetText("laboratory", Language.FR));
        Assert.Equal("translate error", Localization.GetText("ach_1", Language.FR));
        Assert.Equal("<text: no_such_key not found>", Localization.GetText("no_such_key"));
    }
}
