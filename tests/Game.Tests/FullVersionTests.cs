/*
 * Runs two purchase paths of the Lab campaign against a simulated store and ad service, building
 * by hand only the scene objects each path touches. The first test places premium weapon 6 with no
 * starts left, so LoadGameScene opens the end-of-starts dialog. Its buy button is then pressed
 * twice: once while the simulated store declines, and once while it accepts. The unlock is checked
 * on the weapon lock, the gold backing, the starts counter and a save read back from disk. The
 * second test calls AdsManager.ShowAds before and after a rewarded video is simulated as loaded;
 * after the menu's ShowNextAdd and one more frame, PlayerPrefs holds four starts.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The buy dialog for premium weapons — the full-version purchase (IAPManager) and the rewarded ad for starts (AdsManager).
public class FullVersionTests : PlayerTest
{
    public FullVersionTests()
    {
        // Both tests run in Lab mode, with GameSave loaded before any scene object is created.
        Scene.SetStatic(typeof(GameMode), "m_mode", GameMode.M_LAB_STORY);
        GameSave.Load();
    }

    [Fact]
    public void PremiumWeaponsBringTheBuyDialogTheStoreRefusesUntilTheTestAcceptsThenTheyUnlockAndStaySaved()
    {
        Scene.Obj("IAPManager", typeof(IAPManager));     // the store initialises with full_version, unowned

        // the building scene: Game with its dialog prefab, Canvas, PlacementGrid, the starts counter
        var game = Scene.Obj("Game", typeof(Game)).GetComponent<Game>();
        // The static instance is pointed at this Game, so code that reaches Game through it finds
        // this object.
        Scene.SetStatic(typeof(Game), "_instance", game);
        var dialogPref = new GameObject("EndStartsDialog");
        // The dialog prefab carries the three buttons at these paths; the test later looks up
        // buyHolder/buy in the clone.
        foreach (string b in new[] { "playHolder/play", "buyHolder/buy", "adsHolder/ads" }) Scene.Child(dialogPref, b, typeof(Button));
        var canvas = Scene.Obj("Canvas", typeof(GUIManager));
        var buildingGUI = Scene.Child(canvas, "BuildingGUI_holder/BuildingGUI_mobile", typeof(BuildingGUI), typeof(LockWeaponForMobile));
        canvas.GetComponent<GUIManager>().Set("m_buildingGUI", buildingGUI);
        var grid = Scene.Obj("PlacementGrid", typeof(PlacementGrid)).GetComponent<PlacementGrid>();
        var weaponPref = Scene.Obj("premium", typeof(GridElement), typeof(BaseWeapon), typeof(BoxCollider2D));
        Scene.Child(weaponPref, "quad"); Scene.Child(weaponPref, "radius_renderer");
        // Only slot 6 of the 77-entry prefab table is filled, which is the id CreateObject builds
        // below.
        var prefabs = new GameObject[77];
        prefabs[6] = weaponPref;
        grid.Set("m_weaponsPrefabs", prefabs).Set("m_goldenBackPref", new GameObject("goldBack"));
        game.Set("m_endStartsDialogPref", dialogPref).Set("p_grid", grid).Set("m_guiManager", canvas.GetComponent<GUIManager>());
        // The count text is created before AddComponent, so the manager already has its child when
        // it wakes.
        var starts = Scene.Obj("FullStartsManager");
        Scene.Child(starts, "countStarts/count", typeof(TextMesh));
        starts.AddComponent<FullStartsManager>();
        WeaponsCounter.Init();                                   // as Game.Start
        buildingGUI.GetComponent<LockWeaponForMobile>().Init();  // as GUIManager.Init

        // a premium weapon (6) placed, no starts left: the buy dialog instead of the round
        GameObject weapon = grid.CreateObject(6, Quaternion.identity, Vector3.zero, false, false, 1, Vector3.zero, 0f);
        // Kept to see the gold backing shown while the weapon is locked and hidden once it is
        // bought.
        GameObject goldBack = weapon.transform.Find("goldBack").gameObject;
        game.LoadGameScene();
        Transform dialog = canvas.transform.Find("EndStartsDialog(Clone)");
        Assert.NotNull(dialog);
        Button buy = dialog.Find("buyHolder/buy").GetComponent<Button>();

        buy.onClick.Invoke();                                    // the store answers unpaid
        Assert.False(IAPManager.HasFullVersion());
        Assert.False(GameSave.GetBoughtFullVersion());
        // A refused purchase leaves the weapon lock on and the gold backing visible.
        Assert.True(LockWeaponForMobile.isLock && goldBack.activeSelf);

        // Reset in finally, so a failing click cannot leave later tests with the store accepting
        // purchases.
        StandardPurchasingModule.SimulateAcceptPurchases = true;
        try { buy.onClick.Invoke(); }
        finally { StandardPurchasingModule.SimulateAcceptPurchases = false; }
        // The grant is asserted only after the frame ends, so anything deferred to the end of the
        // frame has run.
        Engine.EndOfFrame();
        Assert.True(IAPManager.HasFullVersion() && GameSave.GetBoughtFullVersion());
        Assert.False(LockWeaponForMobile.isLock || goldBack.activeSelf);
        Assert.Null(canvas.transform.Find("EndStartsDialog(Clone)"));
        Assert.False(starts.transform.Find("countStarts").gameObject.activeSelf);

        // The bought flag must survive a round trip: save, replace the in-memory data with a blank
        // GameData, then load.
        GameSave.Save();
        Scene.SetStatic(typeof(GameSave), "m_gameData", new GameData());
        GameSave.Load();
        Assert.True(GameSave.GetBoughtFullVersion());
    }

    [Fact]
    public void NoAdGivesNothingARewardedAdWatchedInTheMenuGivesFourStarts()
    {
        Scene.Obj("AdsManager", typeof(AdsManager));
        Engine.Frame();                                          // Start: asks AdMob for a rewarded video, none loads

        // the building scene the ad leaves: Canvas (pause menu, upgrades for the room save), grid, cameras, input
        var canvas = Scene.Obj("Canvas", typeof(GUIManager), typeof(PauseMenu));
        // PauseMenu's fields and the upgrades GUI are wired so that leaving for the menu can save
        // the room.
        canvas.GetComponent<GUIManager>().Set("m_upgradesGUI", Scene.Child(canvas, "UpgradesGUI_mobile", typeof(UpgradesGUI)));
        canvas.GetComponent<PauseMenu>().Set("m_loadingText", Scene.Child(canvas, "loading_text", typeof(Text)).GetComponent<Text>())
            .Set("m_options", Scene.Child(canvas, "options")).Set("m_menuButtons", Scene.Child(canvas, "mainMenuButtons"));
        Scene.Obj("PlacementGrid", typeof(PlacementGrid));
        var cam = Scene.Obj("Main Camera", typeof(Camera), typeof(MainCamera));
        Scene.SetStatic(typeof(MainCamera), "m_instance", cam.GetComponent<MainCamera>().Set("m_camera", cam.GetComponent<Camera>()));
        Scene.SetStatic(typeof(MyInputManager), "m_instance", Scene.Obj("MyInputManager", typeof(MyInputManager)).GetComponent<MyInputManager>());

        // No video has loaded yet, so ShowAds neither starts the exit nor grants starts.
        AdsManager.ShowAds(false);
        Assert.False(AdsManager.m_inExitToMainMenu);
        Assert.Equal(0, PlayerPrefs.GetInt("countStarts", 0));

        RewardBasedVideoAd.Instance.SimulateLoaded(true);
        AdsManager.ShowAds(false);                               // saves the room and leaves for the menu
        Assert.True(AdsManager.m_inExitToMainMenu);
        GameMode.SetGameMode(GameMode.M_MAIN_MENU);              // as PauseMenu.ExitToMainMenuNow ends
        Engine.EndOfFrame();
        AdsManager.ShowNextAdd();                                // as MainMenuGUI.Start: the video is watched to the end
        // ShowNextAdd alone adds nothing; the four starts appear only after the next frame runs.
        Assert.Equal(0, PlayerPrefs.GetInt("countStarts", 0));
        Engine.Frame();
        Assert.Equal(4, PlayerPrefs.GetInt("countStarts", 0));
    }
}
