/*
 * Tests the building scene's upgrades screen, the Lab and Armory tutorials, the rate-the-app menu,
 * the exit to the main menu and typed cheats, all against scenes built by hand. Building makes the
 * singletons, the grid with its mine and block prefabs, the Canvas GUIs and a disabled Game. Round
 * adds what a dummy and its damage reach, and ClearScreenParts adds what the clear screen and
 * tutorial prefabs reach. The helpers must run in that order because each one looks up objects the
 * one before it made. Pause can be added at any point after Building. Results are checked through
 * GameSave, often after a fresh GameSave object reloads the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Upgrades, tutorials, rating the app, exit to the main menu, typed cheats.
public class UpgradesTutorialsRateExitCheatsTests : PlayerTest
{
    /// <summary>
    /// These fields are set by Building and shared with the later builders and with the tests.
    /// </summary>
    GUIManager gui;
    PlacementGrid grid;
    Game game;
    GameObject assets;

    // The building scene as Game.Start and GUIManager.Init leave it, for the parts these jobs touch (scenes and prefabs
    // are not in the repository): the save, PlayerMoney, the camera and input singletons, the grid with its mine and
    // block prefabs, the Canvas with the upgrades (and their weapon buttons), building, base and in-game GUIs, and Game
    // (disabled: its Start is the test's, the instance and what it finds). The mode is entered as the main menu does.
    void Building(int mode)
    {
        // The mode is written straight into its static field, as the main menu would leave it.
        Scene.SetStatic(typeof(GameMode), "m_mode", mode);
        // Clearing the input singleton lets the MyInputManager made below register itself instead
        // of one left by an earlier test.
        Scene.SetStatic(typeof(MyInputManager), "m_instance", null);
        // A new all-false array replaces any achievements completed in earlier tests.
        Scene.SetStatic(typeof(GameSave), "m_completedAchievements", new bool[305]);
        // The achievement ID sequence depends on the mode, so it is set up for the Armory (hand)
        // mode or the Lab.
        if (mode == GameMode.M_HAND) BaseAchievement.InitNEXT_IDForHand(); else BaseAchievement.InitNEXT_IDForLab();
        Game.state = Game.BUILD_MODE;
        // Prefabs are built under this inactive holder so that their components do not start as
        // scene objects. Copies made from them start normally.
        assets = Scene.Obj("assets");
        assets.SetActive(false);
        Scene.Obj("GameSave", typeof(GameSave));
        Scene.Obj("PlayerMoney", typeof(PlayerMoney));
        Scene.Obj("MyInputManager", typeof(MyInputManager));
        Scene.Obj("ControllerMouse", typeof(Image), typeof(ControllerMouse));
        GameObject cam = Scene.Obj("Main Camera", typeof(Camera), typeof(MainCamera));
        cam.tag = "MainCamera";
        cam.GetComponent<Camera>().orthographicSize = 5.4f;
        Scene.Obj("ControllerIcons", typeof(ControllerIcons));
        foreach (string c in new[] { "Final Camera", "GIF Camera" }) Scene.Child(cam, c, typeof(Camera));
        foreach (string c in new[] { "Plane", "audioListner" }) Scene.Child(cam, c);
        grid = Scene.Obj("PlacementGrid", typeof(PlacementGrid)).GetComponent<PlacementGrid>();
        // The three grid arrays have 77 entries, which makes room for indexes 0, 57 and 62 below.
        grid.Set("m_weaponsPrefabs", new GameObject[77]).Set("m_weaponsCost", new int[77]).Set("m_placementModes", new int[77])
            .Set("m_goldenBackPref", Scene.Child(assets, "goldBack"));
        var prefabs = (GameObject[])grid.Get("m_weaponsPrefabs");
        // Indexes 0 and 62 share one mine prefab.
        prefabs[0] = prefabs[62] = Weapon<Mine>("particleCollider", "mineCenter", "mine_holder", "forOutline/center", "forOutline/wall", "selection_renderer");
        prefabs[57] = Weapon<Block>("left_placement", "right_placement", "top_placement", "bottom_placement", "box/kub_eye_blue", "box/Kub_Light", "m_block_lvl1", "m_block_lvl2", "forOutline/lvl1", "forOutline/lvl2");
        prefabs[57].transform.Find("box").gameObject.AddComponent<Animator>();
        ((int[])grid.Get("m_weaponsCost"))[62] = 10;
        ((int[])grid.Get("m_placementModes"))[0] = 1 | 4;

        GameObject canvas = Scene.Obj("Canvas", typeof(GUIManager));
        // The Canvas is kept across scene loads, so the exit tests rely on the exit itself to
        // remove it.
        UnityEngine.Object.DontDestroyOnLoad(canvas);
        gui = canvas.GetComponent<GUIManager>();
        GameObject up = Scene.Child(canvas, "UpgradesGUI_holder/UpgradesGUI_mobile", typeof(UpgradesGUI));
        foreach (string p in new[] { "description/text", "description/caption", "confirm_reset/Text", "confirm_reset/yes/Text",
                     "confirm_reset/no/Text", "caption/crystals_left_text", "caption/text" })
            Scene.Child(up, p, typeof(Text));
        foreach (string p in new[] { "description/button", "pad_bg", "mobile_bg", "explosives", "fireguns", "melee", "other" })
            Scene.Child(up, p);
        // The caption gets an Animator after the text children have created the caption object.
        up.transform.Find("caption").gameObject.AddComponent<Animator>();
        GameObject dot = Scene.Obj("dot", typeof(RectTransform));
        Scene.Child(dot, "quad", typeof(Image));
        // The progress dot is kept inactive, like a prefab.
        dot.SetActive(false);
        foreach (string c in new[] { "explosives", "fireguns", "melee", "other" })
        {
            Scene.Child(up, "categories/b_" + c, typeof(Button));
            Scene.Child(up, "categories/b_" + c + "/text", typeof(Text));
            Scene.Child(up, "categories/b_" + c + "/progresor", typeof(UpgradesProgressor)).GetComponent<UpgradesProgressor>().m_dotPrefab = dot;
        }
        // Each entry is "category/name:id". For example, "melee/saw:10" makes melee/saw/button and
        // gives its WeaponInfoForUpgrade weapon id 10.
        foreach (string b in ("explosives/mine:0 explosives/rocket:15 explosives/bombs:30 explosives/barel:18 fireguns/crossbow:4 " +
            "fireguns/minigun:5 fireguns/firegun:14 fireguns/gun:6 fireguns/shotgun:19 fireguns/laser:28 fireguns/gravity:7 fireguns/acid:31 " +
            "fireguns/sawgun:24 fireguns/frost:33 melee/saw:10 melee/axe:9 melee/hook:12 melee/spikes:26 melee/stake:17 other/spring:1 " +
            "other/block:11 other/water:21 other/lightning:13 other/zero_g:29 other/monstro:32 other/minilaser:34 other/disco:23 " +
            "other/deathray:25 other/blackhole:27").Split(' '))
        {
            // The weapon's object is the button's parent, where its name, selection and progress
            // children go.
            GameObject w = Scene.Child(up, b.Split(':')[0] + "/button", typeof(Button)).transform.parent.gameObject;
            Scene.Child(w, "name", typeof(Text));
            Scene.Child(w, "selection");
            Scene.Child(w, "progresor", typeof(UpgradesProgressor)).GetComponent<UpgradesProgressor>().m_dotPrefab = dot;
            WeaponInfoForUpgrade info = w.AddComponent<WeaponInfoForUpgrade>();
            info.m_weaponId = int.Parse(b.Split(':')[1]);
            info.m_upgradesGUI = up.GetComponent<UpgradesGUI>();
        }
        GameObject building = Scene.Child(canvas, "BuildingGUI_holder/BuildingGUI_mobile", typeof(BuildingGUI));
        // The start and clear animators and the clear-zones panel are both made and assigned by
        // this one chained call.
        building.GetComponent<BuildingGUI>().Set("m_startGameAnim", Scene.Child(building, "b_StartGame", typeof(Animator), typeof(StartGameButton)).GetComponent<Animator>())
            .Set("m_clearAnim", Scene.Child(building, "_ClearZones", typeof(Animator)).GetComponent<Animator>())
            .Set("m_clearZonesPanel", Scene.Child(building, "ClearZonesPanel")).Set("p_grid", grid);
        foreach (string p in new[] { "lab/meleeweapons", "lab/other", "medieval/meleeweapons", "medieval/other" }) Scene.Child(building, p);
        GameObject baseGui = Scene.Child(canvas, "BaseGUI_holder/BaseGUI_mobile", typeof(BaseGUI));
        foreach (string a in new[] { "achievement_1", "achievement_2", "achievement_3", "achievement_4" })
        {
            foreach (string c in new[] { "ach_num", "caption", "description", "reward" }) Scene.Child(baseGui, a + "/" + c, typeof(Text));
            foreach (string c in new[] { "ach_progress", "description2_bg" }) Scene.Child(baseGui, a + "/" + c);
            baseGui.transform.Find(a).gameObject.AddComponent<Animator>();
            baseGui.transform.Find(a).gameObject.AddComponent<GUIAchievement>();
        }
        Scene.Child(baseGui, "money", typeof(Text), typeof(Animator));
        Scene.Child(baseGui, "upgrades", typeof(Animator));
        foreach (string c in new[] { "all_screen_black", "all_screen_hit_1", "all_screen_hit_2", "line_2" }) Scene.Child(baseGui, c);
        // BaseGUI.Init runs only after all four achievement slots, the money and the upgrades
        // children exist, because it looks them up.
        baseGui.GetComponent<BaseGUI>().Init();
        GameObject ingame = Scene.Child(canvas, "IngameGUI_holder/IngameGUI_mobile", typeof(IngameGUI));
        Scene.Child(ingame, "b_StopGame", typeof(Animator), typeof(StartGameButton));
        Scene.Child(ingame, "b_StopGame_dungeon", typeof(Animator), typeof(StartGameButton));
        ingame.GetComponent<IngameGUI>().Init();
        // The GUIManager singleton is set before the Set calls and Inits below, so anything
        // reached through GUIManager.instance finds this Canvas.
        Scene.SetStatic(typeof(GUIManager), "m_instance", gui);
        Scene.Child(canvas, "weapon_price/Text", typeof(Text));
        gui.Set("m_achievementsProgress", Scene.Child(canvas, "TotalAchievementsProgress", typeof(TotalAchievementsProgress)).GetComponent<TotalAchievementsProgress>());
        gui.Set("m_weaponPrice", canvas.transform.Find("weapon_price").gameObject).Set("m_grid", grid).Set("m_baseGUI", baseGui.GetComponent<BaseGUI>()).Set("m_upgradesGUI", up).Set("m_buildingGUI", building).Set("m_ingameGUI", ingame)
            .Set("m_upgradesGUI_dungeon", UnityEngine.Object.Instantiate(up, Scene.Child(canvas, "UpgradesDungeonGUI_holder").transform));
        // Weapon levels are read only once, behind this static flag. Resetting it makes each test
        // read the levels again from the current save.
        Scene.SetStatic(typeof(UpgradesGUI), "m_weaponsLevelsInited", false);
        up.GetComponent<UpgradesGUI>().Init(gui, grid);
        // Both upgrades GUIs get the same GUIManager and grid.
        gui.GetDungeonUpgradesGUI().Init(gui, grid);

        game = Scene.Obj("Game", typeof(Game)).GetComponent<Game>();
        // Game's Start is not run. Its instance and the objects it would find are set by hand just
        // below.
        game.enabled = false;
        UnityEngine.Object.DontDestroyOnLoad(game);
        Scene.SetStatic(typeof(Game), "_instance", game);
        game.Set("p_grid", grid).Set("m_guiManager", gui).Set("m_buildingGUI", building.GetComponent<BuildingGUI>());
        WeaponsCounter.Init();
        WeaponsCounter.ResetCounters();
        // The grid is initialised only after its prefab, cost and placement-mode arrays have been
        // filled.
        grid.Initialise();
        // One frame runs the Awake and Start of the objects made above.
        Engine.Frame();
    }

    // a weapon prefab of the grid (Inspector array), as BuildRoomTests builds them
    GameObject Weapon<T>(params string[] children) where T : BaseWeapon
    {
        // The prefab is named after its weapon type and built under the inactive holder, with the
        // grid element and collider every weapon prefab carries.
        GameObject w = Scene.Child(assets, typeof(T).Name, typeof(T), typeof(GridElement), typeof(BoxCollider2D));
        Scene.Child(w, "quad", typeof(SpriteRenderer));
        Scene.Child(w, "radius_renderer", typeof(RadiusRenderer));
        foreach (string c in children) Scene.Child(w, c);
        return w;
    }

    // a weapon bought and placed on the floor, as a saved room is loaded
    GameObject Place(int type, float x)
    {
        // Objects are placed on the floor at y = -4.3, and only x changes between weapons.
        return grid.CreateObject(type, Quaternion.identity, new Vector3(x, -4.3f, 0f), false);
    }


    // What a round adds to the building scene (as RoundTests builds it): the managers the dummy reaches, the health bar
    // with a weapon icon at x = 900 of its 1000, the damage stats, and the dummy's prefab (Game.ragdoll_prefab).
    void Round()
    {
        // The hat and skin singletons are cleared so that the managers made below register
        // themselves.
        Scene.SetStatic(typeof(HelmetManager), "m_instanceSingleton", null);
        Scene.SetStatic(typeof(SkinManager), "m_instance", null);
        Scene.Obj("ZeroGEffect", typeof(ZeroGEffect), typeof(ParticleSystem), typeof(AudioSource));
        Scene.Obj("VodooEffect", typeof(VodooEffect), typeof(AudioSource));
        GameObject decals = Scene.Obj("DecalManager", typeof(DecalManager));
        Scene.Child(decals, "blood_holder");
        Scene.Child(decals, "shock_holder");
        Scene.Obj("GravityManager", typeof(GravityManager));
        Scene.Obj("SkinManager", typeof(SkinManager));
        // One hat sprite, loaded from Resources, and one broken-hat prefab are enough for the
        // dummy's single hat.
        Scene.Obj("HelmetManager", typeof(HelmetManager)).GetComponent<HelmetManager>()
            .Set("m_helmetsPref", new List<Sprite> { Resources.Load<Sprite>("hat") })
            .Set("m_brokenHelmetsPref", new List<GameObject> { Scene.Child(assets, "brokenHelmet", typeof(SpriteRenderer), typeof(Rigidbody2D)) });
        Scene.Child(Scene.Obj("GameBackground"), "door/holder/border/body/GameObject/helmetDrop", typeof(SpriteRenderer));
        GameObject number = Scene.Child(assets, "damageDone", typeof(DamageDone));
        Scene.Child(number, "text", typeof(TextMesh), typeof(MeshRenderer));
        Scene.Child(number, "shadow", typeof(TextMesh), typeof(MeshRenderer));
        GameObject damages = Scene.Obj("DamagesManager", typeof(DamagesManager), typeof(Pool));
        // The damage-number prefab serves as both the DamagesManager's prefab and its Pool's
        // prefab.
        damages.GetComponent<DamagesManager>().m_damageDone_prefab = damages.GetComponent<Pool>().m_prefab = number;
        PoolManager pools = Scene.Obj("PoolManager", typeof(PoolManager), typeof(Pool)).GetComponent<PoolManager>();
        pools.damageTextPool = damages.GetComponent<Pool>();
        // One pool serves all three decal kinds.
        pools.bloodDecalPool = pools.axeBloodDecalPool = pools.explosionDecalPool = pools.GetComponent<Pool>();
        Scene.Obj("FatalityManager", typeof(FatalityManager));
        Scene.Obj("BaseGUI_holder", typeof(MasterWeaponIconManager));

        GameObject canvas = gui.gameObject;
        canvas.AddComponent<GIFPreviewGUI>();
        GameObject health = Scene.Child(canvas, "HealthGUI_holder/HealthGUI_mobile", typeof(HealthGUI));
        foreach (string c in new[] { "health_bar", "health_val", "damage_record", "record_bar", "record", "new_weapons" })
            Scene.Child(health, c, typeof(RectTransform));
        // The bar is 1000 wide, so the crossbow icon at x = 900 sits at 90% of it.
        health.transform.Find("health_bar").GetComponent<RectTransform>().sizeDelta = new Vector2(1000f, 20f);
        Scene.Child(health, "health_val", typeof(Text));
        Scene.Child(health, "health_gradient", typeof(DamageGradient), typeof(Animator));
        Scene.Child(health, "record", typeof(DamageRecord), typeof(Animator));
        foreach (string c in new[] { "record/bg/bonus", "record/bg/name" }) Scene.Child(health, c, typeof(Text));
        foreach (string c in new[] { "record/bg/triangle1", "record/bg/triangle2", "weapons_dungeon", "weapons_hand" }) Scene.Child(health, c);
        GameObject shown = Scene.Child(assets, "newWeapon", typeof(RectTransform), typeof(Animator));
        foreach (string c in new[] { "bg/name", "bg/caption" }) Scene.Child(shown, c, typeof(Text));
        Scene.Child(shown, "bg/icon", typeof(Image));
        Scene.Child(shown, "bg/triangle");
        Scene.Child(health, "new_weapons", typeof(NewWeapons)).GetComponent<NewWeapons>().m_newWeaponPrefab = shown;
        GameObject icon = Scene.Child(health, "weapons_1/crossbow", typeof(WeaponUnlockIcon), typeof(Image));
        icon.GetComponent<WeaponUnlockIcon>().m_weaponId = WeaponManager.WEAPON_CROSSBOW;
        icon.transform.localPosition = new Vector3(900f, 0f, 0f);
        GameObject stats = Scene.Child(canvas, "DamageGUI", typeof(DamageGUI));
        foreach (string c in new[] { "body", "head", "l_hand_0", "l_hand_1", "l_leg_0", "l_leg_1", "r_hand_0", "r_hand_1", "r_leg_0", "r_leg_1" })
        {
            Scene.Child(stats, "pc_stats/" + c + "_stats/value", typeof(Text));
            Scene.Child(stats, "pc_stats/" + c + "_stats/bar");
            stats.transform.Find("pc_stats/" + c + "_stats").gameObject.AddComponent<DamageStat>();
        }
        foreach (string c in new[] { "head", "chest", "hand_r_0", "hand_r_1", "hand_l_0", "hand_l_1", "but", "leg_l_0", "leg_l_1", "leg_r_0", "leg_r_1" })
            Scene.Child(stats, "dummy/" + c, typeof(Animator));
        foreach (string c in new[] { "damage_val", "record_val", "caption", "record_text", "damage_text" }) Scene.Child(stats, c, typeof(Text));
        foreach (string c in new[] { "log_stats", "lines_log", "dummy_log", "bg", "pad_bg" }) Scene.Child(stats, c);
        // The damage stats stay hidden until ShowDamageGUI opens them.
        stats.SetActive(false);
        BuildingGUI building = gui.GetBuildingGUI();
        foreach (string c in new[] { "explosives", "fireguns", "meleeweapons", "other", "other_2" })
            building.Set(c == "meleeweapons" ? "m_meleeweapons" : c == "other_2" ? "m_other2" : "m_" + c, Scene.Child(building.gameObject, "lab/" + c));
        GameObject combo = Scene.Child(canvas, "combo", typeof(Combo), typeof(Animator), typeof(AudioSource));
        Scene.Child(combo, "Text", typeof(Text));
        Scene.Child(combo, "boltText", typeof(Text));
        gui.Set("m_healthGUI", health).Set("m_damageGUI", stats).Set("m_combo", combo.GetComponent<Combo>());
        // StartInit runs after the bar, record and new-weapon children exist.
        health.GetComponent<HealthGUI>().StartInit();

        // The dummy prefab is built under the inactive holder. Game.CreateRagdoll makes its copies
        // from it.
        GameObject ragdoll = Scene.Ragdoll(Scene.Child(assets, "ragdoll"));
        Scene.Child(ragdoll, "body/body0/number", typeof(MeshRenderer), typeof(TextMesh), typeof(RagdollNumber));
        game.ragdoll_prefab = ragdoll;
        game.Set("m_healthGUI", health.GetComponent<HealthGUI>()).Set("m_damagesManager", damages.GetComponent<DamagesManager>())
            .Set("m_fatalityManager", GameObject.Find("FatalityManager").GetComponent<FatalityManager>())
            .Set("m_decalManager", decals.GetComponent<DecalManager>());
        // The damage checker is initialised once the dummy prefab and the managers it reaches are
        // in place.
        RagdollDamageChecker.Init();
        // This frame starts the managers made in Round.
        Engine.Frame();
    }

    // What Game.AfterClearScreen reaches besides the round's parts, and the tutorial's prefab (children "1".."7").
    void ClearScreenParts()
    {
        // The holder is kept across scene loads, like the Canvas and Game.
        UnityEngine.Object.DontDestroyOnLoad(assets);
        GameObject canvas = gui.gameObject, mask = Scene.Obj("MaskManager");
        foreach (string c in new[] { "MaskCamera", "DecalCamera" }) Scene.Child(mask, c, typeof(Camera));
        foreach (string c in new[] { "backForSpike", "deculForMask", "centerMaskDesert" }) Scene.Child(mask, c, typeof(MeshRenderer), typeof(MeshQuad));
        // All of Game's effect and mask references are set together, and two of them are found by
        // name from what Round made.
        game.Set("m_maskManager", mask.AddComponent<MaskManager>())
            .Set("m_weaponsHideManager", Scene.Obj("WeaponsHideManager", typeof(WeaponsHideManager)).GetComponent<WeaponsHideManager>())
            .Set("m_zeroGEffect", GameObject.Find("ZeroGEffect").GetComponent<ZeroGEffect>())
            .Set("m_vodooEffect", GameObject.Find("VodooEffect").GetComponent<VodooEffect>())
            .Set("m_gravityEffect", Scene.Obj("GravityEffect", typeof(GravityEffect), typeof(ParticleSystem), typeof(AudioSource)).GetComponent<GravityEffect>());
        UnityEngine.Object.DontDestroyOnLoad(Scene.Obj("Managers", typeof(RocketBulletManager)));
        GameObject speed = Scene.Child(canvas, "SpeedGameGUI_holder/SpeedGameGUI_mobile", typeof(SpeedGameGUI));
        foreach (string c in new[] { "button0", "button1", "button2", "button3" }) Scene.Child(speed, c, typeof(Button));
        foreach (string c in new[] { "playButton", "pauseButton", "weaponsL" }) Scene.Child(speed, c);
        GameObject hand = Scene.Child(canvas, "HandModeWeaponsGUI_holder/HandModeWeaponsGUI_mobile", typeof(HandModeWeaponsGUI));
        foreach (string c in new[] { "formations_avaible", "water_level_avaible" }) Scene.Child(hand, c, typeof(Animator));
        foreach (string c in new[] { "weapons/gold_weapons", "weapons/name", "water_level/water_level_text", "formations/formation_text" })
            Scene.Child(hand, c, typeof(Text));
        Scene.Child(hand, "water_level", typeof(Slider));
        // Each formation gets a Button and an Image.
        foreach (string c in new[] { "t2", "t3", "c2", "c3", "none" }) Scene.Child(hand, "formations/" + c, typeof(Button), typeof(Image));
        foreach (string c in new[] { "formations_lock", "water_lock" }) Scene.Child(hand, c);
        // The Armory weapons panel starts hidden. The Armory test toggles it twice.
        hand.SetActive(false);
        gui.Set("m_speedGameGUI", speed).Set("m_handModeWeaponsGUI", hand.GetComponent<HandModeWeaponsGUI>())
            .Set("m_normal_grid", Scene.Child(canvas, "normal_grid")).Set("m_upgradesButton", gui.GetBaseGUI().transform.Find("upgrades").gameObject)
            .Set("m_coldweaponalityMobileInputs", Scene.Child(canvas, "ColdweaponalityMobileInputs", typeof(ColdweaponalityMobileInputs), typeof(Animator))
                .GetComponent<ColdweaponalityMobileInputs>())
            .Set("m_tutorialHolder", Scene.Child(canvas, "tutorial_holder"));
        GameObject dpad = Scene.Child(canvas, "DPadIcon", typeof(DPadIcon));
        foreach (string c in new[] { "left", "right", "top", "bottom" })
        {
            Scene.Child(dpad, c);
            // The direction name is capitalised for the icons, so "left" becomes "itemLeft".
            Scene.Child(dpad, "icons/speed/item" + char.ToUpper(c[0]) + c.Substring(1), typeof(Image));
            Scene.Child(dpad, "icons/menus/item" + char.ToUpper(c[0]) + c.Substring(1), typeof(Image));
        }
        GameObject stats = canvas.transform.Find("DamageGUI").gameObject;
        stats.AddComponent<DamageGUICotrollerInput>();
        Scene.Child(stats, "b_hideController");
        Scene.Child(stats, "b_hide");
        GameObject tutorial = Scene.Child(assets, "tutorial");
        // Step "2" gets three children, and steps "1" and "6" get the button components below.
        foreach (string c in new[] { "1", "2/selection", "2/mine_lab", "2/mine_dungeon", "3", "4", "5", "6", "7" }) Scene.Child(tutorial, c);
        tutorial.transform.Find("1").gameObject.AddComponent<PlaceMineTutorialButton>();
        tutorial.transform.Find("6").gameObject.AddComponent<MoneyAndWeaponsTutorialButton>();
        // The tutorial is instantiated from this prefab, and the tests find the copy as the first
        // child of tutorial_holder.
        gui.m_tutorialPrefab_mobile = tutorial;
        // This frame starts what was added here.
        Engine.Frame();
    }

    // The pause menu on the Canvas, as its Start finds it.
    PauseMenu Pause()
    {
        // The doors panel is made first because the menu and options children below hang under it.
        GameObject canvas = gui.gameObject, doors = Scene.Child(canvas, "doors_holder/doors_mobile", typeof(Animator));
        foreach (string c in new[] { "doors_holder/doors_pc", "SaveRoomGUI_holder/SaveRoomGUI_mobile", "SaveRoomGUI_holder/SaveRoomGUI_pc",
                     "LoadRoomGUI_holder/LoadRoomGUI_mobile", "LoadRoomGUI_holder/LoadRoomGUI_pc", "BaseBg/BaseBg_mobile/DesertBack" })
            Scene.Child(canvas, c);
        foreach (string c in new[] { "play", "option", "exit", "load_room", "save_room" })
            Scene.Child(doors, "doorLeft/mainMenuButtons/" + c + "/Text", typeof(Text)).transform.parent.gameObject.AddComponent<Button>();
        foreach (string c in new[] { "t_general", "t_music", "t_sounds", "t_language" }) Scene.Child(doors, "doorRight/options/" + c, typeof(Text));
        foreach (string c in new[] { "allSound", "effects", "music" }) Scene.Child(doors, "doorRight/options/" + c, typeof(Slider));
        Scene.Child(doors, "doorRight/options/lang");
        Scene.Child(doors, "loading_text", typeof(Text));
        // PauseMenu is added last so that its Start, on the next frame, finds all the children
        // above.
        return canvas.AddComponent<PauseMenu>();
    }

    /// <summary>
    /// Letters are sent one at a time with a frame after each, so any per-frame check of typed
    /// input sees every letter.
    /// </summary>
    static void Type(string word)
    {
        foreach (char c in word)
        {
            Input.Type(c.ToString());
            Engine.Frame();
        }
    }

    /// <summary>
    /// Takes world coordinates at 100 pixels per unit around (960, 540). For example, Click(0,
    /// -4.3) puts the mouse at (960, 110).
    /// </summary>
    static void Click(float x, float y)
    {
        Input.mousePosition = new Vector3(960 + 100 * x, 540 + 100 * y);
        Engine.Frame();
        // Press and release come on separate frames, with a frame before them for the hover.
        Input.Press(KeyCode.Mouse0);
        Engine.Frame();
        Input.Release(KeyCode.Mouse0);
    }

    // The mine picked and upgraded three times with €3: two levels (its cap), the placed mine follows, €1 is left,
    // and closing the screen saves the levels, the euros and the room
    [Fact]
    public void UpgradesSpendOneEuroALevelUpToTheCapAndAreSavedOnClose()
    {
        Building(GameMode.M_LAB_STORY);
        // The mine is placed before the upgrades so the test can check that the already-placed
        // object follows the new level.
        GameObject mine = Place(WeaponManager.WEAPON_MINE, 0f);
        Engine.Frame();
        // The player starts with 3 euros, which pays for the three upgrades tried.
        PlayerMoney.LoadMoney(75, 3);
        UpgradesGUI upgrades = gui.GetUpgradesGUI();

        gui.ShowUpgradesGUI();
        // Selecting the mine's description is what makes it the weapon UpgradeSelectedWeapon acts
        // on.
        upgrades.SetWeaponUpgradeDescription(WeaponManager.WEAPON_MINE);
        upgrades.UpgradeSelectedWeapon();
        upgrades.UpgradeSelectedWeapon();
        upgrades.UpgradeSelectedWeapon();
        gui.HideUpgradesGUI();

        // The same mine reads 3 as a GUI level and 2 as a saved upgrade. The third click is
        // refused, so 3 − 2 = 1 euro is left.
        Assert.Equal(3, upgrades.GetWeaponLevel(WeaponManager.WEAPON_MINE));
        Assert.Equal(3, mine.GetComponent<Mine>().GetLevel());
        Assert.Equal(1, PlayerMoney.GetEuros());
        Assert.True(File.Exists(GameSave.GetLabRoomFileName()));
        // A new GameSave object loads the saved file again, so the checks below read what closing
        // the screen wrote.
        Scene.Obj("GameSave", typeof(GameSave));
        Assert.Equal(2, GameSave.GetUpgrade(WeaponManager.WEAPON_MINE));
        Assert.Equal(1, GameSave.gameData.m_euros);
    }

    // The upgrades' rules (Dungeon): a cap of 1, no euro no level; resetting the explosives refunds their euros (the fish's too),
    // sells their placed weapons and keeps the others; in the Sandbox a reset does nothing
    [Fact]
    public void ResetRefundsTheCategorysEurosAndWeaponsCapsHoldAndAnEmptyPurseOrTheSandboxChangeNothing()
    {
        Building(GameMode.M_DUNGEON);
        PlayerMoney.LoadMoney(75, 5);
        // Placing the mine costs 10 dollars, taking 75 down to 65. Index 62's 10 is the only
        // dollar cost Building sets.
        GameObject mine = Place(WeaponManager.WEAPON_M_MINE, 0f), block = Place(WeaponManager.WEAPON_M_BLOCK, 3f);
        Engine.Frame();
        UpgradesGUI upgrades = gui.GetDungeonUpgradesGUI();

        // UpgradeWeapon returns the new upgrade count, matching GetUpgrade below, or −1 when it is
        // refused.
        Assert.Equal(1, upgrades.UpgradeWeapon(WeaponManager.WEAPON_M_BLOCK));
        Assert.Equal(-1, upgrades.UpgradeWeapon(WeaponManager.WEAPON_M_BLOCK));
        Assert.Equal(1, upgrades.UpgradeWeapon(WeaponManager.WEAPON_M_MINE));
        Assert.Equal(2, upgrades.UpgradeWeapon(WeaponManager.WEAPON_M_MINE));
        Assert.Equal(1, upgrades.UpgradeWeapon(WeaponManager.WEAPON_M_FISH));
        Assert.Equal(1, upgrades.UpgradeWeapon(WeaponManager.WEAPON_M_SHEEP));
        // The five upgrades that went through (block 1, mine 2, fish 1, sheep 1) used up all 5
        // euros, so the hay is refused.
        Assert.Equal(-1, upgrades.UpgradeWeapon(WeaponManager.WEAPON_M_HAY));
        Assert.Equal(new[] { 0, 65 }, new[] { PlayerMoney.GetEuros(), PlayerMoney.GetDollars() });

        upgrades.SetResetExplosives();
        upgrades.DoReset();
        Engine.Frame();
        // The reset gives back the mine's 2 euros and the fish's and sheep's 1 each, which makes
        // 4, and its 10 dollars for the sold mine. The block keeps its level and its euro.
        Assert.Equal(new[] { 4, 75 }, new[] { PlayerMoney.GetEuros(), PlayerMoney.GetDollars() });
        // A destroyed Unity object compares as false, so this checks that the mine was sold.
        Assert.False(mine);
        Assert.Equal(new[] { block }, grid.GetObjects());
        Assert.Equal(new[] { 1, 1, 1, 2 }, new[] { upgrades.GetWeaponLevel(WeaponManager.WEAPON_M_MINE),
            upgrades.GetWeaponLevel(WeaponManager.WEAPON_M_FISH), upgrades.GetWeaponLevel(WeaponManager.WEAPON_M_SHEEP),
            upgrades.GetWeaponLevel(WeaponManager.WEAPON_M_BLOCK) });
        Assert.Equal(1, GameSave.GetUpgrade(WeaponManager.WEAPON_M_BLOCK));
        Assert.True(File.Exists(GameSave.GetDungeonRoomFileName()));

        // The mode is switched directly to the Sandbox, and in that mode a reset of the other
        // category leaves levels and euros as they are.
        Scene.SetStatic(typeof(GameMode), "m_mode", GameMode.M_SANDBOX);
        upgrades.SetResetOther();
        upgrades.DoReset();
        Assert.Equal(2, upgrades.GetWeaponLevel(WeaponManager.WEAPON_M_BLOCK));
        Assert.Equal(4, PlayerMoney.GetEuros());
    }

    // The Lab tutorial: 0 → 1 the button, a mine off the centre does not count, 3 the centred mine, the round's end shows step 4,
    // 5 the clear screen, 6/7 the damage stats shown/hidden, 8 the button, 9 a euro at the clear screen, 10 the upgrades
    [Fact]
    public void TheLabTutorialAdvancesOnItsActionsAndIsSaved()
    {
        Building(GameMode.M_LAB_STORY);
        Round();
        ClearScreenParts();
        // Creating the dummy is what puts the tutorial on the Canvas at its current step.
        game.CreateRagdoll();
        Engine.Frame();
        // The tutorial copy is the first child of the holder that ClearScreenParts set on the
        // GUIManager.
        Transform tutorial = gui.transform.Find("tutorial_holder").GetChild(0);
        Assert.True(tutorial.Find("1").gameObject.activeSelf);

        tutorial.Find("1").GetComponent<PlaceMineTutorialButton>().ClickF();
        Assert.Equal(1, GameSave.GetTutorialProgress());
        grid.CreateObjectInMousePos(WeaponManager.WEAPON_MINE);
        // The mine is dropped 3 units from the centre, which leaves the step at 1.
        Click(3f, -4.3f);
        Assert.Equal(1, GameSave.GetTutorialProgress());
        grid.CreateObjectInMousePos(WeaponManager.WEAPON_MINE);
        // The mine dropped at the centre moves the step from 1 to 3.
        Click(0f, -4.3f);
        Assert.Equal(3, GameSave.GetTutorialProgress());

        // Ending a round needs the play state.
        Game.state = Game.PLAY_MODE;
        game.RoundEnd();
        Assert.True(tutorial.Find("4").gameObject.activeSelf);
        game.AfterClearScreen();
        Engine.Frame();
        Assert.Equal(5, GameSave.GetTutorialProgress());
        gui.ShowDamageGUI();
        Assert.Equal(6, GameSave.GetTutorialProgress());
        gui.HideDamageGUI();
        Assert.Equal(7, GameSave.GetTutorialProgress());
        tutorial.Find("6").GetComponent<MoneyAndWeaponsTutorialButton>().OnClickEv();
        Assert.Equal(8, GameSave.GetTutorialProgress());
        // The step after 8 needs a euro in hand at the clear screen.
        PlayerMoney.IncEuros(1);
        game.AfterClearScreen();
        Engine.Frame();
        Assert.Equal(9, GameSave.GetTutorialProgress());
        gui.ShowUpgradesGUI();
        gui.HideUpgradesGUI();
        // A new GameSave object reloads the file written by the steps above.
        Scene.Obj("GameSave", typeof(GameSave));
        Assert.Equal(10, GameSave.GetTutorialProgress());
        Assert.Contains(9, GameSave.GetOpenHats()); // the tutorial's achievement opens hat 9 at the next load

        // a save at the round's end (4) resumes before the round (3)
        GameSave.SetTutorialProgress2(4);
        GameSave.Save();
        Scene.Obj("GameSave", typeof(GameSave));
        Assert.Equal(3, GameSave.GetTutorialProgress());
    }

    // The Armory tutorial: 1 the button, 3 the weapons wheel closed, 5 the clear screen, 6 the button, 10 after six Armory
    // achievements (the hand weapons shown), 11 a weapon's info
    [Fact]
    public void TheArmoryTutorialAdvancesOnItsActionsAndIsSaved()
    {
        // The Armory is the hand mode, which is why Building starts its achievement IDs with
        // InitNEXT_IDForHand.
        Building(GameMode.M_HAND);
        Round();
        ClearScreenParts();
        GameObject armory = Scene.Child(assets, "armoryTutorial");
        // The Armory tutorial prefab has steps "0" to "6". Steps "0" and "5" get the button
        // components below.
        for (int i = 0; i <= 6; i++) Scene.Child(armory, i.ToString());
        armory.transform.Find("0").gameObject.AddComponent<PlaceMineTutorialButton>();
        armory.transform.Find("5").gameObject.AddComponent<MoneyAndWeaponsTutorialButton>();
        gui.m_tutorialPrefab_mobileArmory = armory;
        UnityEngine.Object.DontDestroyOnLoad(Scene.Obj("HM_WeaponFormation", typeof(HM_WeaponFormation)));
        // the building GUI's Armory part, as BuildingGUI.Init finds it
        BuildingGUI building = gui.GetBuildingGUI();
        GameObject b = building.gameObject;
        building.Set("m_labGUI", Scene.Child(b, "lab")).Set("m_medievalGUI", Scene.Child(b, "medieval"))
            .Set("m_sanboxGUI", Scene.Child(b, "sandbox")).Set("m_handGUI", Scene.Child(b, "hand"));
        foreach (string c in new[] { "hand/weapons1", "hand/b_other", "hand/b_other2", "weapon_selection", "WeaponInfo/triangle" }) Scene.Child(b, c);
        foreach (string c in new[] { "all", "walls", "center", "ceiling", "floor" }) Scene.Child(b, "ClearZonesPanel/Clear_" + c + "/Text", typeof(Text));
        foreach (string c in new[] { "CategoryInfo/name", "WeaponInfo/name", "WeaponInfo/cost" }) Scene.Child(b, c, typeof(Text));
        Scene.Child(b, "WeaponInfo/icon", typeof(Image));
        Scene.Child(b, "WeaponInfo", typeof(WeaponInfo));
        Scene.Child(b, "CategoryInfo", typeof(Animator));
        Scene.Child(b, "b_StartGame_dungeon", typeof(Animator), typeof(StartGameButton));
        Scene.Child(b, "hand/weapons2/b_teleport", typeof(Button));
        Scene.Child(b, "hand/weapons1/b_discoBall/avaible", typeof(Animator));
        GameObject disco = Scene.Child(b, "hand/weapons1/b_discoBall", typeof(Image), typeof(Button), typeof(WeaponButton));
        disco.GetComponent<WeaponButton>().m_weaponId = WeaponManager.WEAPON_DISCO;
        // Init finds the Armory parts made above, including the disco-ball WeaponButton whose info
        // later moves the tutorial to 11.
        building.Init();

        game.CreateRagdoll();
        Engine.Frame();
        Transform tutorial = gui.transform.Find("tutorial_holder").GetChild(0);
        Assert.True(tutorial.Find("0").gameObject.activeSelf);
        tutorial.Find("0").GetComponent<PlaceMineTutorialButton>().ClickF();
        Assert.Equal(1, GameSave.GetArmoryTutorialProgress());
        // The weapons wheel is opened and closed, and the close moves the step to 3.
        gui.ShowHideHandModeWeapons();
        gui.ShowHideHandModeWeapons();
        Assert.Equal(3, GameSave.GetArmoryTutorialProgress());

        // the first dagger thrown (HM_Dagger.Attack, on a two-finger touch, which the stand-in does not deliver)
        GameSave.SetArmoryTutorialProgress(4);
        game.AfterClearScreen();
        Engine.Frame();
        Assert.Equal(5, GameSave.GetArmoryTutorialProgress());
        Assert.True(tutorial.Find("5").gameObject.activeSelf);
        tutorial.Find("5").GetComponent<MoneyAndWeaponsTutorialButton>().OnClickEv();
        Assert.Equal(6, GameSave.GetArmoryTutorialProgress());

        // six Armory achievements done: the next one's creation asks for the weapons tutorial after the round
        for (int id = 216; id < 222; id++) GameSave.CompleteAchievement(id);
        BaseAchievement.InitNEXT_IDForHand();
        BaseAchievement.Create();
        game.AfterClearScreen();
        Engine.Frame();
        Assert.Equal(10, GameSave.GetArmoryTutorialProgress());
        Assert.True(tutorial.Find("6").gameObject.activeSelf);
        Assert.True(b.transform.Find("hand/weapons1").gameObject.activeSelf);
        // The reload shows that step 10 was saved.
        Scene.Obj("GameSave", typeof(GameSave));
        Assert.Equal(10, GameSave.GetArmoryTutorialProgress());
        disco.GetComponent<WeaponButton>().ShowInfo();
        Assert.Equal(11, GameSave.GetArmoryTutorialProgress());
    }

    // No menu until the round's bar passes the icon beyond x 870; then the next dummy brings it, once; rating is kept
    [Fact]
    public void TheRateMenuShowsOnceAfterTheRecordPassesTheMarkAndRatingIsRemembered()
    {
        Building(GameMode.M_LAB_STORY);
        Round();
        // Setting the Lab tutorial to 10 puts it out of the way of the rate menu.
        GameSave.gameData.m_tutorialProgress = 10;
        // The rate menu prefab is built under the inactive holder. The test finds a shown copy as
        // an AndroidRateUs under the Canvas.
        gui.m_androidRate = Scene.Child(assets, "android_rate", typeof(AndroidRateUs), typeof(Animator));
        foreach (string c in new[] { "bg2/Text", "bg2/Button/Text", "bg2/Button2/Text" }) Scene.Child(gui.m_androidRate, c, typeof(Text));

        game.CreateRagdoll();
        Engine.Frame();
        Assert.Null(gui.GetComponentInChildren<AndroidRateUs>());
        Game.state = Game.PLAY_MODE;
        // The dummy is dropped in the play state before it is damaged.
        game.GetRagdoll().Drop();
        // Two rounds of damage on every live part push the round's bar past the icon. The menu is
        // only asked for, as the counter shows.
        game.GetRagdoll().AllAlivePartsTakeDamage(8E4f, 5, Vector2.zero, null);
        game.GetRagdoll().AllAlivePartsTakeDamage(8E4f, 5, Vector2.zero, null);
        Engine.Frame();
        Assert.Equal(1, GameSave.gameData.m_showRatingAfterStops);

        game.CreateRagdoll();
        Engine.Frame();
        AndroidRateUs menu = gui.GetComponentInChildren<AndroidRateUs>();
        Assert.Equal(1, GameSave.gameData.m_appRatingShown);
        // Rating closes the menu. The next dummy's creation does not bring it again, and the saved
        // value becomes 3.
        menu.RateHappyRoom();
        Engine.Frame();
        // A destroyed Unity object compares as false, so this checks that the menu is gone.
        Assert.False(menu);
        game.CreateRagdoll();
        Assert.Null(gui.GetComponentInChildren<AndroidRateUs>());
        GameSave.Save();
        Scene.Obj("GameSave", typeof(GameSave));
        Assert.Equal(3, GameSave.gameData.m_appRatingShown);
    }

    // Exit from the building screen
    [Fact]
    public void ExitToTheMainMenuSavesTheRoomClearsTheSceneAndLoadsTheMenu()
    {
        Building(GameMode.M_LAB_STORY);
        Round();
        GameObject mine = Place(WeaponManager.WEAPON_MINE, 0f);
        // The pause menu is added only after the mine is placed, and its Start runs on the next
        // frame.
        PauseMenu pause = Pause();
        Engine.Frame();

        pause.ExitToMainMenu();
        // Running a tenth of a second lets the exit finish and the main menu scene load.
        Engine.Run(0.1f);

        Assert.Equal("main_menu", Engine.activeScene);
        Assert.Equal(GameMode.M_MAIN_MENU, GameMode.GetGameMode());
        // These objects are gone even though the Canvas and Game were kept across loads, so the
        // exit removes them itself.
        foreach (string gone in new[] { "Canvas", "Game", "PlacementGrid", "FatalityManager", "ZeroGEffect", "VodooEffect" })
            Assert.Null(GameObject.Find(gone));
        Assert.False(mine);
        // The room file is read with BinaryFormatter and holds just the one mine.
        using (FileStream room = File.OpenRead(GameSave.GetLabRoomFileName()))
            Assert.Equal(WeaponManager.WEAPON_MINE, ((RoomData)new BinaryFormatter().Deserialize(room)).m_objects.Single().type);
    }

    // Exit mid-round: the room is not saved (it holds the round's state) but the damage so far is the record
    [Fact]
    public void ExitDuringARoundSavesItsDamageAsTheRecordButNotTheRoom()
    {
        Building(GameMode.M_LAB_STORY);
        Round();
        GameSave.gameData.m_tutorialProgress = 10;
        Place(WeaponManager.WEAPON_MINE, 0f);
        game.CreateRagdoll();
        Engine.Frame();
        Game.state = Game.PLAY_MODE;
        game.GetRagdoll().Drop();
        // The head takes 1000 damage during the round, which is the record checked after the exit.
        game.GetRagdoll().DealDamage(RagdollPart.T_HEAD, 1000, 5, Vector2.zero);
        PauseMenu pause = Pause();
        Engine.Frame();

        pause.ExitToMainMenu();
        Engine.Run(0.1f);

        Assert.Null(GameObject.Find("ragdoll"));
        // No room file is written on an exit during a round.
        Assert.False(File.Exists(GameSave.GetLabRoomFileName()));
        Scene.Obj("GameSave", typeof(GameSave));
        Assert.Equal(1000, GameSave.GetDamageRecord());
    }

    // The words typed letter by letter in build mode
    [Fact]
    public void CheatsTypedInBuildModeGiveEurosAndDollarsAndAnUnknownWordNothing()
    {
        // The cheats only need the mode, the build state and PlayerMoney, so none of the scene is
        // built.
        Scene.SetStatic(typeof(GameMode), "m_mode", GameMode.M_LAB_STORY);
        Game.state = Game.BUILD_MODE;
        Scene.Obj("PlayerMoney", typeof(PlayerMoney));
        Engine.Frame();

        Type("givemeeuro");
        // Before any word is typed the purse holds 0 euros and 75 dollars. "givemeeuro" adds 50
        // euros and "givemedollars" adds 25000 dollars.
        Assert.Equal(new[] { 50, 75 }, new[] { PlayerMoney.GetEuros(), PlayerMoney.GetDollars() });
        Type("givemedollars");
        Assert.Equal(new[] { 50, 25075 }, new[] { PlayerMoney.GetEuros(), PlayerMoney.GetDollars() });
        // An unknown word is typed to check that the amounts are unchanged.
        Type("givememoneykill");
        Assert.Equal(new[] { 50, 25075 }, new[] { PlayerMoney.GetEuros(), PlayerMoney.GetDollars() });
    }

    // "killdummy" does nothing to the dummy in the door, and finishes it in a round
    [Fact]
    public void KilldummyTypedInARoundFinishesTheDummy()
    {
        Building(GameMode.M_LAB_STORY);
        Round();
        GameSave.gameData.m_tutorialProgress = 10;
        game.CreateRagdoll();
        Engine.Frame();
        // The dummy is still in the door, and the word leaves its damage at 0.
        Type("killdummy");
        Assert.Equal(0f, game.GetRagdoll().GetTotalDamage());

        Game.state = Game.PLAY_MODE;
        game.GetRagdoll().Drop();
        // After the drop in the play state, the same word starts the fatality and kills the head.
        Type("killdummy");
        Assert.True(game.GetRagdoll().inFatality);
        Assert.True(game.GetRagdoll().GetPartByType(RagdollPart.T_HEAD).isDead);
    }
}
