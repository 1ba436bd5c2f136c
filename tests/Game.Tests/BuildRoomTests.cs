using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Building a trap room in the Lab: a weapon is bought, carried by the mouse and placed on a free cell of a zone it
// may stand in; it is sold back, cleared by a clear zone, saved for the mode and loaded back on the same cells.
public class BuildRoomTests : PlayerTest
{
    /// <summary>
    /// Weapon ids, used as indexes into the 77-long prefab, cost and zone arrays.
    /// </summary>
    const int MINE = 0, BLOCK = 11, SAW_NODE = 51;

    // What building_scene_new holds for building, joined as Game.Start joins it: the camera, the input singletons, the
    // canvas, the grid with its weapon prefabs (Inspector arrays), Game holding the grid, and the money.
    static PlacementGrid Room(int dollars)
    {
        Scene.SetStatic(typeof(GameMode), "m_mode", 1);
        GameSave.Load();
        GameSave.gameData.m_tutorialProgress = 8;
        Game.state = "build";
        PlayerMoney.LoadMoney(dollars, 0);
        WeaponsCounter.Init();
        WeaponsCounter.ResetCounters();

        Scene.Obj("Main Camera", typeof(Camera)).tag = "MainCamera";
        // A half-height of 5.4 makes the 1080-px screen 10.8 units tall, so 100 px make one unit,
        // the scale Click uses.
        Camera.main.orthographicSize = 5.4f;
        Scene.Obj("MyInputManager", typeof(MyInputManager));
        Scene.Obj("ControllerMouse", typeof(Image), typeof(ControllerMouse));
        Scene.Obj("ControllerIcons", typeof(ControllerIcons));

        GameObject canvas = Scene.Obj("Canvas", typeof(GUIManager));
        GameObject upgrades = Scene.Child(canvas, "UpgradesGUI_holder/UpgradesGUI_mobile");
        upgrades.SetActive(false);
        upgrades.AddComponent<UpgradesGUI>();
        Scene.Child(canvas, "weapon_price/Text", typeof(Text));
        GameObject building = Scene.Child(canvas, "BuildingGUI_holder/BuildingGUI_mobile", typeof(BuildingGUI));
        GUIManager gui = canvas.GetComponent<GUIManager>().Set("m_upgradesGUI", upgrades)
            .Set("m_buildingGUI", building).Set("m_weaponPrice", canvas.transform.Find("weapon_price").gameObject);

        // There are 77 slots, one per weapon id. Only the mine, the block and the saw node are
        // filled, and the rest stay null.
        var prefabs = new GameObject[77];
        var prefabHolder = new GameObject("prefabs");
        prefabHolder.SetActive(false);
        prefabs[MINE] = Weapon(prefabHolder, "mine", typeof(Mine), 10, "particleCollider", "mineCenter", "mine_holder", "forOutline/center", "forOutline/wall");
        prefabs[BLOCK] = Weapon(prefabHolder, "block", typeof(Block), 20, "left_placement", "right_placement", "top_placement", "bottom_placement", "box/kub_eye_blue", "box/Kub_Light");
        prefabs[BLOCK].transform.Find("box").gameObject.AddComponent<Animator>();
        prefabs[SAW_NODE] = Weapon(prefabHolder, "saw_node", typeof(SawPathNodePlacer), 10, "fake_img");
        prefabs[SAW_NODE].transform.Find("radius_renderer").localPosition = new Vector3(0.25f, -0.25f, 0);
        Scene.Child(prefabs[SAW_NODE], "number", typeof(TextMesh), typeof(MeshRenderer));
        var costs = new int[77];
        costs[MINE] = 10;
        costs[BLOCK] = 15;
        costs[SAW_NODE] = 5;
        var modes = new int[77];
        // The mine's zones (1 | 4) let it stand on the floor and the left wall but not in the
        // center. The block and the saw node take 2, and the block is placed at (3, 0).
        modes[MINE] = 1 | 4;
        modes[BLOCK] = modes[SAW_NODE] = 2;
        PlacementGrid grid = Scene.Obj("PlacementGrid", typeof(PlacementGrid)).GetComponent<PlacementGrid>()
            .Set("m_weaponsPrefabs", prefabs).Set("m_weaponsCost", costs).Set("m_placementModes", modes)
            .Set("m_goldenBackPref", Scene.Child(prefabHolder, "gold_back"));

        var game = Scene.Obj("Game", typeof(Game)).GetComponent<Game>();
        game.enabled = false;
        Scene.SetStatic(typeof(Game), "_instance", game);
        game.Set("p_grid", grid).Set("m_guiManager", gui);
        grid.Initialise();
        building.GetComponent<BuildingGUI>().Set("p_grid", grid).Set("m_clearZonesPanel", Scene.Child(building, "ClearZonesPanel"))
            .Set("m_clearAnim", Scene.Child(building, "_ClearZones", typeof(Animator)).GetComponent<Animator>());
        Engine.Frame();
        return grid;
    }

    static GameObject Weapon(GameObject holder, string name, Type type, int size, params string[] children)
    {
        GameObject w = Scene.Child(holder, name, type, typeof(GridElement), typeof(BoxCollider2D));
        w.GetComponent<GridElement>().sizeX = w.GetComponent<GridElement>().sizeY = size;
        Scene.Child(w, "quad", typeof(SpriteRenderer));
        Scene.Child(w, "radius_renderer", typeof(RadiusRenderer));
        Scene.Child(w, "selection_renderer");
        foreach (string c in children) Scene.Child(w, c);
        return w;
    }

    // The mouse goes to the world point (x, y) of the 1920x1080 screen, then the button is clicked.
    static void Click(float x, float y, KeyCode button = KeyCode.Mouse0)
    {
        // For example, (-9.3, 0) is the pixel (30, 540).
        Input.mousePosition = new Vector3(960 + 100 * x, 540 + 100 * y);
        // The mouse moves a frame before the press, so the press lands where the carried weapon
        // already stands.
        Engine.Frame();
        Input.Press(button);
        Engine.Frame();
        Input.Release(button);
    }

    // Where the placed weapons stand: position and zone.
    static (Vector3, int)[] Cells(PlacementGrid grid)
    {
        return grid.GetObjects().Select(o => (o.transform.position, o.GetComponent<GridElement>().GetMyPlacement())).ToArray();
    }

    [Fact]
    public void WeaponsBoughtPlacedSoldClearedSavedAndLoadedBack()
    {
        PlacementGrid grid = Room(100);
        grid.CreateObjectInMousePos(MINE);
        Assert.Equal(90, PlayerMoney.GetDollars());
        Click(0, -4.3f);
        Click(-9.3f, 0);
        Click(-9.3f, 0, KeyCode.Mouse0 + 1); // the next mine, in the mouse, is sold back
        // Three mines at $10 were bought (two placed and one in the mouse), and the one in the
        // mouse was sold back: 100 - 30 + 10 = 80.
        Assert.Equal(80, PlayerMoney.GetDollars());
        Assert.False(grid.IsCurrObjectExist());
        (Vector3, int)[] cells = Cells(grid);
        // Clicks are snapped to cells: (0, -4.3) gives the floor cell at (-0.25, -4.55), and
        // (-9.3, 0) gives the left wall's cell at (-9.6, 0.25).
        Assert.Equal(new[] { (new Vector3(-0.25f, -4.55f, 0), GridElement.PLACEMENT_FLOOR), (new Vector3(-9.6f, 0.25f, 0), GridElement.PLACEMENT_L_WALL) }, cells);
        // The reload below builds from this save; the clear that follows is never saved.
        grid.SaveObjectsAccordingToGameMode();

        GameObject clear = Scene.Obj("ClearScreen", typeof(ClearScreen));
        Scene.Child(clear, "clear_line");
        Scene.Child(clear, "ClearPlane", typeof(MeshRenderer), typeof(ClearPlane));
        Scene.Child(clear, "Clear Camera", typeof(Camera), typeof(ClearCamera));
        Engine.Frame();
        Game.instance.guiManager.GetBuildingGUI().ShowClearZones();
        clear.GetComponent<ClearScreen>().Clear(ClearScreen.CLEAR_FLOOR);
        Engine.Run(1f);
        Assert.Equal(new[] { cells[1] }, Cells(grid));
        // The floor mine goes and its $10 comes back: 80 + 10.
        Assert.Equal(90, PlayerMoney.GetDollars());

        Engine.Reset();
        grid = Room(100);
        // A new Room with $100, where the two saved mines are paid for again: 100 - 20 = 80.
        Assert.True(GameSave.LoadRoom(GameSave.GetLabRoomFileName()));
        Engine.Frame();
        Assert.Equal(cells, Cells(grid));
        Assert.Equal(80, PlayerMoney.GetDollars());
    }

    [Fact]
    public void TakenCellForbiddenZoneCapAndEmptyPurseAreRefused()
    {
        PlacementGrid grid = Room(25);
        grid.CreateObjectInMousePos(MINE);
        Click(0, -4.3f);
        Click(0, -4.3f); // the cell is taken
        Click(0, 0); // a mine may not stand in the center
        Assert.Single(grid.GetObjects());
        Assert.True(grid.IsCurrObjectExist());
        Click(0, 0, KeyCode.Mouse0 + 1);
        // 25 - $10 for the placed mine - $10 for the next one + $10 when it is sold back.
        Assert.Equal(15, PlayerMoney.GetDollars());

        grid.CreateObjectInMousePos(BLOCK);
        Click(3, 0);
        // 15 - $15 for the block leaves $0.
        Assert.Equal(2, grid.GetObjects().Count);
        Assert.Equal(0, WeaponsCounter.GetWeaponRemaining(BLOCK));
        grid.CreateObjectInMousePos(BLOCK); // one block at most
        Assert.False(grid.IsCurrObjectExist());
        grid.CreateObjectInMousePos(MINE); // no money left
        Assert.False(grid.IsCurrObjectExist());
        Assert.Equal(0, PlayerMoney.GetDollars());

        Click(3, 0); // the block is picked up and deleted
        Click(3, 0, KeyCode.Mouse0 + 1);
        Assert.Single(grid.GetObjects());
        // The block's $15 comes back and its count returns to 1.
        Assert.Equal(15, PlayerMoney.GetDollars());
        Assert.Equal(1, WeaponsCounter.GetWeaponRemaining(BLOCK));
    }

    // The saw tiles of the scene: SawTilesManager with its tile prefab, and the canvas's grids the path nodes switch.
    static void SawTiles()
    {
        var holder = new GameObject("prefabs");
        holder.SetActive(false);
        GameObject img = Scene.Child(holder, "tile_img", typeof(SawTileImg));
        Scene.Child(img, "img", typeof(SpriteRenderer));
        img.GetComponent<SawTileImg>().m_sprites = new List<Sprite> { null };
        GameObject tile = Scene.Child(holder, "tile", typeof(SawTile));
        // Every GameObject field of SawTile points at the same tile image prefab.
        foreach (FieldInfo f in typeof(SawTile).GetFields()) if (f.FieldType == typeof(GameObject)) f.SetValue(tile.GetComponent<SawTile>(), img);
        Scene.Child(tile, "dbg_nodeId");
        Scene.Child(tile, "path_nodeId", typeof(TextMesh), typeof(MeshRenderer));
        Scene.Obj("SawTilesManager", typeof(SawTilesManager)).GetComponent<SawTilesManager>().Set("m_tilePrefab", tile);
        GameObject canvas = GameObject.Find("Canvas");
        canvas.GetComponent<GUIManager>().Set("m_normal_grid", Scene.Child(canvas, "normal_grid")).Set("m_tiles_grid", Scene.Child(canvas, "tiles_grid"));
        Scene.SetStatic(typeof(GUIManager), "m_instance", canvas.GetComponent<GUIManager>());
        Engine.Frame();
    }

    static Vector3[] PlacedTiles()
    {
        return SawTilesManager.instance.GetComponentsInChildren<SawTile>().Where(t => t.placed).Select(t => t.transform.position).ToArray();
    }

    [Fact]
    public void SawPathTilesAreBoughtOnlyWhenPaidLaidAgainOnLoadAndGoWithTheirNode()
    {
        PlacementGrid grid = Room(200);
        SawTiles();
        grid.CreateObjectInMousePos(SAW_NODE);
        Click(0.25f, -0.25f);
        Click(2.25f, -0.25f);
        Click(2.25f, 1.75f);
        // Three nodes are placed, and the fourth, in the mouse, is sold back.
        Click(0, 0, KeyCode.Mouse0 + 1);
        Vector3[] tiles = PlacedTiles();
        Assert.Equal(9, tiles.Length);
        Assert.Equal(200 - 3 * 5 - 9 * 10, PlayerMoney.GetDollars());
        grid.SaveObjectsAccordingToGameMode();

        Engine.Reset();
        grid = Room(200);
        SawTiles();
        GameSave.LoadRoom(GameSave.GetLabRoomFileName());
        Engine.Frame();
        Assert.Equal(tiles, PlacedTiles());
        // 200 - 3 nodes × $5 - 9 tiles × $10 = 95, the same as before the reload.
        Assert.Equal(95, PlayerMoney.GetDollars());

        Click(2.25f, -0.25f); // the middle node is picked up and deleted: its two paths go and their tiles are paid back
        Click(2.25f, -0.25f, KeyCode.Mouse0 + 1);
        Assert.Empty(PlacedTiles());
        Assert.Equal(95 + 5 + 9 * 10, PlayerMoney.GetDollars());
        PlayerMoney.LoadMoney(19, 0); // a path the player can't pay for is refused: its node goes back, no $ is spent
        grid.CreateObjectInMousePos(SAW_NODE);
        Click(0.25f, 1.75f);
        Click(0, 0, KeyCode.Mouse0 + 1);
        Engine.Frame();
        // The node at (0.25, 1.75) is refused with its path: the $19 stays, the two end nodes
        // stand and no tile is laid.
        Assert.Equal((19, 2, 0), (PlayerMoney.GetDollars(), grid.GetObjects().Count, PlacedTiles().Length));
        PlayerMoney.LoadMoney(100, 0);
        grid.CreateObjectInMousePos(SAW_NODE); // a new node is numbered after the highest
        Click(0.25f, 1.75f);
        Assert.Equal(100 - 5 - 5 * 10 - 5, PlayerMoney.GetDollars()); // and the next node, in the mouse
        // Ids 1 and 3 remain after node 2 went. The new node is 4, not the freed 2, and the node
        // in the mouse is not among GetObjects.
        Assert.Equal(new[] { 1, 3, 4 }, grid.GetObjects().Select(o => o.GetComponent<SawPathNodePlacer>().id));
    }
}
