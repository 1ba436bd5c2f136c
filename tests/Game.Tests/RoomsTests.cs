/*
 * Assembles the Lab building scene by hand, with two weapon prefabs costing $10 and $20 and a
 * starting balance of $100. The room is built with PlacementGrid.CreateObject, saved through
 * SaveRoomGUI, found in the LoadRoomGUI list and loaded back. Each step is checked against the
 * dollars and the grid's contents. Scene components are disabled so that only the calls the test
 * makes run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// A Lab room is saved under a name from the pause menu (with its picture), listed, loaded back with the same
// weapons and cost, refused when the player can't afford it, and deleted.
public class RoomsTests : PlayerTest
{
    [Fact]
    public void RoomIsSavedListedLoadedBackAndDeletedAndAnUnaffordableOneIsNotLoadable()
    {
        // The mode, the saved tutorial step and the build state are set before any component reads
        // them.
        Scene.SetStatic(typeof(GameMode), "m_mode", GameMode.M_LAB_STORY);
        GameSave.Load();
        GameSave.gameData.m_tutorialProgress = 8;
        Game.state = "build";
        // Sets $100 and no €; every dollar check below starts from here.
        PlayerMoney.LoadMoney(100, 0);
        WeaponsCounter.Init();
        WeaponsCounter.ResetCounters();

        // What building_scene_new holds, joined as Game.Start and GUIManager.Init join it.
        Scene.Obj("MyInputManager", typeof(MyInputManager));
        Scene.Obj("EventSystem", typeof(EventSystem));
        // The screenshot camera renders into a 64×36 texture, and its picture is saved next to the
        // room as trap.png.
        GameObject shot = Scene.Obj("ScreenshotCamera", typeof(Camera), typeof(ScreenshotCamera));
        shot.GetComponent<ScreenshotCamera>().Set("m_camera", shot.GetComponent<Camera>()).Set("m_renderTexture", new RenderTexture(64, 36, 24));
        // There is one slot per weapon type, 77 in all, but only types 0 and 5 get a prefab; their
        // holder is inactive so the prefabs stay inert templates.
        var prefabs = new GameObject[77];
        var holder = new GameObject("prefabs");
        holder.SetActive(false);
        foreach (int type in new[] { 0, 5 })
        {
            prefabs[type] = Scene.Child(holder, "w" + type, typeof(BaseWeapon), typeof(GridElement), typeof(BoxCollider2D));
            Scene.Child(prefabs[type], "quad");
            Scene.Child(prefabs[type], "radius_renderer");
        }
        // Type 0 costs $10 and type 5 costs $20; placement modes stay all 0.
        var costs = new int[77];
        costs[0] = 10;
        costs[5] = 20;
        var grid = Scene.Obj("PlacementGrid", typeof(PlacementGrid)).GetComponent<PlacementGrid>()
            .Set("m_weaponsPrefabs", prefabs).Set("m_weaponsCost", costs).Set("m_placementModes", new int[77]);
        // Grid, Game and SpeedGameGUI are disabled so their own updates do not run, and their
        // static instances point to them as the scene would.
        grid.enabled = false;
        var game = Scene.Obj("Game", typeof(Game)).GetComponent<Game>();
        game.enabled = false;
        game.Set("p_grid", grid);
        Scene.SetStatic(typeof(Game), "_instance", game);
        var speed = Scene.Obj("SpeedGameGUI", typeof(SpeedGameGUI)).GetComponent<SpeedGameGUI>();
        speed.enabled = false;
        Scene.SetStatic(typeof(SpeedGameGUI), "m_instance", speed);

        GameObject canvas = Scene.Obj("Canvas", typeof(GUIManager), typeof(PauseMenu));
        GameObject gui = Scene.Child(canvas, "gui");
        gui.SetActive(false);
        var fx = Scene.Child(gui, "fx", typeof(Animator), typeof(StartGameButton)).GetComponent<Animator>();
        GameObject building = Scene.Child(gui, "BuildingGUI", typeof(BuildingGUI)), ingame = Scene.Child(gui, "IngameGUI", typeof(IngameGUI));
        building.GetComponent<BuildingGUI>().Set("m_startGameAnim", fx);
        ingame.GetComponent<IngameGUI>().Set("m_stopButtonAnim", fx);
        GUIManager guiManager = canvas.GetComponent<GUIManager>().Set("m_buildingGUI", building).Set("m_ingameGUI", ingame)
            .Set("m_upgradesGUI", Scene.Child(gui, "UpgradesGUI", typeof(UpgradesGUI)));
        Scene.SetStatic(typeof(GUIManager), "m_instance", guiManager);

        // The pause menu's save and load panels; PauseMenu's fields as its Start keeps them.
        GameObject save = Scene.Child(canvas, "SaveRoomGUI"), load = Scene.Child(canvas, "LoadRoomGUI");
        save.SetActive(false);
        load.SetActive(false);
        save.AddComponent<SaveRoomGUI>();
        load.AddComponent<LoadRoomGUI>();
        Scene.Child(save, "room_info/room_name", typeof(InputField));
        foreach (string p in new[] { "room_info/room_name/text", "caption", "room_info/save/Text", "back/Text" }) Scene.Child(save, p, typeof(Text));
        foreach (string p in new[] { "weapons_check_lab", "upgrades_check_lab", "weapons_check_dungeon", "upgrades_check_dungeon" })
            Scene.Child(load, "room_info/" + p, typeof(WeaponsChecker));
        Scene.Child(load, "room_info/load", typeof(Button));
        foreach (string p in new[] { "room_info/load/money_info", "room_info/load/Text", "room_info/delete/Text", "room_info/name", "room_info/cost_dollars",
            "room_info/need_weapons", "room_info/need_upgrades", "caption", "share_menu/back/Text", "back/Text" }) Scene.Child(load, p, typeof(Text));
        foreach (string p in new[] { "rooms_list/panel/list", "room_info/lab_weapons", "room_info/dungeon_weapons" }) Scene.Child(load, p);
        Scene.Child(load, "room_info/image", typeof(Image));
        GameObject button = Scene.Child(holder, "room", typeof(Button), typeof(RoomSelectButton));
        Scene.Child(button, "text", typeof(Text));
        // Each listed room becomes a copy of this button, whose "text" child shows the room name.
        load.GetComponent<LoadRoomGUI>().m_roomButtonPrefab_mobile = button;
        GameObject doors = Scene.Child(canvas, "doors", typeof(Animator));
        GameObject cam = Scene.Obj("Main Camera", typeof(MainCamera));
        cam.GetComponent<MainCamera>().enabled = false;
        var pause = canvas.GetComponent<PauseMenu>().Set("m_saveMenu", save).Set("m_loadMenu", load).Set("m_doors", doors)
            .Set("m_doorsAnimator", doors.GetComponent<Animator>()).Set("m_cam", cam.GetComponent<MainCamera>()).Set("m_grid", grid)
            .Set("m_menuButtons", Scene.Child(doors, "mainMenuButtons"));
        pause.enabled = false;
        Engine.Frame();

        pause.ShowSaveRoomMenu();
        Engine.Frame();
        // The two placements cost 10 + 20, taking the balance from $100 to $70.
        grid.CreateObject(0, Quaternion.identity, new Vector3(-2, -4.55f, 0), false);
        grid.CreateObject(5, Quaternion.Euler(0, 0, 90), new Vector3(3, 2, 0), false);
        Assert.Equal(70, PlayerMoney.GetDollars());
        // Takes a snapshot of each placed object's type, position and rotation, to compare after
        // the load.
        object Room() => grid.GetObjects().Select(o => (o.GetComponent<GridElement>().GetWeaponType(), o.transform.position, o.transform.rotation)).ToList();
        object built = Room();
        save.transform.Find("room_info/room_name/text").GetComponent<Text>().text = "trap";
        save.GetComponent<SaveRoomGUI>().SaveRoom();
        // Saving closes the save panel and writes the picture into the data folder that PlayerTest
        // set up.
        Assert.False(save.activeSelf);
        Assert.True(File.Exists(Path.Combine(dataPath, "trap.png")));

        // Clearing the grid refunds both weapons, bringing the balance back to $100.
        grid.DoCLearAll();
        Assert.Equal(100, PlayerMoney.GetDollars());
        pause.ShowLoadRoomMenu();
        T At<T>(string path) => load.transform.Find(path).GetComponent<T>();
        Transform list = load.transform.Find("rooms_list/panel/list");
        Assert.Equal("trap", list.GetChild(0).Find("text").GetComponent<Text>().text);
        list.GetChild(0).GetComponent<RoomSelectButton>().OnClick();
        // The room's cost is the sum of its weapons, 10 + 20 = $30.
        Assert.Equal("$30", At<Text>("room_info/cost_dollars").text);
        Assert.NotNull(At<Image>("room_info/image").sprite);
        Assert.True(At<Button>("room_info/load").interactable);
        // Loading rebuilds the same objects and charges the $30 again, leaving $70.
        load.GetComponent<LoadRoomGUI>().LoadSelectedRoom();
        Assert.Equal(built, Room());
        Assert.Equal(70, PlayerMoney.GetDollars());

        grid.DoCLearAll();
        // The balance drops from $100 to $20 against a $30 room, so the load button is disabled
        // and the shortfall is shown as "- $10".
        PlayerMoney.IncDollars(-80);
        list.GetChild(0).GetComponent<RoomSelectButton>().OnClick();
        Assert.False(At<Button>("room_info/load").interactable);
        Assert.Equal("- $10", At<Text>("room_info/load/money_info").text);

        // Deleting removes the room from the list and every trap.* file from the data folder.
        load.GetComponent<LoadRoomGUI>().DeleteSelectedRoom();
        Assert.Empty(GameSave.GetRoomsList());
        Assert.Empty(Directory.GetFiles(dataPath, "trap.*"));
    }
}
