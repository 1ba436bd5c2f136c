/*
 * Places a LogoScene object, runs game time across its three-second mark and checks that
 * "video_permission" is the only scene loaded, that it becomes active, and that the logo object is
 * gone.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The launch — LogoScene leaves the logo after 3 s of game time for "video_permission".
public class LaunchTests : PlayerTest
{
    [Fact]
    public void LogoSceneLoadsVideoPermissionAfterThreeSecondsAndGoes()
    {
        var loaded = new List<string>();
        Engine.SceneLoaded += loaded.Add;
        var logo = new GameObject("LogoScene");
        logo.AddComponent<LogoScene>();

        // 2.9 s and then 0.2 s bracket the 3 s mark, so no load may happen before it and exactly
        // one happens after 3.1 s.
        Engine.Run(2.9f);
        Assert.Empty(loaded);
        Assert.True(logo);

        Engine.Run(0.2f);
        Assert.Equal(new[] { "video_permission" }, loaded);
        Assert.Equal("video_permission", Engine.activeScene);
        Assert.False(logo);
        Assert.Null(GameObject.Find("LogoScene"));
    }
}
