/*
 * Drives the building scene's skin menu and the hat and skin managers against hand-built objects,
 * and checks what GameSave keeps across reloads. Each test first clears the static singletons and
 * save state it relies on. It then builds only the objects the managers and menu look up by name
 * or field, and lets one Engine.Frame run their start-up. After that it calls the menu's methods
 * directly rather than sending input. A pick hovers and then clicks a button found by its index
 * name, so a closed item can still be hovered for its hint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The skin menu of the building scene: an open hat or skin is picked, saved and worn (again after a restart); a
// closed one is refused. The tutorial's end opens hat 9 at the next load.
public class SkinsTests : PlayerTest
{
    [Fact]
    public void OpenHatAndSkinArePickedSavedAndWornClosedOnesAreNot()
    {
        // Left-over singletons from an earlier test would keep the old objects, so they are
        // cleared before the new managers are made.
        foreach (var (type, field) in new[] { (typeof(SkinManager), "m_instance"), (typeof(HelmetManager), "m_instanceSingleton"),
            (typeof(GUIManager), "m_instance"), (typeof(MyInputManager), "m_instance") })
            Scene.SetStatic(type, field, null);
        // A fresh GameData and a load start the save from its defaults. The achievement is then
        // completed, and the second load is the load at which hat 9 opens.
        GameSave.gameData = new GameData();
        GameSave.Load();
        GameSave.OpenSteamAchievement(GameSave.A_TUTORIAL_COMPLETED, 0, 0, true, true);
        GameSave.Load();

        // What building_scene_new holds: input, the grid, the dummy (its head wears the hat), the door, the managers.
        Scene.Obj("MyInputManager", typeof(MyInputManager));
        Scene.Obj("ControllerMouse", typeof(Image), typeof(ControllerMouse));
        Scene.Obj("Canvas");
        var grid = Scene.Obj("PlacementGrid", typeof(PlacementGrid)).GetComponent<PlacementGrid>();
        // The grid only has to exist for Game to hold it, so its own updates are switched off.
        grid.enabled = false;
        var dummy = new GameObject("Ragdoll");
        // The dummy stays inactive so that its components wait until the head, body and Ragdoll
        // fields are in place.
        dummy.SetActive(false);
        GameObject head = Scene.Child(dummy, "head", typeof(RagdollPart), typeof(SkinSwitcher));
        Scene.Child(dummy, "body/body0/number", typeof(TextMesh));
        SpriteRenderer hat = Scene.Child(head, "helmet/staticHelmet", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // The head is given to the Ragdoll both as its head and as its only live part, which is
        // the part the hat and skin are worn on.
        var ragdoll = dummy.AddComponent<Ragdoll>().Set("m_head", head.GetComponent<RagdollPart>())
            .Set("m_arrNotDeadPartOfRagdoll", new List<RagdollPart> { head.GetComponent<RagdollPart>() });
        var game = Scene.Obj("Game", typeof(Game)).GetComponent<Game>();
        game.enabled = false;
        game.Set("p_grid", grid).Set("m_ragdollScript", ragdoll);
        // Game is disabled and registered by hand, so the managers reach it through its static
        // instance without its Start running.
        Scene.SetStatic(typeof(Game), "_instance", game);
        Scene.Child(Scene.Obj("GameBackground"), "door/holder/border/body/GameObject/helmetDrop");

        var hats = new List<Sprite>();
        // Ten sprites give hat indexes 0 to 9, so hat 9 is the last one.
        for (int i = 0; i < 10; i++) hats.Add(Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero));
        Scene.Obj("HelmetManager", typeof(HelmetManager)).GetComponent<HelmetManager>().Set("m_helmetsPref", hats);
        var skins = new List<Skin>();
        // Each skin's type is its list index cast to SkinEnum, so index 3 is the one the later
        // Zombi checks read as 3.
        for (int i = 0; i < 4; i++) skins.Add(Scene.Obj("skin" + i, typeof(Skin)).GetComponent<Skin>().Set("m_type", (SkinEnum)i));
        var popup = new GameObject("open_skin", typeof(Animator));
        popup.SetActive(false);
        Scene.Obj("SkinManager", typeof(SkinManager)).GetComponent<SkinManager>().Set("m_skins", skins).Set("m_openSkinPref", popup);

        // The skin menu: a hidden panel of hats and skins (buttons named by their index), two category tabs and a hint.
        GameObject menu = Scene.Obj("SkinMenu", typeof(SkinMenu));
        // The menu gets a sprite for the selected mark, and hat 0's sprite serves for it.
        menu.GetComponent<SkinMenu>().Set("m_skinSelectedSpritePref", hats[0]);
        GameObject panel = Scene.Child(menu, "menu", typeof(SkinMenuControllerInput));
        panel.SetActive(false);
        foreach (string p in new[] { "bot/ok", "bot/okController", "categories/helmets/selection", "categories/skins/selection" }) Scene.Child(panel, p);
        foreach (string p in new[] { "hint", "categories/helmets/text", "categories/skins/text" }) Scene.Child(panel, p, typeof(Text));
        for (int i = 0; i < 10; i++) Scene.Child(panel, "holder/helmets/" + i, typeof(Button), typeof(SkinHelmButton));
        // A skin button sits one level above its "skin" image, which is why the Button goes on the
        // parent.
        for (int i = 0; i < 4; i++) Scene.Child(panel, "holder/skins/" + i + "/skin", typeof(Image)).transform.parent.gameObject.AddComponent<Button>();
        // One frame runs the Awake and Start of everything built so far, which finds the
        // singletons and the named children.
        Engine.Frame();

        SkinMenu.instance.Show();
        Assert.True(panel.activeSelf);
        var pointer = new PointerEventData(null);
        // The hover comes before the click because the menu reads the item from pointerEnter for
        // both the hint and the pick.
        void Pick(string item, bool isHat)
        {
            pointer.pointerEnter = panel.transform.Find("holder/" + (isHat ? "helmets/" : "skins/") + item).gameObject;
            SkinMenu.instance.PointerEnter(pointer);
            if (isHat) SkinMenu.instance.ClickHelmet(pointer); else SkinMenu.instance.ClickSkin(pointer);
        }
        // Hat 9 is open from the tutorial, while hat 4 is closed and refused, so the pick stays on
        // 9.
        Pick("9", true);
        Pick("4", true);
        SkinMenu.instance.ShowSkins();
        // Skin 1 is open and skin 3 is not yet open, so the pick stays on 1 even though hovering 3
        // still shows its hint.
        Pick("1", false);
        Pick("3", false);
        Assert.Equal(Localization.GetText("skin3"), panel.transform.Find("hint").GetComponent<Text>().text);
        // Confirming closes the panel and saves both picks, which the reload below reads back.
        SkinMenu.instance.SelectHelmet();

        Assert.False(panel.activeSelf);
        GameSave.Load();
        Assert.Equal((9, 1), (GameSave.GetCurrentHat(), GameSave.GetCurrentSkin()));
        Assert.Same(hats[9], hat.sprite);
        Assert.Same(skins[1], head.GetComponent<SkinSwitcher>().Get("m_skin"));

        // A restart: a new SkinManager wears the saved skin on the next dummy.
        Object.Destroy(GameObject.Find("SkinManager"));
        Scene.SetStatic(typeof(SkinManager), "m_instance", null);
        // The worn skin is put back to skin 0 first, so the check below can only pass if the new
        // manager puts skin 1 on again.
        head.GetComponent<SkinSwitcher>().SetSkin(skins[0]);
        Scene.Obj("SkinManager", typeof(SkinManager)).GetComponent<SkinManager>().Set("m_skins", skins).Set("m_openSkinPref", popup);
        // The new manager needs its start-up frame before SetCurrentSkin can use it.
        Engine.Frame();
        SkinManager.instance.SetCurrentSkin(false);
        Assert.Same(skins[1], head.GetComponent<SkinSwitcher>().Get("m_skin"));

        // Half of the achievements open the Zombi skin (TotalAchievementsProgress): it is saved, announced and can be worn.
        SkinManager.instance.OpenSkin(SkinEnum.Zombi);
        // Opening the skin saves it by its index, and 3 is Zombi's index.
        Assert.Contains(3, GameSave.GetOpenSkins());
        Assert.NotNull(GameObject.Find("Canvas").transform.Find("open_skin(Clone)"));
        SkinMenu.instance.Show();
        SkinMenu.instance.ShowSkins();
        Pick("3", false);
        SkinMenu.instance.SelectHelmet();
        Assert.Equal(SkinEnum.Zombi, SkinManager.instance.skinType);
        // Running a little over two seconds lets the announcement popup remove itself.
        Engine.Run(2.1f);
        Assert.Null(GameObject.Find("Canvas").transform.Find("open_skin(Clone)"));
    }

    // An open hat isn't opened (saved, announced) twice; an achievement with a count is recorded at its goal only.
    [Fact]
    public void AnOpenHatIsNotOpenedTwiceAndACountedAchievementWaitsForItsGoal()
    {
        // The save is loaded here so this test starts from the default open hats, which are just
        // hat 0.
        GameSave.Load();
        Transform canvas = Scene.Obj("Canvas").transform;
        var popup = new GameObject("open_hat", typeof(Animator));
        popup.SetActive(false);
        Scene.Obj("HelmetManager", typeof(HelmetManager)).GetComponent<HelmetManager>().Set("m_openHatPref", popup);
        Engine.Frame();
        HelmetManager.instance.OpenHelmet(5);
        // A second open of the same hat must neither add a duplicate to the save nor make a second
        // popup.
        HelmetManager.instance.OpenHelmet(5);
        GameSave.Load();
        Assert.Equal(new List<int> { 0, 5 }, GameSave.GetOpenHats());
        // The Canvas has no other children, so a count of 1 means that only one popup was made.
        Assert.Equal(1, canvas.childCount);

        // With a count of 59 against a goal of 60 nothing is recorded, and 60 of 60 records it.
        GameSave.OpenSteamAchievement(2, 59, 60, false, true);
        Assert.False(GameSave.gameData.m_completedSteamAchievements[2]);
        GameSave.OpenSteamAchievement(2, 60, 60, false, true);
        Assert.True(GameSave.gameData.m_completedSteamAchievements[2]);
    }
}
