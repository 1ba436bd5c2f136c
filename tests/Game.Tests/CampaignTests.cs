using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Lab/Dungeon campaign, Sandbox, Desert records, Master: each mode entered as the main menu leaves it (the
// save on disk, GameMode's mode) into building_scene_new, which the test builds; Game.Start joins it on the first frame.
// A round goes as the game runs it: the door's animation event makes the dummy, Start loads game_scene (whose
// StartGameScript the test puts there), bullets hit the parts as physics delivers them, Stop clears the screen.
public class CampaignTests : PlayerTest
{
    Game m_game;
    Dictionary<string, GameObject> m_scene;

    // "a/{b,c}/d:X+Y" is a/b/d and a/c/d with components X and Y; "!" at the end leaves the object inactive
    static IEnumerable<string> Expand(string s)
    {
        // i is the first '{'. j walks to the '}' that closes it, and from marks where the current
        // alternative starts.
        int i = s.IndexOf('{'), j = i, depth = 0, from = i + 1;
        if (i < 0) { yield return s; yield break; }
        var alternatives = new List<string>();
        // Every '{' must be closed. Without its '}', j runs past the end of s and the indexer
        // throws.
        for (; ; j++)
        {
            if (s[j] == '{') depth++;
            else if (s[j] == '}' && --depth == 0) break;
            else if (s[j] == ',' && depth == 1) { alternatives.Add(s.Substring(from, j - from)); from = j + 1; }
        }
        alternatives.Add(s.Substring(from, j - from));
        // Each alternative takes the group's place and the result is expanded again, so later
        // groups multiply: "{a,b}{1,2}" gives a1, a2, b1 and b2. An empty alternative leaves the
        // prefix alone, so "x{,:Y}" gives x and x:Y.
        foreach (string a in alternatives) foreach (string e in Expand(s.Substring(0, i) + a + s.Substring(j + 1))) yield return e;
    }

    // The scene's roots, made whole before any Awake runs, as a scene loads; they outlive game_scene's load (in the
    // game the managers keep themselves and what they hold)
    static Dictionary<string, GameObject> Build(IEnumerable<string> specs)
    {
        var roots = new Dictionary<string, GameObject>();
        var components = new List<(GameObject, string)>();
        foreach (string s in specs.SelectMany(Expand))
        {
            // The '!' is cut off before the split, so "a/b:X!" still adds X to a/b. The path
            // splits only once, into the root and the rest, and Scene.Child makes the rest as a
            // whole.
            string[] p = s.TrimEnd('!').Split(':'), path = p[0].Split(new[] { '/' }, 2);
            // Roots are made inactive, so no Awake runs while children and components are still
            // being added.
            if (!roots.TryGetValue(path[0], out GameObject root)) (roots[path[0]] = root = Scene.Obj(path[0])).SetActive(false);
            GameObject g = path.Length > 1 ? Scene.Child(root, path[1]) : root;
            if (p.Length > 1) components.Add((g, p[1]));
            if (s.EndsWith("!")) g.SetActive(false);
        }
        // Components are added only once every object exists, so an Awake that looks up a child by
        // path finds it.
        foreach (var (g, names) in components)
            foreach (string n in names.Split('+')) g.AddComponent(typeof(Game).Assembly.GetType(n) ?? typeof(Text).Assembly.GetType("UnityEngine." + n) ?? typeof(Text).Assembly.GetType("UnityEngine.UI." + n));
        // "assets" stays inactive, and its objects are kept as prefabs; every root outlives
        // game_scene's load.
        foreach (var (name, root) in roots) { UnityEngine.Object.DontDestroyOnLoad(root); root.SetActive(name != "assets"); }
        return roots;
    }

    /// <summary>
    /// UG expands to both UpgradesGUI_holder and UpgradesDungeonGUI_holder.
    /// </summary>
    const string C = "Canvas/", BG = C + "BaseGUI_holder/BaseGUI_mobile", BU = C + "BuildingGUI_holder/BuildingGUI_mobile",
        HG = C + "HealthGUI_holder/HealthGUI_mobile", UG = C + "{UpgradesGUI_holder,UpgradesDungeonGUI_holder}/UpgradesGUI_mobile",
        DG = C + "DamageGUI", DOOR = "GameBackground/door/holder/border", PART = "assets/ragdoll/{head,body/body{0,1,2},leg{L,R}/leg{L,R}{0,1},arm{L,R}/arm{L,R}{0,1}}";

    // building_scene_new and the prefabs its Inspector fields hold; Game comes last so that the others have started
    static readonly string[] BuildingScene = {
        "MyInputManager:MyInputManager", "ControllerMouse:Image+ControllerMouse", "FullStartsManager:FullStartsManager", "FullStartsManager/countStarts/count:TextMesh",
        "SkinManager:SkinManager", "HelmetManager:HelmetManager", "ControllerIcons:ControllerIcons", "GravityManager:GravityManager",
        "PlayerMoney:PlayerMoney", "PlacementGrid:PlacementGrid", "Main Camera:Camera",
        "{DamagesManager:DamagesManager,FatalityManager:FatalityManager,WeaponsHideManager:WeaponsHideManager,DecalManager:DecalManager}",
        "DecalManager/{blood_holder,shock_holder}", "Managers:TeleportManager+RocketBulletManager+CrossbowBoltManager",
        "ZeroGEffect:ZeroGEffect+ParticleSystem+AudioSource", "GravityEffect:GravityEffect+ParticleSystem+AudioSource", "VodooEffect:VodooEffect+AudioSource",
        "ClearScreen:ClearScreen", "ClearScreen/{clear_line,ClearPlane:ClearPlane+MeshRenderer,Clear Camera:ClearCamera+Camera}",
        "MaskManager:MaskManager", "MaskManager/{{backForSpike,deculForMask}:MeshRenderer+MeshFilter+MeshQuad,MaskCamera:Camera,DecalCamera:Camera,centerMaskDesert}",
        "PoolManager:PoolManager", "PoolManager/{text,decals}:Pool",
        "Canvas:RectTransform+Canvas+GUIManager+GIFPreviewGUI", C + "combo:Combo+Animator+AudioSource", C + "combo/{Text,boltText}:Text",
        C + "{weapon_price/Text:Text,normal_grid,tiles_grid,tutorial_holder,back:RectTransform,sandbox_open:Animator,ColdweaponalityMobileInputs:ColdweaponalityMobileInputs+Animator}",
        C + "TotalAchievementsProgress_holder:RectTransform", C + "TotalAchievementsProgress_holder/TotalAchievementsProgress_{pc,mobile:TotalAchievementsProgress}",
        C + "HandModeWeaponsGUI_holder/HandModeWeaponsGUI_mobile:HandModeWeaponsGUI!",
        C + "HandModeWeaponsGUI_holder/HandModeWeaponsGUI_mobile/{water_level:Slider,{formations,water_level}_avaible:Animator,{weapons/gold_weapons,weapons/name,water_level/water_level_text,formations/formation_text}:Text}",
        C + "{BaseGUI_holder/BaseGUI,BaseBg/BaseBg,BuildingGUI_holder/BuildingGUI,SpeedGameGUI_holder/SpeedGameGUI,IngameGUI_holder/IngameGUI,UpgradesGUI_holder/UpgradesGUI,UpgradesDungeonGUI_holder/UpgradesGUI,doors_holder/doors,HealthGUI_holder/HealthGUI}_pc",
        C + "{BaseGUI_holder:MasterWeaponIconManager,BaseGUI_holder/BaseGUI_ipad,BaseBg/BaseBg_mobile,doors_holder/doors_mobile}",
        BG + ":BaseGUI", BG + "/achievement_{1,2,3}{:Animator+GUIAchievement,/{ach_num,caption,description,reward}:Text,/ach_progress,/description2_bg}",
        BG + "/{money:Text+Animator,upgrades:Animator,all_screen_black,all_screen_hit_1,all_screen_hit_2,line_2,sandbox:Text,sandbox/description_bg}",
        BU + ":BuildingGUI+LockWeaponForMobile", BU + "/ClearZonesPanel/Clear_{all,walls,center,ceiling,floor}/Text:Text",
        BU + "/{{b_StartGame_dungeon,b_StartGame}:Animator+StartGameButton,{_ClearZones,CategoryInfo}:Animator,CategoryInfo/name:Text,weapon_selection,WeaponInfo,hand}",
        BU + "/{lab,medieval,sandbox}/{explosives,fireguns,meleeweapons,other,other_2,b_fireguns:Animator+Button,{b_other2,b_exposives,b_meleeweapons,b_other,other/b_block,other/b_teleport}:Button}",
        BU + "/{lab,medieval,sandbox}/other/b_block/count{:Animator,/text:Text}", BU + "/{{medieval/fireguns,sandbox/firegunsMedieval}/{b_dragonFire,b_dragonFrost},{lab,sandbox}/other_2/b_discoBall}:Button",
        BU + "/sandbox/{meleeweapons2,explosivesMedeival,otherMedieval,otherMedieval_2,firegunsMedieval,{b_exposives2,b_meleeweaponsMedival,b_otherMedieval2,b_otherMedieval,b_firegunsMedieval,otherMedieval/b_block,otherMedieval/b_teleport}:Button}",
        C + "SpeedGameGUI_holder/SpeedGameGUI_mobile{:SpeedGameGUI,/{playButton,pauseButton,weaponsL,button{0,1,2,3}:Button}}",
        C + "IngameGUI_holder/IngameGUI_mobile{:IngameGUI,/{b_StopGame_dungeon,b_StopGame}:Animator+StartGameButton}",
        UG + ":UpgradesGUI!", UG + "/{{description/text,description/caption,confirm_reset/Text,confirm_reset/yes/Text,confirm_reset/no/Text,caption/crystals_left_text,caption/text}:Text,description/button,pad_bg,mobile_bg,caption:Animator}",
        UG + "/categories/b_{explosives,fireguns,melee,other}{:Button,/text:Text}",
        C + "UpgradesGUI_holder/UpgradesGUI_mobile/{explosives/{mine,rocket,bombs,barel},fireguns/{crossbow,minigun,firegun,gun,shotgun,laser,gravity,acid,sawgun,frost},melee/{saw,axe,hook,spikes,stake},other/{spring,block,water,lightning,zero_g,monstro,minilaser,disco,deathray,blackhole}}{:WeaponInfoForUpgrade,/button:Button,/progresor}",
        C + "UpgradesDungeonGUI_holder/UpgradesGUI_mobile/{explosives/{mine,sheep,fish},fireguns/{arbalet,minigun,goblin,hand,tesla,fire dragon,frost dragon},melee/{spears,saw,hook,wheel,shield,hay,axe,guilotine},other/{spring,gravity,block,spider}}{:WeaponInfoForUpgrade,/button:Button,/progresor}",
        // the damage bar: the record line, the new record's "+ $N" and the icons of the weapons a record opens
        HG + ":HealthGUI", HG + "/{b_RagdollDamage_android,b_RagdollDamage_ios,damage_record,record_bar,weapons_dungeon,weapons_hand,weapons_1/{4,5,7}:WeaponUnlockIcon+Image}",
        HG + "/{health_val:RectTransform+Text,health_bar:RectTransform,health_gradient:Animator+DamageGradient,new_weapons:RectTransform+NewWeapons,record:RectTransform+Animator+DamageRecord}",
        HG + "/record/bg/{triangle1,triangle2,bonus:Text,name:Text}",
        DG + ":DamageGUI!", DG + "/pc_stats/{body,head,{l,r}_{hand,leg}_{0,1}}_stats{:DamageStat,/value:Text,/bar}",
        DG + "/{log_stats,lines_log,dummy_log,bg,pad_bg,{damage_val,record_val,caption,record_text,damage_text}:Text}",
        DG + "/dummy/{head,chest,but,{hand,leg}_{l,r}_{0,1}}:Animator",
        "GameBackground:GameBackground", "GameBackground/{scene:SpriteRenderer,black_scene,countStarts,door/holder_dungeon,door/holder_lab}",
        "GameBackground/scene/{fatalities_counter_lab,fatalities_master,fatalities_counter_dungeon/icons/wall,fatalities_counter_dungeon/counts/count_wall}",
        DOOR + ":Animator+BackgroundDoor", DOOR + "/{{door_top,door_bot,kruk}/{dungeon,lab},{log/head,body/GameObject}/helmetDrop:SpriteRenderer}",
        DOOR + "/body/GameObject{, (1), (2), (3), (4), (5), (6), (7), (8), (9), (10), (11)}:SkinSwitcher", DOOR + "/body/GameObject (11)/number:TextMesh+MeshRenderer+RagdollNumber",
        // prefabs: the dummy, a damage number, a broken helmet, a new weapon's label, the "complete" banner, the skin unlock
        "assets/ragdoll:Ragdoll", "assets/ragdoll/{sound,soundIdle}:AudioSource", "assets/ragdoll/body/body0/number:TextMesh+MeshRenderer+RagdollNumber",
        PART + "{:RagdollPart+Rigidbody2D+Animator+PolygonCollider2D,/{ice_sparks,poison_part,voodoo_big,voodoo_small,lighting,air}:ParticleSystem,/blood:ParticleSystem+ParticleBloodSwitcher,/{bullets,blades,needle}:Animator,/{fire_img,ice,poison,web,helmet/staticHelmet}:SpriteRenderer,/outline}",
        "assets/{blank,brokenHelmet:SpriteRenderer+Rigidbody2D,openSkin:Animator,damageDone:DamageDone,damageDone/{text,shadow}:TextMesh+MeshRenderer}",
        "assets/newWeapon{:RectTransform+Animator,/bg/{triangle,icon:Image,name:Text,caption:Text}}", "assets/complete/{audioSource:AudioSource,anim/txt/{dungeon,lab,armory}}",
        "Game:Game",
    };

    // the player's save on disk (past the tutorial)
    static void Save(Action<GameData> save)
    {
        var data = new GameData { m_tutorialProgress = 10 };
        save?.Invoke(data);
        Scene.SetStatic(typeof(GameMode), "m_mode", GameMode.M_NONE);
        Scene.SetStatic(typeof(GameSave), "m_completedAchievements", data.m_completedAchievements);
        GameSave.gameData = data;
        GameSave.Save();
        GameSave.Load(); // the game's start, in the main menu
    }

    // The save as the main menu leaves it (written anew, or as a visit before left it), the mode chosen with the
    // campaign's achievement order, and building_scene_new (its singletons new, also on a later visit)
    void Enter(int mode, Action<GameData> save, Action wire = null, params string[] more)
    {
        if (save != null) Save(save);
        Scene.SetStatic(typeof(GameMode), "m_mode", mode);
        if (mode == GameMode.M_LAB_STORY) BaseAchievement.InitNEXT_IDForLab();
        if (mode == GameMode.M_DUNGEON) BaseAchievement.InitNEXT_IDForDungeon();
        foreach (var (type, field) in new[] { (typeof(SkinManager), "m_instance"), (typeof(HelmetManager), "m_instanceSingleton"),
            (typeof(MyInputManager), "m_instance"), (typeof(FullStartsManager), "m_instance"), (typeof(DecalManager), "m_instance") })
            Scene.SetStatic(type, field, null);

        // A test's extra specs join the scene's list, so they too are made before any Awake.
        m_scene = Build(BuildingScene.Concat(more));
        m_game = m_scene["Game"].GetComponent<Game>();
        m_game.ragdoll_prefab = Asset("ragdoll");
        m_game.Set("m_dungeonComplete", Asset("complete"));
        foreach (RagdollPart part in Asset("ragdoll").GetComponentsInChildren<RagdollPart>(true))
        {
            part.tag = "Player";
            part.Set("m_outlineObj", part.transform.Find("outline").gameObject);
        }
        m_scene["Main Camera"].tag = "MainCamera";
        m_scene["HelmetManager"].GetComponent<HelmetManager>().Set("m_helmetsPref", new List<Sprite> { null })
            .Set("m_brokenHelmetsPref", new List<GameObject> { Asset("brokenHelmet") });
        m_scene["SkinManager"].GetComponent<SkinManager>().Set("m_openSkinPref", Asset("openSkin"));
        m_scene["DamagesManager"].GetComponent<DamagesManager>().m_damageDone_prefab = Asset("damageDone");
        // The children come in the order they were made: [0] is "text" and [1] is "decals".
        Pool[] pools = m_scene["PoolManager"].GetComponentsInChildren<Pool>();
        pools[0].m_prefab = Asset("damageDone");
        pools[1].m_prefab = Asset("blank");
        var poolManager = m_scene["PoolManager"].GetComponent<PoolManager>();
        // This loop gives every public Pool field the blank pool, so damageTextPool has to be set
        // after it.
        foreach (var f in typeof(PoolManager).GetFields().Where(f => f.FieldType == typeof(Pool))) f.SetValue(poolManager, pools[1]);
        poolManager.damageTextPool = pools[0];
        foreach (SkinSwitcher s in m_scene["GameBackground"].GetComponentsInChildren<SkinSwitcher>()) s.Set("m_animInDoor", true);
        var building = Find(BU).GetComponent<BuildingGUI>();
        foreach (var (field, tab) in new[] { ("m_labGUI", "lab"), ("m_medievalGUI", "medieval"), ("m_sanboxGUI", "sandbox"), ("m_handGUI", "hand") })
            building.Set(field, building.transform.Find(tab).gameObject);
        ((RectTransform)m_scene["Canvas"].transform).sizeDelta = new Vector2(1920, 1080);
        m_scene["Main Camera"].GetComponent<Camera>().orthographicSize = 5.4f;
        // the bar is 1600 wide; the icons of weapons 4, 5 and 7 stand at 300, 600 and 1200
        ((RectTransform)Find(HG + "/health_bar").transform).sizeDelta = new Vector2(1600, 40);
        Find(HG + "/new_weapons").GetComponent<NewWeapons>().m_newWeaponPrefab = Asset("newWeapon");
        foreach (var (id, x) in new[] { (4, 300), (5, 600), (7, 1200) })
        {
            GameObject icon = Find(HG + "/weapons_1/" + id);
            icon.GetComponent<WeaponUnlockIcon>().m_weaponId = id;
            icon.transform.localPosition = new Vector3(x, 0);
        }
        wire?.Invoke();
        // When game_scene loads, its StartGameScript is put into it, as that scene would hold it.
        Engine.SceneLoaded += scene => { if (scene == "game_scene") Scene.Obj("StartGameScript", typeof(StartGameScript)); };
        Engine.Frame();
    }

    GameObject Asset(string name) => m_scene["assets"].transform.Find(name).gameObject;

    GameObject Find(string path)
    {
        string[] p = path.Split(new[] { '/' }, 2);
        return m_scene[p[0]].transform.Find(p[1]).gameObject;
    }

    // the door's animation brings the dummy; Start (the building GUI's button) loads game_scene
    void StartRound()
    {
        Find(DOOR).GetComponent<BackgroundDoor>().CreateRagdoll();
        Engine.Frame();
        m_game.LoadGameScene();
        Engine.Run(0.5f);
    }

    // a crossbow bolt hits the part, as the physics engine delivers the collision
    void Hit(int part, int damage)
    {
        var bolt = Scene.Obj("bolt", typeof(BulletStat), typeof(CircleCollider2D));
        bolt.tag = "bullet";
        bolt.GetComponent<BulletStat>().m_type = BulletStat.BulletType.BOLT;
        bolt.GetComponent<BulletStat>().m_damage = damage;
        // The collision carries only the bolt's collider. The tag, the type and the damage were
        // set on the bolt beforehand.
        m_game.GetRagdoll().GetPartByType(part).gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = bolt.GetComponent<Collider2D>() });
    }

    // Stop: the screen is cleared, the dummy goes and the room is saved
    void EndRound()
    {
        m_game.StopPlay();
        Engine.Run(1f);
    }

    static bool[] Completed(params int[] ids)
    {
        // One flag per achievement id, 305 in all, the same length FreshSave and GameSave use.
        var done = new bool[305];
        foreach (int id in ids) done[id] = true;
        return done;
    }

    [Fact]
    public void LabPaysForTheRecordAndTheRewardsAndANewRecordOpensTheWeaponsItPasses()
    {
        // record 4025 (a quarter: $750); of the achievements done, the first paid $170 (ACH1), the fourth €1 (ACH3)
        Enter(GameMode.M_LAB_STORY, d =>
        {
            d.m_damageRecordStory = 4025;
            d.m_completedAchievements = Completed(0, 3);
            // The saved $999 is not what the player gets, because the dollars are worked out again
            // on entry; the 3 euros are kept.
            d.m_dollars = 999;
            d.m_euros = 3;
        });
        Assert.Equal(75 + 750 + 170, PlayerMoney.GetDollars());
        Assert.Equal(3, PlayerMoney.GetEuros());
        BuildingGUI building = m_game.guiManager.GetBuildingGUI();
        // 4025 of 16100 reaches 400 on the 1600-wide bar: past weapon 4's icon at 300 and short of
        // weapon 5's at 600.
        Assert.True(building.IsWeaponOpened(4));
        Assert.False(building.IsWeaponOpened(5));

        StartRound(); // the next achievement (ACH128, start a round) pays $170
        Assert.Equal(75 + 750 + 170 + 170, PlayerMoney.GetDollars());
        Hit(RagdollPart.T_HEAD, 1500);
        Hit(RagdollPart.T_LEG_L_0, 2800);
        Hit(RagdollPart.T_LEG_R_0, 2800);
        Engine.Run(0.5f);
        // 1500 + 2800 + 2800.
        Assert.Equal(7100f, m_game.GetRagdoll().GetTotalDamage());
        Assert.True(building.IsWeaponOpened(5));
        // 7100 of 16100 reaches about 706 on the bar: past 600, short of 1200.
        Assert.False(building.IsWeaponOpened(7));
        Assert.True(GameSave.gameData.m_openedWeaponsStory[5]);

        EndRound(); // 7100 of 16100 is worth $1322, of which $750 was paid for the old record
        Assert.Equal(75 + 750 + 170 + 170 + 572, PlayerMoney.GetDollars());
        GameSave.Load();
        Assert.Equal(7100, GameSave.GetDamageRecord());
        // Id 1, the one the round completed, is stored as done.
        Assert.True(GameSave.gameData.m_completedAchievements[1]);
    }

    // The Dungeon pays from its own record and its own achievements (118 on, $190 each), not from the Lab's
    [Fact]
    public void DungeonPaysFromItsOwnRecordAndRewards()
    {
        Enter(GameMode.M_DUNGEON, d =>
        {
            d.m_damageRecordDungeon = 8050;
            d.m_damageRecordStory = 4025;
            d.m_completedAchievements = Completed(0, 118, 121);
            d.m_dollarsDungeon = 999;
            d.m_eurosDungeon = 2;
        });
        // 8050, half of 16100, gives $1500. Neither the Lab's 4025 nor the saved $999 plays any
        // part.
        Assert.Equal(75 + 1500 + 190, PlayerMoney.GetDollars());
        Assert.Equal(2, PlayerMoney.GetEuros());
    }

    // TotalAchievementsProgress: the campaign's last achievement (here starting a round, ACH128) brings the banner
    [Theory]
    [InlineData(GameMode.M_LAB_STORY, 0, 118, "lab")]
    [InlineData(GameMode.M_DUNGEON, 118, 98, "dungeon")]
    public void TheLastAchievementCompletesTheCampaign(int mode, int first, int count, string text)
    {
        // Every achievement of the campaign is done except first + 1, which starting the round
        // completes.
        Enter(mode, d => d.m_completedAchievements = Completed(Enumerable.Range(first, count).Where(i => i != first + 1).ToArray()));
        Assert.Null(GameObject.Find("complete(Clone)"));
        StartRound();
        Transform banner = GameObject.Find("complete(Clone)").transform;
        Assert.True(banner.Find("anim/txt/" + text).gameObject.activeSelf);
        Assert.False(banner.Find("anim/txt/armory").gameObject.activeSelf);
        Assert.Equal(count, first == 0 ? (int)GameSave.GetCompletedLabAchievementNum() : (int)GameSave.GetCompletedDungeonAchievementNum());
    }

    // The main menu (MainMenuGUI.Start) asks whether the Desert is open: it opens once the Lab record is the whole dummy
    // (16100, the most damage it can take), and stays open
    [Fact]
    public void TheWholeDummyAsLabRecordOpensTheDesert()
    {
        Scene.Obj("Canvas", typeof(Canvas));
        // The record is exactly 16100 here; the 16099 below is one short.
        Save(d => d.m_damageRecordStory = 16100);
        GameSave.Load();
        Assert.True(GameSave.IsDesertModeAvailable());
        // The second Load shows that the open flag was stored in the save.
        GameSave.Load();
        Assert.True(GameSave.gameData.m_desertAvaible);
        Assert.True(GameSave.IsDesertFirstStart());
        // A save written anew has no open flag, so only the record decides.
        Save(d => d.m_damageRecordStory = 16099);
        GameSave.Load();
        Assert.False(GameSave.IsDesertModeAvailable());
    }

    // Sandbox opens every weapon at full upgrade and shows $99999 whatever is paid (the typed "givemedollars" too);
    // a round's record is its own and pays nothing, and no achievement moves
    [Fact]
    public void SandboxHasEveryWeaponAtFullUpgradeEndlessMoneyAndItsOwnRecord()
    {
        Enter(GameMode.M_SANDBOX, d =>
        {
            d.m_damageRecordSandbox = 1000;
            d.m_damageRecordStory = 5000;
        });
        BuildingGUI building = m_game.guiManager.GetBuildingGUI();
        Assert.All(Enumerable.Range(0, 77), id => Assert.True(building.IsWeaponOpened(id)));
        int[] levels = m_game.guiManager.GetUpgradesGUI().GetWeaponLevels();
        Assert.Equal(2, levels[WeaponManager.WEAPON_MINE]);
        Assert.Equal(1, levels[WeaponManager.WEAPON_CROSSBOW]);
        int dollars = PlayerMoney.GetDollars();
        Input.Type("givemedollars");
        Engine.Frame();
        Assert.Equal(dollars, PlayerMoney.GetDollars());
        Assert.Equal("$99999", Find(BG + "/money").GetComponent<Text>().text);

        StartRound();
        Hit(RagdollPart.T_HEAD, 3000);
        Engine.Run(0.5f);
        EndRound();
        Assert.Equal(dollars, PlayerMoney.GetDollars());
        Assert.Equal(0u, GameSave.GetCompletedLabAchievementNum());
        GameSave.Load();
        Assert.Equal(3000, GameSave.GetDamageRecordSandbox());
        Assert.Equal(5000, GameSave.GetDamageRecord());
    }

    // GameSave.Load: a Sandbox record over the whole Sandbox dummy (50000.16) is brought back to 50000
    [Fact]
    public void ASandboxRecordOverTheWholeDummyIsCappedOnLoad()
    {
        Save(d => d.m_damageRecordSandbox = 50001);
        GameSave.Load();
        Assert.Equal(50000, GameSave.GetDamageRecordSandbox());
    }

    // In the Desert (DestroyerMode's prefab, loaded from Resources, makes the sand, hills and clouds) the records
    // follow the dummy's body as physics moves it: highest, furthest right, turns, path, top speed and time in the air
    // (until a part touches the floor's trigger); when it lies still the stats panel comes and the records beaten are
    // saved, the others kept
    [Fact]
    public void DesertRecordsFollowTheFlightAndTheBeatenOnesAreSaved()
    {
        const string STAT = "assets/recordGUI/stat/{height,left,right,totalDist,clockwise,counterClockwise,maxSpeed,flightTime}";
        Enter(GameMode.M_DESERT, d =>
        {
            d.m_topRecord = 20;
            d.m_leftRecord = -30;
            d.m_counterClockwiseRecord = 90;
        }, () =>
        {
            var floor = m_scene["walls"].GetComponent<BoxCollider2D>();
            // The floor's box spans y -6.8 to -5.8 and is as wide as the 19.2-unit screen.
            floor.offset = new Vector2(0, -6.3f);
            floor.size = new Vector2(19.2f, 1);
            m_scene["DestroyerModeRecords"].GetComponent<DestroyerModeRecords>().Set("m_recordLinePref", Asset("recordLine"))
                .Set("m_textPref", Asset("recordText")).Set("m_recordGUIPref", Asset("recordGUI"));
            Asset("DestroyerMode").GetComponent<DestroyerMode>().Set("m_skyPref", Asset("blank")).Set("m_starsList", new List<Sprite> { null })
                .Set("m_miniMapPref", Asset("miniMap"));
            Asset("miniMap").GetComponent<MiniMap>().Set("m_iconPref", Asset("blank")).Set("m_recordLinePref", Asset("blank"));
            Resources.Register("DestroyerMode/pref/DestroyerMode", Asset("DestroyerMode"));
            Resources.Register("DestroyerMode/pref/sand", Enumerable.Repeat(Asset("blank"), 8).ToArray());
            Resources.Register("DestroyerMode/pref/sign", Asset("sign"));
        }, "Main Camera:MainCamera", "Main Camera/{Final Camera:Camera,GIF Camera:Camera,Plane,audioListner}", "walls:WallManager+BoxCollider2D",
            "DestroyerModeRecords:DestroyerModeRecords",
            "assets/{recordLine:SpriteRenderer,recordText:TextMesh,DestroyerMode:DestroyerMode,miniMap:MiniMap,sign:MeshRenderer+TextMesh}",
            "assets/recordGUI{:RectTransform,/exitButton:Button,/statText:Text,/stat/{bestText,currentText}:Text}", STAT + "/{{left,right,center,isRecord}:Text,line}");
        StartRound();
        RagdollPart body = m_game.GetRagdoll().mainBody;
        var rigidbody = body.GetComponent<Rigidbody2D>();
        for (int i = 1; i <= 40; i++) // up and to the right, turning clockwise 8 degrees a frame
        {
            body.transform.position = new Vector3(0.5f * i, 1.8f + 0.4f * i);
            body.transform.eulerAngles = new Vector3(0, 0, 350 - 8 * i);
            rigidbody.velocity = new Vector2(30, 24);
            Engine.Frame();
        }
        body.transform.position = new Vector3(20, -5);
        rigidbody.velocity = Vector2.zero;
        // The floor's trigger is hit by hand. A part touching it ends the time in the air.
        m_scene["walls"].GetComponentInChildren<ContactWithRagdoll>().SendMessage("OnTriggerEnter2D", body.GetComponent<Collider2D>());
        Engine.Run(3f);
        Assert.NotNull(GameObject.Find("recordGUI(Clone)"));
        GameSave.Load();
        GameData saved = GameSave.gameData;
        // The body rises to 17.8, under the saved top of 20, which stays, and it ends at x = 20,
        // the new right record. The left -30 and the counterclockwise 90 are not beaten and stay.
        Assert.Equal("20 20 -30 312 90 48.41 34 1.1", string.Join(" ", saved.m_topRecord, saved.m_rightRecord, saved.m_leftRecord, saved.m_clockwiseRecord,
            saved.m_counterClockwiseRecord, Math.Round(saved.m_distanceTraveledRecord, 2), saved.m_maxSpeedRecord, saved.m_flightTimeRecord));

        // Stop: DestroyerMode's desert is set back and the door brings the next dummy
        Ragdoll first = m_game.GetRagdoll();
        EndRound();
        Find(DOOR).GetComponent<BackgroundDoor>().CreateRagdoll();
        // A new dummy, not the one from the last round.
        Assert.NotSame(first, m_game.GetRagdoll());
        Assert.Equal(80, m_game.DesertMode().transform.Find("cloudsHolder").childCount);
        // the next round plays on the desert as it was set back: its first stretch of signs is not built twice
        m_game.LoadGameScene();
        Engine.Run(0.5f);
        Assert.Equal(40, m_game.DesertMode().transform.Find("signsHolder").childCount);
    }

    // Master has its own money (15000 and its record's share) and its own room: a block bought and placed is saved
    // when the round ends, and on the next visit it stands again, paid for again
    [Fact]
    public void MasterHasItsOwnMoneyAndRoomSavedAndBuiltAgain()
    {
        const int BLOCK = 11;
        Action wire = () =>
        {
            var prefabs = new GameObject[77];
            var costs = new int[77];
            var zones = new int[77];
            prefabs[BLOCK] = Asset("block");
            prefabs[BLOCK].GetComponent<GridElement>().sizeX = prefabs[BLOCK].GetComponent<GridElement>().sizeY = 20;
            costs[BLOCK] = 15;
            zones[BLOCK] = 2;
            m_scene["PlacementGrid"].GetComponent<PlacementGrid>().Set("m_weaponsPrefabs", prefabs).Set("m_weaponsCost", costs).Set("m_placementModes", zones);
        };
        string[] block = { "assets/block{:Block+GridElement+BoxCollider2D,/quad:SpriteRenderer,/radius_renderer:RadiusRenderer,/box:Animator,/{selection_renderer,{left,right,top,bottom}_placement,box/kub_eye_blue,box/Kub_Light}}" };
        Enter(GameMode.M_MASTER, d => d.m_damageRecordMaster = 8050, wire, block);
        // Master's 15000 + $1500 for 8050, half of the whole dummy.
        Assert.Equal(15000 + 1500, PlayerMoney.GetDollars());
        m_game.placementGrid.CreateObjectInMousePos(BLOCK); // its button in the building GUI
        // 300 px right of the center is world x 3, in the zone the block's 2 allows.
        Input.mousePosition = new Vector3(960 + 300, 540);
        Engine.Frame();
        Input.Press(KeyCode.Mouse0);
        Engine.Frame();
        Input.Release(KeyCode.Mouse0);
        // 16500 - $15 for the one block; no second block is bought for the mouse.
        Assert.Equal(16500 - 15, PlayerMoney.GetDollars());
        Vector3 placed = m_game.placementGrid.GetObjects().Single().transform.position;
        StartRound();
        EndRound();
        Assert.True(File.Exists(GameSave.GetMasterRoomFileName()));
        // Only Master's room file is written, and Sandbox's is not.
        Assert.False(File.Exists(GameSave.GetSandboxRoomFileName()));

        Engine.Reset();
        // A null save keeps the save as this visit left it instead of writing a new one.
        Enter(GameMode.M_MASTER, null, wire, block);
        Assert.Equal(placed, m_game.placementGrid.GetObjects().Single().transform.position);
        Assert.Equal(16500 - 15, PlayerMoney.GetDollars());
        Assert.Equal(8050, GameSave.gameData.m_damageRecordMaster);
    }
}
