using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A round against the dummy through Ragdoll, RagdollPart, DamagesManager and its Pool, HealthGUI, GameMode, GameSave
// and FatalityManager. The test is the scene: it sets what Game.Start, GUIManager.Init and the Inspector would, readies
// and drops the dummy as Game.CreateRagdoll/StartGame do, and delivers a bullet's collision with a part as physics would.
public class RoundTests : PlayerTest
{

    GameObject m_assets;
    Ragdoll m_ragdoll;
    HealthGUI m_health;
    Pool m_textPool;

    /// <summary>
    /// Prefabs are children of the inactive assets object, so they stay templates.
    /// </summary>
    GameObject Prefab(string name, params Type[] components)
    {
        return Scene.Child(m_assets, name, components);
    }

    // the scene of a round in the mode, with the dummy dropped
    void StartRound(int mode)
    {
        Scene.SetStatic(typeof(GameMode), "m_mode", mode);
        GameSave.Load();
        PlayerMoney.LoadMoney(75, 0);
        m_assets = Scene.Obj("assets");
        m_assets.SetActive(false);

        var game = Scene.Obj("Game", typeof(Game)).GetComponent<Game>();
        // Game is disabled so its Start and Update don't run; the test sets its fields and
        // singleton itself.
        game.enabled = false;
        Scene.SetStatic(typeof(Game), "_instance", game);
        Scene.Obj("Main Camera", typeof(Camera));
        Scene.Obj("ZeroGEffect", typeof(ZeroGEffect), typeof(ParticleSystem), typeof(AudioSource));
        Scene.Obj("VodooEffect", typeof(VodooEffect), typeof(AudioSource));
        var decals = Scene.Obj("DecalManager", typeof(DecalManager));
        Scene.Child(decals, "blood_holder");
        Scene.Child(decals, "shock_holder");
        Scene.Obj("BaseGUI_holder", typeof(MasterWeaponIconManager));
        Scene.Obj("SkinManager", typeof(SkinManager));
        var helmet = Prefab("brokenHelmet", typeof(SpriteRenderer), typeof(Rigidbody2D));
        Scene.Obj("HelmetManager", typeof(HelmetManager)).GetComponent<HelmetManager>()
            .Set("m_helmetsPref", new List<Sprite> { Resources.Load<Sprite>("hat") })
            .Set("m_brokenHelmetsPref", new List<GameObject> { helmet });

        // damage numbers: a pool of "text"/"shadow" TextMeshes
        var number = Prefab("damageDone", typeof(DamageDone));
        Scene.Child(number, "text", typeof(TextMesh), typeof(MeshRenderer));
        Scene.Child(number, "shadow", typeof(TextMesh), typeof(MeshRenderer));
        // The DamagesManager and its Pool share one object and one prefab, so each damage number
        // is drawn from this pool.
        var damages = Scene.Obj("DamagesManager", typeof(DamagesManager), typeof(Pool));
        damages.GetComponent<DamagesManager>().m_damageDone_prefab = number;
        m_textPool = damages.GetComponent<Pool>();
        m_textPool.m_prefab = number;
        Scene.Obj("PoolManager", typeof(PoolManager)).GetComponent<PoolManager>().damageTextPool = m_textPool;

        // the fatality of the grenade launcher (30): Explosionality
        var fatality = Prefab("explosionality", typeof(Explosionality));
        foreach (string c in new[] { "bomb", "flash", "explosion", "bigExplotion", "planets" })
            fatality.GetComponent<Explosionality>().Set("m_" + c, Scene.Child(fatality, c));
        Scene.Child(fatality, "audioSource", typeof(AudioSource));
        Scene.Child(fatality, "audioSource2", typeof(AudioSource));
        Scene.Obj("FatalityManager", typeof(FatalityManager)).GetComponent<FatalityManager>().Set("m_weaponFatalities",
            new List<FatalityManager.WeaponFatality> { new FatalityManager.WeaponFatality { m_weaponType = 30, m_fatalityPref = fatality } });

        // the Canvas: GUIManager with the health bar, the base GUI and the combo, as GUIManager.Init caches them
        var canvas = Scene.Obj("Canvas", typeof(GUIManager), typeof(GIFPreviewGUI));
        var gui = canvas.GetComponent<GUIManager>();
        Scene.SetStatic(typeof(GUIManager), "m_instance", gui);
        var health = Scene.Child(canvas, "HealthGUI_mobile", typeof(HealthGUI));
        foreach (string c in new[] { "health_bar", "health_val", "record" }) Scene.Child(health, c, typeof(RectTransform));
        Scene.Child(health, "health_val", typeof(Text));
        Scene.Child(health, "health_gradient", typeof(DamageGradient), typeof(Animator));
        Scene.Child(health, "record", typeof(DamageRecord), typeof(Animator));
        Scene.Child(health, "record/bg/bonus", typeof(Text));
        Scene.Child(health, "record/bg/name", typeof(Text));
        Scene.Child(health, "record/bg/triangle1");
        Scene.Child(health, "record/bg/triangle2");
        Scene.Child(health, "new_weapons", typeof(NewWeapons));
        foreach (string c in new[] { "damage_record", "record_bar", "weapons_1", "weapons_dungeon", "weapons_hand" }) Scene.Child(health, c);
        var baseGui = Scene.Child(canvas, "BaseGUI_mobile", typeof(BaseGUI));
        foreach (string c in new[] { "achievement_1", "achievement_2", "achievement_3" }) Scene.Child(baseGui, c, typeof(GUIAchievement));
        Scene.Child(baseGui, "money", typeof(Text), typeof(Animator));
        Scene.Child(baseGui, "upgrades", typeof(Animator));
        foreach (string c in new[] { "all_screen_black", "all_screen_hit_1", "all_screen_hit_2" }) Scene.Child(baseGui, c);
        var combo = Scene.Child(canvas, "combo", typeof(Combo), typeof(Animator), typeof(AudioSource));
        Scene.Child(combo, "Text", typeof(Text));
        Scene.Child(combo, "boltText", typeof(Text));
        gui.Set("m_healthGUI", health).Set("m_baseGUI", baseGui.GetComponent<BaseGUI>()).Set("m_combo", combo.GetComponent<Combo>())
            .Set("m_buildingGUI", Scene.Child(canvas, "BuildingGUI_mobile"));
        baseGui.GetComponent<BaseGUI>().Init();
        m_health = health.GetComponent<HealthGUI>();
        m_health.StartInit();
        m_health.SetRecordDamage(0, false, true); // as GameSave.Load<mode> does
        Engine.Frame();

        // the dummy (Game.CreateRagdoll) and its drop (Game.StartGame)
        var ragdoll = Scene.Ragdoll(new GameObject("ragdoll"));
        game.Set("m_guiManager", gui).Set("m_healthGUI", m_health)
            .Set("m_damagesManager", damages.GetComponent<DamagesManager>())
            .Set("m_fatalityManager", GameObject.Find("FatalityManager").GetComponent<FatalityManager>())
            .Set("m_decalManager", GameObject.Find("DecalManager").GetComponent<DecalManager>())
            .Set("m_ragdollScript", m_ragdoll = ragdoll.GetComponent<Ragdoll>());
        // The HealthGUI is tied to the dummy before the dummy inits, and a frame passes before the
        // drop.
        m_health.Init(m_ragdoll);
        m_ragdoll.Init();
        RagdollDamageChecker.Init();
        RagdollDamageChecker.ResetRecord(); // as the last round's Game.StopPlay did
        Engine.Frame();
        m_ragdoll.Drop();
        Game.state = Game.PLAY_MODE;
    }

    RagdollPart Part(int type) { return m_ragdoll.GetPartByType(type); }

    // a grenade (weapon 30) hits the part, as the physics engine delivers it
    void Hit(int type, int damage)
    {
        // Every hit uses a new bullet, tagged "bullet", typed as a grenade and given its damage.
        // The collision goes straight to the part's handler without any physics step.
        var bullet = Scene.Obj("bullet", typeof(BulletStat), typeof(CircleCollider2D));
        bullet.tag = "bullet";
        var stat = bullet.GetComponent<BulletStat>();
        stat.m_type = BulletStat.BulletType.GRANATOMET;
        stat.m_damage = damage;
        // The Collision2D carries only the collider; no contact points are filled in.
        Part(type).gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = bullet.GetComponent<Collider2D>() });
    }

    [Fact]
    public void ARoundDamagesThePartsHitShowsNumbersStoresTheRecordAndEndsInACountedFatality()
    {
        StartRound(GameMode.M_LAB_STORY);

        Hit(RagdollPart.T_HEAD, 1000);
        Assert.Equal(1000f, m_ragdoll.GetTotalDamage(), 2);
        Assert.Equal(650f, Part(RagdollPart.T_HEAD).GetCurrHealth(), 2);
        // 0.4 s lets the number and the health text show. A further 1 s puts the number back in
        // the pool, hidden.
        Engine.Run(0.4f);
        var shown = m_textPool.transform.GetChild(0).gameObject;
        Assert.True(shown.activeSelf);
        Assert.Equal("1000", shown.transform.Find("text").GetComponent<TextMesh>().text);
        Assert.Equal("1000", m_health.transform.Find("health_val").GetComponent<Text>().text);
        // The record bar's width is the damage share of 16100: 1000 / 16100 ≈ 0.0621.
        Assert.Equal(1000f / 16100f, m_health.transform.Find("record_bar").localScale.x, 4);
        Engine.Run(1f);
        Assert.False(shown.activeSelf);

        // hits until the dummy is finished
        foreach (int part in new[] { RagdollPart.T_ARM_L_1, RagdollPart.T_ARM_R_1, RagdollPart.T_LEG_L_1, RagdollPart.T_LEG_R_1,
            RagdollPart.T_ARM_L_0, RagdollPart.T_ARM_R_0, RagdollPart.T_LEG_L_0, RagdollPart.T_LEG_R_0, RagdollPart.T_HEAD, RagdollPart.T_BODY_0 })
            Hit(part, 5000);
        Engine.Run(0.4f);
        int damage = (int)m_ragdoll.GetTotalDamage();
        // There is still one pooled number, so the same object was reused rather than a second one
        // made.
        Assert.Equal(1, m_textPool.transform.childCount);
        Assert.True(shown.activeSelf);
        // The reused number shows the damage since it came back: the total less the first 1000,
        // give or take 1 for rounding.
        Assert.InRange(int.Parse(shown.transform.Find("text").GetComponent<TextMesh>().text), damage - 1001, damage - 999);
        var fatalities = GameObject.Find("FatalityManager").GetComponent<FatalityManager>();
        Assert.NotNull(fatalities.currentFatality.GetComponent<Explosionality>());
        Assert.Equal(30, FatalityManager.currentFatalityType);
        Assert.Equal(Game.FATALITY_MODE, Game.state);
        Assert.Equal(1, GameSave.GetFatalityCounter(74));

        // the dummy goes (Game.DestroyRagdoll): the new record is the mode's and pays its share of $3000
        m_health.Stop();
        Assert.Equal(damage, GameSave.gameData.m_damageRecordStory);
        // The $ paid is GetMoneyForDamage of the share, e.g. 16100 damage would be a share of 1,
        // on top of the 75 $ from StartRound.
        Assert.Equal(75 + PlayerMoney.GetMoneyForDamage(damage / 16100f), PlayerMoney.GetDollars());
    }

    [Fact]
    public void ARecordNotBeatenStaysAndPaysNothing()
    {
        StartRound(GameMode.M_LAB_STORY);
        // The record is set both in the save and in the HealthGUI; the 1000 damage below doesn't
        // beat it.
        GameSave.gameData.m_damageRecordStory = 5000;
        m_health.SetRecordDamage(5000, false, true);

        Hit(RagdollPart.T_HEAD, 1000);
        Engine.Run(0.4f);
        m_health.Stop();
        Assert.Equal(5000, GameSave.gameData.m_damageRecordStory);
        Assert.Equal(75, PlayerMoney.GetDollars());
    }

    // the part a caller names takes the blow, 15 % of it going to the body
    [Fact]
    public void ThePartNamedTakesTheDamageAndTheBodyItsShare()
    {
        StartRound(GameMode.M_LAB_STORY);

        // The body loses 15 % of 100, so it reads 1595 from 1610; the leg isn't touched and keeps
        // 1500.
        Assert.Equal(100f, m_ragdoll.DealDamage(RagdollPart.T_HEAD, 100, 9, Vector2.zero), 3);
        Assert.Equal(1415f, Part(RagdollPart.T_HEAD).GetCurrHealth(), 3);
        Assert.Equal(1595f, Part(RagdollPart.T_BODY_0).GetCurrHealth(), 3);
        Assert.Equal(1500f, Part(RagdollPart.T_LEG_L_0).GetCurrHealth(), 3);

        Assert.Equal(100f, m_ragdoll.DealDamage(RagdollPart.T_LEG_L_0, 100, 9, Vector2.zero), 3);
        Assert.Equal(1457.5f, Part(RagdollPart.T_LEG_L_0).GetCurrHealth(), 3);
        Assert.Equal(1263.875f, Part(RagdollPart.T_LEG_L_1).GetCurrHealth(), 3);
        // The head keeps 1415: a leg hit doesn't reach it.
        Assert.Equal(1415f, Part(RagdollPart.T_HEAD).GetCurrHealth(), 3);
        Assert.Equal(1587.875f, Part(RagdollPart.T_BODY_2).GetCurrHealth(), 3);

        // the body alone does not finish the dummy while a limb stands: its main part keeps 1
        m_ragdoll.DealDamage(RagdollPart.T_BODY_0, 6000, 9, Vector2.zero, true);
        Assert.Equal(1f, Part(RagdollPart.T_BODY_0).GetCurrHealth());
        Assert.False(m_ragdoll.inFatality);
    }

    // Sandbox: cold weapons (the axe, 9) deal 1.7 times their damage, others (the minigun, 5) theirs
    [Fact]
    public void InSandboxColdWeaponsDealMore()
    {
        StartRound(GameMode.M_SANDBOX);

        // 1.7 × 100 = 170.
        Assert.Equal(170f, m_ragdoll.DealDamage(RagdollPart.T_HEAD, 100, 9, Vector2.zero), 3);
        Assert.Equal(100f, m_ragdoll.DealDamage(RagdollPart.T_HEAD, 100, 5, Vector2.zero), 3);
    }

    // Sandbox collects the damage of one kind of weapon: a weapon counted as another (2 as 1) sets the kind, and a
    // weapon of another kind then fails it
    [Fact]
    public void InSandboxAWeaponOfAnotherKindFailsTheKindCollected()
    {
        StartRound(GameMode.M_SANDBOX);

        m_ragdoll.DealDamage(RagdollPart.T_HEAD, 1, 2, Vector2.zero);
        Assert.False(RagdollDamageChecker.isFailOnThisPlay);
        m_ragdoll.DealDamage(RagdollPart.T_HEAD, 1, 9, Vector2.zero);
        Assert.True(RagdollDamageChecker.isFailOnThisPlay);
    }

    // an achievement counts only what it asks for: four of each of three kinds of monsters (289), two wall guns with no
    // other weapon between them (17)
    [Fact]
    public void AchievementsCountOnlyWhatTheyAskFor()
    {
        var monsters = new Achievement289();
        monsters.Init();
        // Twelve goblins alone are not enough, because each of the three kinds needs four.
        for (int i = 0; i < 12; i++) Achievement289.ProgressGoblins();
        monsters.Update();
        Assert.False(monsters.IsCompleted());
        for (int i = 0; i < 4; i++) { Achievement289.ProgressFishes(); Achievement289.ProgressMonsters(); }
        monsters.Update();
        Assert.True(monsters.IsCompleted());

        BaseAchievement guns = new Achievement17();
        guns.Init();
        Achievement17.Progress(GridElement.PLACEMENT_L_WALL);
        // An attack by weapon 9 between the two wall guns means they no longer count as a pair.
        guns.OnWeaponAttack(9, null);
        Achievement17.Progress(GridElement.PLACEMENT_R_WALL);
        guns.Update();
        Assert.False(guns.IsCompleted());
    }
}
