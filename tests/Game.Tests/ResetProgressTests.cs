/*
 * Builds a save with progress in the Lab, the Dungeon and the Hand mode, plus an empty room file
 * for each. It then resets one mode from the menu, reloads the save, and compares every mode's
 * progress and room file. The expected state is the snapshot taken before the reset, with the
 * reset mode's row replaced.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The main menu resets the Lab, the Dungeon or the Armory: that mode's achievements, upgrades, money and record
// are cleared and saved, its room file is deleted, and the other modes keep theirs; on a brand-new save too.
public class ResetProgressTests : PlayerTest
{
    /// <summary>
    /// Returns one row per mode: completed achievements, upgrades, €, $ and record. The first 39
    /// upgrade slots count as the Lab's and the rest as the Dungeon's. The third row counts opened
    /// hand weapons and the box flag, and always holds 0 for $.
    /// </summary>
    static int[][] Progress()
    {
        GameData d = GameSave.gameData;
        return new[] {
            new[] { (int)GameSave.GetCompletedLabAchievementNum(), d.m_upgrades.Take(39).Sum(), d.m_euros, d.m_dollars, d.m_damageRecordStory },
            new[] { (int)GameSave.GetCompletedDungeonAchievementNum(), d.m_upgrades.Skip(39).Sum(), d.m_eurosDungeon, d.m_dollarsDungeon, d.m_damageRecordDungeon },
            new[] { (int)GameSave.GetCompletedHandAchievementNum(), d.m_openedWeaponsHand.Count, d.m_box1Destroyed ? 1 : 0, 0, d.m_damageRecordHand } };
    }

    [Theory]
    [InlineData(0, "ShowResetProgressMenu")]
    [InlineData(1, "ShowResetDungeonProgressMenu")]
    [InlineData(2, "ShowResetHandProgressMenu")]
    [InlineData(1, "ShowResetDungeonProgressMenu", true)]
    public void ResetClearsThatModeOnly(int mode, string show, bool brandNewSave = false)
    {
        Scene.SetStatic(typeof(GameMode), "m_mode", GameMode.M_MAIN_MENU);
        GameSave.Load();
        if (!brandNewSave)
        {
            GameSave.SetUpgrades(Enumerable.Repeat(1, 77).ToArray());
            foreach (int a in new[] { 0, 117, 118, 215, 216, 291 }) GameSave.CompleteAchievement(a);
            GameData d = GameSave.gameData;
            d.m_euros = d.m_eurosDungeon = 5;
            d.m_dollars = d.m_dollarsDungeon = 500;
            d.m_damageRecordStory = d.m_damageRecordDungeon = d.m_damageRecordHand = 900;
            d.m_box1Destroyed = true;
            GameSave.OpenHandModeWeapon(3);
            GameSave.Save();
        }
        string[] rooms = { GameSave.GetLabRoomFileName(), GameSave.GetDungeonRoomFileName(), GameSave.GetHandRoomFileName() };
        // Empty files are enough, because only their existence is checked after the reset.
        foreach (string r in rooms) File.WriteAllText(r, "");
        int[][] expected = Progress();
        // After a reset, the Lab and Dungeon rows expect everything to be zero except 75 dollars,
        // and the Hand row expects all zeros.
        expected[mode] = mode == 2 ? new int[5] : new[] { 0, 0, 0, 75, 0 };

        // The main menu scene, as MainMenuGUI.Start finds it.
        Scene.Obj("Main Camera", typeof(Camera));
        GameObject canvas = Scene.Obj("Canvas", typeof(Canvas), typeof(MainMenuGUI));
        const string D = "doors_holder/doors_mobile/", B = D + "mainMenuButtons/", O = D + "options/";
        void Add(string paths, params Type[] t) { foreach (string p in paths.Split(' ')) Scene.Child(canvas, p, t); }
        foreach (string b in "play play2 armory sandbox desert".Split(' '))
        {
            Add(B + b, typeof(Button), typeof(MenuButtonProgress));
            Add(B + b + "/progress", typeof(Image));
            Add(B + b + "/progress_txt " + B + b + "/Text " + B + b + "/text " + B + b + "/sandbox_help_text", typeof(Text));
        }
        Add(B + "option/Text " + B + "exit/Text " + D + "confirm_reset_progress/Text " + D + "confirm_reset_progress/yes/Text "
            + D + "confirm_reset_progress/no/Text " + D + "loading_text " + O + "t_general " + O + "t_music " + O + "t_sounds "
            + O + "t_language doors_holder/tips_mobile/Text", typeof(Text));
        Add(O + "allSound " + O + "effects " + O + "music", typeof(Slider));
        Add(D + "Button", typeof(Button));
        Add("doors_holder/doors_pc doors_holder/authors back ControllerOptions " + D + "authors_holder " + O + "lang " + O + "restore_purchases "
            + B + "sandbox/sandbox_help " + B + "desert/sandbox_help");
        // One frame lets MainMenuGUI.Start find all the children built above.
        Engine.Frame();

        var menu = canvas.GetComponent<MainMenuGUI>();
        // The Show method picked by the test data decides which mode the shared ResetStoryProgress
        // call then resets, so the two calls must come in this order.
        typeof(MainMenuGUI).GetMethod(show).Invoke(menu, null);
        menu.ResetStoryProgress();
        // The reset mode's button is refreshed at once and reads 0 over that mode's total.
        Assert.Equal("0/" + new[] { 118, 98, 76 }[mode], canvas.transform.Find(B + new[] { "play", "play2", "armory" }[mode] + "/progress_txt").GetComponent<Text>().text);

        // Reloading proves the cleared values were saved, not only changed in memory.
        GameSave.Load();
        Assert.Equal(expected, Progress());
        // Only the reset mode's room file is gone.
        Assert.Equal(Enumerable.Range(0, 3).Select(i => i != mode), rooms.Select(File.Exists));
    }
}
