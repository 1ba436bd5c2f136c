/*
 * These tests cover the Armory hand mode. Each test first clears the save with FreshSave and then
 * builds the mode-5 scene with LoadArmory, which also fills the shared fields slots, total,
 * creator and dummy. Helpers that read those fields (AxeHit, Box1, HitHead) only work after
 * LoadArmory has run. The tests then send collision and trigger messages from weapons to the dummy
 * or to box 1, and advance time with Engine.Frame or Engine.Run. They check money, unlocks,
 * achievements, tutorial progress, pool reuse and rope joints.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Armory (hand mode 5): its money, weapons, unlocks and rounds, and its achievements.
public class ArmoryTests : PlayerTest, System.IDisposable
{
    /// <summary>
    /// The three achievement panels that LoadArmory builds. Entry i is also given to BaseGUI as
    /// m_ach(i+1), and tests read each panel's reward text and ach_progress scale.
    /// </summary>
    GUIAchievement[] slots = new GUIAchievement[3];
    /// <summary>
    /// The component on Canvas/progress, which is also GUIManager's m_achievementsProgress; its
    /// GetPrc is checked once an achievement completes.
    /// </summary>
    TotalAchievementsProgress total;
    /// <summary>
    /// Holds the axe, minigun and dagger prefabs in m_weaponPrefs. Tests create weapons through it
    /// and read currentWeapon and currentWeaponType from it.
    /// </summary>
    HM_WeaponCreater creator;
    /// <summary>
    /// The ragdoll's m_body0, tagged Player and carrying a BoxCollider2D. Axe hits, dagger
    /// triggers, the rocket and the rope all aim at it.
    /// </summary>
    RagdollPart dummy;

    // What building_scene_new holds in mode 5 (scenes and prefabs are not in the repository): Canvas and its GUIs and
    // the tutorial's prefab, the Game (its game area as its Start sets it), the cameras, the weapon creator with its
    // prefabs, the formation, the price label and the dummy.
    // Objects whose own Start/Update belong to other jobs get their component disabled. Then Game.Start's GameMode.LoadGame.
    void LoadArmory(params (HM_WeaponType type, float x)[] icons)
    {
        // Hand mode is set before the hand achievement ids are initialised and before any
        // component added below gets a frame to start.
        Scene.SetStatic(typeof(GameMode), "m_mode", GameMode.M_HAND);
        BaseAchievement.InitNEXT_IDForHand();

        var canvas = Scene.Obj("Canvas");
        var gui = canvas.AddComponent<GUIManager>();
        Scene.SetStatic(typeof(GUIManager), "m_instance", gui);
        total = Scene.Child(canvas, "progress").AddComponent<TotalAchievementsProgress>();
        var baseGUI = Off<BaseGUI>(Scene.Child(canvas, "BaseGUI"));
        // Builds achievement_1 to achievement_3, each with an Animator, four Text children and two
        // plain ones, and wires each to BaseGUI by its 1-based field name.
        for (int i = 0; i < 3; i++)
        {
            var slot = Scene.Child(baseGUI.gameObject, "achievement_" + (i + 1), typeof(Animator));
            foreach (string c in new[] { "ach_num", "caption", "description", "reward" }) Scene.Child(slot, c, typeof(Text));
            Scene.Child(slot, "ach_progress"); Scene.Child(slot, "description2_bg");
            baseGUI.Set("m_ach" + (i + 1), slots[i] = slot.AddComponent<GUIAchievement>());
        }

        foreach (string t in new[] { "combo/Text", "combo/boltText" }) Scene.Child(canvas, t, typeof(Text));
        var hw = Scene.Child(canvas, "HandModeWeaponsGUI");
        foreach (string a in new[] { "formations_avaible", "water_level_avaible" }) Scene.Child(hw, a, typeof(Animator));
        foreach (string t in new[] { "weapons/gold_weapons", "weapons/name", "water_level/water_level_text", "formations/formation_text" })
            Scene.Child(hw, t, typeof(Text));
        foreach (string b in new[] { "t2", "t3", "c2", "c3", "none" }) Scene.Child(hw, "formations/" + b, typeof(Button), typeof(Image));
        Scene.Child(hw, "water_level").AddComponent<Slider>();
        // The wheel's object is deactivated before HandModeWeaponsGUI is added, so Unity holds
        // back that component's Awake until the object is activated.
        hw.SetActive(false);
        var wheel = hw.AddComponent<HandModeWeaponsGUI>();

        var health = Scene.Child(canvas, "HealthGUI").AddComponent<HealthGUI>();
        var bar = Scene.Child(health.gameObject, "health_bar").AddComponent<RectTransform>();
        // The green bar is 1000 wide, so icon x positions from 100 to 900 lie along it. With
        // record 4025 in the first test, the icons at x 400 and below end up opened and the one at
        // 900 does not.
        bar.sizeDelta = new Vector2(1000f, 10f);
        var weaponsHand = Scene.Child(health.gameObject, "weapons_hand");
        // Each icon is named after its weapon type, sits at its x under weapons_hand and carries
        // that type in WeaponUnlockIcon.
        foreach (var icon in icons)
        {
            var go = Scene.Child(weaponsHand, icon.type.ToString());
            go.transform.localPosition = new Vector3(icon.x, 0f);
            go.AddComponent<WeaponUnlockIcon>().m_hmWeaponId = icon.type;
        }
        health.Set("m_weaponsHand", weaponsHand).Set("_greenBarTransform", bar).Set("m_handModeWeaponsGUI", wheel)
              .Set("m_damageRecordLine", Scene.Child(health.gameObject, "damage_record"));
        gui.Set("m_achievementsProgress", total).Set("m_baseGUI", baseGUI).Set("m_handModeWeaponsGUI", wheel)
           .Set("m_healthGUI", health.gameObject).Set("m_combo", Scene.Child(canvas, "combo", typeof(Animator), typeof(Combo)).GetComponent<Combo>())
           .Set("m_upgradesGUI", Off<UpgradesGUI>(Scene.Child(canvas, "UpgradesGUI")).gameObject)
           .Set("m_buildingGUI", Off<BuildingGUI>(Scene.Child(canvas, "BuildingGUI")).gameObject);

        var game = Off<Game>(Scene.Obj("Game"));
        Scene.SetStatic(typeof(Game), "_instance", game);
        var dialog = Scene.Obj("BuyFullVersionDialog");
        foreach (string b in new[] { "playHolder/play", "buyHolder/buy", "adsHolder/ads" }) Scene.Child(dialog, b, typeof(Button));
        game.Set("m_endStartsDialogPref", dialog);
        // Centre (0, -0.25) with size 19.2 x 8.6 spans x from -9.6 to 9.6 and y from -4.55 to
        // 4.05.
        game.Set("m_gameArea", new Bounds(new Vector3(0, -0.25f), new Vector3(19.2f, 8.6f)));
        Scene.Child(canvas, "tutorial_holder");
        gui.m_tutorialPrefab_mobileArmory = Scene.Obj("tutorial");
        // The tutorial prefab gets seven children, named "0" to "6".
        for (int i = 0; i <= 6; i++) Scene.Child(gui.m_tutorialPrefab_mobileArmory, i.ToString());
        var cam = Off<MainCamera>(Scene.Obj("Main Camera", typeof(Camera)));
        cam.Set("m_camera", cam.GetComponent<Camera>());
        Scene.SetStatic(typeof(MainCamera), "m_instance", cam);
        var decals = Off<DecalManager>(Scene.Obj("DecalManager"));
        decals.Set("m_bloodHolder", Scene.Child(decals.gameObject, "blood_holder")).Set("m_boxPaperSplash", Scene.Obj("splash"));
        var pools = Scene.Obj("PoolManager").AddComponent<PoolManager>();
        // Each of the three pools gets its own inactive blood prefab, with a sprite child and a
        // BloodDecal, registered on PoolManager under the pool's field name.
        foreach (string f in new[] { "bloodDecalPool", "bloodParticlesPool", "explosionDecalPool" })
        {
            var blood = Scene.Obj("blood");
            Scene.Child(blood, "sprite", typeof(SpriteRenderer));
            blood.AddComponent<BloodDecal>();
            blood.SetActive(false);
            var pool = Scene.Child(pools.gameObject, f).AddComponent<Pool>();
            pool.m_prefab = blood;
            pools.Set(f, pool);
        }
        Scene.SetStatic(typeof(SkinManager), "m_instance", Off<SkinManager>(Scene.Obj("SkinManager")));

        // No reference to the price label or the formation is kept; tests reach them through
        // HM_WeaponPrice.instance and HM_WeaponFormation.instance.
        Scene.Obj("HM_WeaponPrice", typeof(TextMesh), typeof(HM_WeaponPrice));
        Scene.Obj("HM_WeaponFormation", typeof(HM_WeaponFormation));
        creator = Scene.Obj("HM_WeaponCreater").AddComponent<HM_WeaponCreater>();
        var prefabs = new List<GameObject>();
        // The axe gets HM_Axe and the minigun a plain HM_BaseWeapon, and both are reached as
        // HM_BaseWeapon to set their type and a price of 50. That 50 gives the "$50" label, the
        // refused hit at $49 and the $150 formation threshold.
        foreach (var w in new[] { HM_WeaponType.AXE, HM_WeaponType.MINIGUN })
        {
            var p = Scene.Obj(w.ToString());
            Scene.Child(p, "holder", typeof(TargetJoint2D));
            p.AddComponent(w == HM_WeaponType.AXE ? typeof(HM_Axe) : typeof(HM_BaseWeapon));
            p.GetComponent<HM_BaseWeapon>().Set("m_type", w).m_price = 50;
            prefabs.Add(p);
        }
        // The dagger prefab sits under an inactive holder, so its components never run themselves;
        // only copies made from it do.
        var held = Scene.Obj("prefabs");
        held.SetActive(false);
        var dagger = Scene.Child(held, "DAGGER", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(HM_Dagger));
        Scene.Child(dagger, "img", typeof(SpriteRenderer));
        dagger.GetComponent<HM_Dagger>().Set("m_type", HM_WeaponType.DAGGER).m_price = 50;
        prefabs.Add(dagger);
        creator.Set("m_weaponPrefs", prefabs);

        var ragdoll = Off<Ragdoll>(Scene.Obj("ragdoll"));
        dummy = Off<RagdollPart>(Scene.Obj("part", typeof(BoxCollider2D)));
        dummy.gameObject.tag = "Player";
        dummy.SetRagdoll(ragdoll);
        game.Set("m_ragdollScript", ragdoll.Set("m_body0", dummy)).Set("m_damagesManager", Off<DamagesManager>(Scene.Obj("DamagesManager")));
        // One frame lets the enabled components start before LoadGame, and the frame after it lets
        // them react to the loaded save.
        Engine.Frame();

        GameMode.LoadGame();
        Engine.Frame();
    }

    /// <summary>
    /// Unity runs Awake when a component is added to an active object, but Start and Update wait
    /// until the component is enabled. Returning the component lets callers chain Set calls on it.
    /// </summary>
    static T Off<T>(GameObject go) where T : Behaviour
    {
        T c = go.AddComponent<T>();
        c.enabled = false;
        return c;
    }

    /// <summary>
    /// Replaces the save with new data in which only the hand damage record is set, and clears all
    /// 305 completed-achievement flags.
    /// </summary>
    static void FreshSave(int handRecord = 0)
    {
        GameSave.gameData = new GameData { m_damageRecordHand = handRecord };
        Scene.SetStatic(typeof(GameSave), "m_completedAchievements", new bool[305]);
    }

    /// <summary>
    /// A hit on the dummy's box collider at relative velocity 10 along x, delivered to the axe's
    /// OnCollisionEnter2D through SendMessage.
    /// </summary>
    Collision2D AxeHit()
    {
        return new Collision2D { collider = dummy.GetComponent<BoxCollider2D>(), relativeVelocity = new Vector2(10f, 0f) };
    }

    [Fact]
    public void ArmoryPaysItsBonusesUnlocksSellsWeaponUsesAndGivesBackTheRoundsSpending()
    {
        FreshSave(4025);
        GameSave.CompleteAchievement(216);
        LoadArmory((HM_WeaponType.FORMATION, 100f), (HM_WeaponType.WATER_LEVEL, 200f), (HM_WeaponType.MINIGUN, 300f),
                   (HM_WeaponType.BOX_1, 400f), (HM_WeaponType.SPIDER, 900f));
        GameObject box = Box1();

        // $500 + $1500 for a record of half the bar + $100 for the first achievement
        Assert.Equal(2100, PlayerMoney.GetDollars());
        Assert.True(GameSave.handModeFormationsOpened && GameSave.handModeWaterLevelOpened);
        Assert.DoesNotContain((int)HM_WeaponType.SPIDER, GameSave.GetOpenedHandModeWeapons());
        Assert.Contains((int)HM_WeaponType.MINIGUN, GameSave.GetOpenedHandModeWeapons());

        // the axe from the wheel (no gold weapon), then a round (Game.StartGame): each hit costs the axe's price
        Game.instance.goldWeaponsArmory = 1;
        creator.CreateAxe();
        GameObject axe = creator.currentWeapon;
        Assert.Equal(HM_WeaponType.AXE, creator.currentWeaponType);
        Assert.Equal("$50", HM_WeaponPrice.instance.GetComponent<TextMesh>().text);
        Assert.Equal(1, Game.instance.goldWeaponsArmory);
        Game.state = Game.PLAY_MODE;
        // Money is saved here, before the round's spending. Loading it back at round end restores
        // the $100 spent on hits (axe 50 + dagger 50): 2200 becomes 2300.
        PlayerMoney.SaveMoneyHandMode();
        Engine.Run(0.3f);
        axe.SendMessage("OnCollisionEnter2D", AxeHit());
        Assert.Equal(2050, PlayerMoney.GetDollars());

        // the dagger from the wheel at the tutorial's step 3: two fingers on the screen throw a copy (HM_Dagger.Attack)
        // for its price and the tutorial goes on to step 4; the copy flies 20 m (the second achievement pays $100) and
        // strikes box 1 with its damage, the trigger as physics delivers it
        GameSave.SetArmoryTutorialProgress(3);
        creator.CreateDagger();
        Engine.Run(0.3f);
        Input.mousePosition = new Vector3(960f, 540f);
        // Two touches count as two fingers; the mouse is placed at the centre of the 1920x1080
        // screen.
        Input.Touch(new Vector2(960f, 540f));
        Input.Touch(new Vector2(1000f, 540f));
        Engine.Frame();
        Input.Lift();
        Input.Lift();
        Assert.Equal(4, GameSave.GetArmoryTutorialProgress());
        // The thrown copy is the second dagger that creator tracks for DAGGER.
        GameObject thrown = creator.GetHMWeapons(HM_WeaponType.DAGGER)[1];
        thrown.transform.position += new Vector3(20f, 0f);
        Engine.Frame();
        // Two frames pass before the check. The net change is 2050 - 50 for the throw + 100 for
        // the achievement = 2100.
        Engine.Frame();
        Assert.Equal(2100, PlayerMoney.GetDollars());
        thrown.SendMessage("OnTriggerEnter2D", box.GetComponent<Collider2D>());
        Assert.Equal(120f, box.GetComponent<RagdollPart>().GetDamage());

        // box 1, joined to the dummy in the round, broken by a blow as the axe (from the wheel again) deals it: it pays
        // $100 and is gone
        creator.CreateAxe();
        axe = creator.currentWeapon;
        // A 500-damage blow to box 1, credited to the axe as the current weapon.
        Game.instance.GetRagdoll().DealDamage(RagdollPart.T_BOX_1, 500f, WeaponManager.WEAPON_M_AXE, default(Vector2), false, axe);
        Engine.Frame();
        // `box == null` relies on Unity's equality, which treats a destroyed object as null.
        Assert.True(GameSave.gameData.m_box1Destroyed && box == null);
        Assert.Equal(2200, PlayerMoney.GetDollars());

        // the round ends (Game.AfterClearScreen): the spending comes back, the reward and box money stay; the record is kept
        PlayerMoney.LoadMoneyHandMode();
        Assert.Equal(2300, PlayerMoney.GetDollars());
        // 8050 is twice 4025, so the record bonus paid on load rises from 1500 to 3000. FreshSave
        // clears memory, so the checked values come only from what Save wrote.
        GameMode.UpdateDamageRecord(8050);
        GameSave.Save();
        FreshSave();
        GameMode.LoadGame();
        Assert.Equal(8050, GameSave.GetDamageRecordHand());
        Assert.Equal(500 + 3000 + 100 + 200, PlayerMoney.GetDollars());
    }

    // box 1 as its prefab holds it, with the money and pop it spawns (prefabs under an inactive holder), made as
    // Game.Update does in building (TryCreateBoxes) once the wheel opened it; it shows after BoxAppearFX's delay
    GameObject Box1()
    {
        // The holder is inactive so that the box and its money, pop and appear prefabs stay
        // dormant; only the boxes TryCreateBoxes makes from them are live.
        var prefabs = Scene.Obj("prefabs");
        prefabs.SetActive(false);
        var box = Scene.Part(Scene.Child(prefabs, "box1")).AddComponent<HM_Box>();
        Scene.Child(box.gameObject, "circle_progressor", typeof(MeshFilter), typeof(MeshRenderer), typeof(CircleProgressor));
        Scene.Child(box.gameObject, "art/fake_target");
        Scene.Child(box.gameObject, "art/h_cube_eye/h_cube_eye", typeof(Animator));
        Scene.Child(box.gameObject, "art/h_cube_eye", typeof(HM_Box_eye));
        Off<DestroyAfterTime>(Scene.Child(box.gameObject, "audioSource", typeof(AudioSource)));
        box.m_boxMoney_prefab = Scene.Child(prefabs, "money", typeof(MeshRenderer), typeof(TextMesh), typeof(BoxMoney));
        Scene.Child(box.m_boxMoney_prefab, "shadow", typeof(MeshRenderer), typeof(TextMesh));
        box.m_popFX = Scene.Child(prefabs, "pop");
        creator.m_box1Pref = box.gameObject;
        creator.m_BoxAppearFX = Scene.Child(prefabs, "appear", typeof(BoxAppearFX));
        Game.instance.TryCreateBoxes(true);
        return Game.instance.hmBoxes[0];
    }

    /// <summary>
    /// A standalone active dagger, separate from creator. One frame lets it start before HitHead
    /// sends its trigger.
    /// </summary>
    HM_Dagger Dagger()
    {
        var dagger = Scene.Obj("dagger", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(HM_Dagger));
        Scene.Child(dagger, "img", typeof(SpriteRenderer));
        Engine.Frame();
        return dagger.GetComponent<HM_Dagger>();
    }

    [Fact]
    public void ArmoryRefusesAHitWithoutMoneyAndAGoldWeaponWithoutGoldOrTheFullVersion()
    {
        FreshSave();
        LoadArmory();
        creator.CreateAxe();
        GameObject axe = creator.currentWeapon;
        // One dollar short of the axe's $50 price, so the hit is refused and the money stays at
        // 49.
        PlayerMoney.LoadMoney(49, 0);
        Engine.Run(0.3f);
        axe.SendMessage("OnCollisionEnter2D", AxeHit());
        Assert.Equal(49, PlayerMoney.GetDollars());

        Game.instance.goldWeaponsArmory = 0;
        // With no gold and no full version, the minigun is refused with null, the axe stays
        // current, and the dialog prefab is cloned under Canvas.
        Assert.Null(creator.CreateWeapon(HM_WeaponType.MINIGUN));
        Assert.Same(axe, creator.currentWeapon);
        Transform dialog = GameObject.Find("Canvas").transform.Find("BuyFullVersionDialog(Clone)");
        Assert.NotNull(dialog.Find("buyHolder/buy"));

        // with the full version no gold is spent; a formation's first shot needs the money of all its weapons
        GameSave.gameData.m_mobileFullVersionBought = true;
        HM_BaseWeapon minigun = creator.CreateWeapon(HM_WeaponType.MINIGUN).GetComponent<HM_BaseWeapon>();
        // A triangle of 2 adds two weapons to the minigun, so the first shot needs 3 x 50 = 150:
        // 149 is refused and 150 is accepted.
        HM_WeaponFormation.instance.FormationTriangle(2);
        Assert.Equal(2, HM_WeaponFormation.instance.objs.Count);
        PlayerMoney.LoadMoney(149, 0);
        Assert.False(minigun.IsCanBeBought());
        PlayerMoney.LoadMoney(150, 0);
        Assert.True(minigun.IsCanBeBought());
        Assert.True(HM_WeaponFormation.instance.objs[0].GetComponent<HM_BaseWeapon>().IsCanBeBought());
    }

    [Fact]
    public void DaggerHitsCompleteTheFirstArmoryAchievementPayItOnceAndSaveIt()
    {
        FreshSave();
        LoadArmory();
        Assert.Equal(500, PlayerMoney.GetDollars());
        Assert.Equal("$100", slots[0].transform.Find("reward").GetComponent<Text>().text);
        Transform progress = slots[0].transform.Find("ach_progress");

        // a round's hits count in that round only
        for (int hit = 1; hit <= 4; hit++) HitHead();
        // Each hit fills 0.2 of the bar, so five hits complete the achievement. After
        // ResetAchievements a single hit shows 0.2 again.
        Assert.Equal(0.8f, progress.localScale.x, 3);
        GUIManager.instance.ResetAchievements();
        HitHead();
        Assert.Equal(0.2f, progress.localScale.x, 3);

        for (int hit = 2; hit <= 5; hit++) HitHead();
        Engine.Frame();
        // 500 starting dollars + the $100 reward = 600. The following checks show the achievement
        // counts once and its id is 216, since the next one is 217.
        Assert.Equal(600, PlayerMoney.GetDollars());
        Assert.Equal(1u, GameSave.GetCompletedHandAchievementNum());
        Assert.Equal(217, GameSave.GetNextAchievementId(216));
        Assert.Equal(1f / 76f, total.GetPrc(), 4);
    }

    // the rocket (HM_RocketLauncher's HM_Rocket.Go) explodes on the dummy: its explosion comes from the rockets' pool
    // and goes back to it when its particles end
    [Fact]
    public void ARocketsExplosionGoesBackToItsPool()
    {
        FreshSave();
        LoadArmory();
        // The explosion prefab is inactive and registered under the pool name the rocket asks
        // PoolManager for.
        var explosion = Scene.Obj("explosion", typeof(ParticleSystem));
        explosion.SetActive(false);
        var pool = Scene.Child(PoolManager.instance.gameObject, "rocketBulletExplosionPool").AddComponent<Pool>();
        pool.m_prefab = explosion;
        PoolManager.instance.Set("rocketBulletExplosionPool", pool);
        var rocket = Scene.Obj("rocket", typeof(Rigidbody2D), typeof(AudioSource), typeof(HM_Rocket));
        foreach (string fire in new[] { "fire", "fire2", "c_fire", "c_fire2" }) Scene.Child(rocket, fire, typeof(SelfDestroyIn));
        Game.instance.GetRagdoll().Set("m_arrPartOfRagdoll", new List<RagdollPart> { dummy, dummy });
        Off<PlacementGrid>(Scene.Obj("PlacementGrid"));
        Scene.Obj("MyInputManager", typeof(MyInputManager));
        Engine.Frame();
        rocket.GetComponent<HM_Rocket>().Go(rocket.GetComponent<AudioSource>());
        rocket.SendMessage("OnTriggerEnter2D", dummy.GetComponent<BoxCollider2D>());
        // The pool's first child is the explosion instance. It is active right after impact and
        // inactive once its particle duration has passed, and GetObject then returns that same
        // object for reuse.
        Assert.True(pool.transform.GetChild(0).gameObject.activeSelf);
        Engine.Run(explosion.GetComponent<ParticleSystem>().main.duration + 0.1f);
        Assert.False(pool.transform.GetChild(0).gameObject.activeSelf);
        Assert.Same(pool.transform.GetChild(0).gameObject, pool.GetObject());
    }

    // the rope from the wheel (HM_Rope), a wall clicked first: it is drawn from the wall to the mouse, and the click on
    // the dummy then ties the wall's joint to the dummy's body
    [Fact]
    public void TheRopeIsTiedFromAWallToTheDummy()
    {
        FreshSave();
        LoadArmory();
        var walls = Scene.Obj("walls", typeof(BoxCollider2D));
        Off<WallManager>(walls);
        // A wall 1 wide and 10 tall centred at x = -9, so the click at (-9, 1) lands on it.
        walls.transform.position = new Vector3(-9f, 0f);
        walls.GetComponent<BoxCollider2D>().size = new Vector2(1f, 10f);
        var body = dummy.gameObject.AddComponent<Rigidbody2D>();
        // A 2 x 2 square centred on the dummy, so the later click at the origin hits its body.
        dummy.gameObject.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1f, -1f), new Vector2(1f, -1f), new Vector2(1f, 1f), new Vector2(-1f, 1f) };
        Game.instance.GetRagdoll().Set("m_arrNotDeadPartOfRagdoll", new List<RagdollPart> { dummy });
        var prefabs = Scene.Obj("prefabs");
        prefabs.SetActive(false);
        var prefab = Scene.Child(prefabs, "ROPE", typeof(HM_Rope));
        prefab.GetComponent<HM_Rope>().Set("m_type", HM_WeaponType.ROPE).Set("m_pointGO", Scene.Child(prefab, "point"))
            .Set("m_rope", Scene.Child(prefab, "line")).Set("m_wallObj", Scene.Child(prefab, "wall", typeof(DistanceJoint2D)));
        ((List<GameObject>)creator.Get("m_weaponPrefs")).Add(prefab);
        Game.instance.goldWeaponsArmory = 1;
        creator.CreateRope();
        GameObject rope = creator.currentWeapon;
        Engine.Frame();

        Camera cam = MainCamera.instance.finalCamera;
        // Converts a world point to the screen through the camera's finalCamera, then presses and
        // releases the left button around one frame.
        void Click(Vector3 at)
        {
            Input.mousePosition = cam.WorldToScreenPoint(at);
            Input.Press(KeyCode.Mouse0);
            Engine.Frame();
            Input.Release(KeyCode.Mouse0);
        }
        Click(new Vector3(-9f, 1f));
        Input.mousePosition = cam.WorldToScreenPoint(new Vector3(-5f, 1f));
        Engine.Frame();
        // The line sits halfway between the wall click at x -9 and the mouse at x -5: (-9 + -5) /
        // 2 = -7.
        Assert.Equal(-7f, rope.transform.Find("line").position.x, 3);
        Click(Vector3.zero);
        var joint = rope.transform.Find("wall").GetComponent<DistanceJoint2D>();
        Assert.True(joint.enabled);
        Assert.Same(body, joint.connectedBody);
    }

    /// <summary>
    /// Every call makes a new dagger, sends it one trigger on the dummy's box collider, and runs a
    /// frame so the hit is counted.
    /// </summary>
    void HitHead()
    {
        Dagger().SendMessage("OnTriggerEnter2D", dummy.GetComponent<BoxCollider2D>());
        Engine.Frame();
    }
}
