/*
 * Runs gameplay scripts through the UnityStandIn Host as xUnit facts. Each test calls Stage.Reset,
 * builds a scene from GameObjects and components, and advances it with Host.RunFrames. It feeds in
 * contacts with Host.Collide, or input with Host.PressKey and Host.Click. It then checks
 * MissionControl fields, PlayerPrefs, played clips, GUI text and the loaded level. Host state is
 * static and shared between tests, so the assembly turns off parallel runs. Frame counts in these
 * tests assume 50 frames per second, so a 2 s wait is anything over 100 frames.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Serves both as a spawn position and as a zero relative velocity passed to Host.Collide.
    /// </summary>
    static readonly Vector3 O = new Vector3(0, 0, 0);

    /// <summary>
    /// Level builders passed to Host.RegisterLevel don't call Stage.Main, so they call this to give
    /// the loaded scene an object tagged MainCamera.
    /// </summary>
    static void Cam() { Stage.Make("_MainCamera", new Vector3(0, 10, 0), typeof(Camera)).tag = "MainCamera"; }

    /// <summary>
    /// The BoxCollider is added after the listed components, so plain objects such as walls and
    /// ground, which have no script, can still take part in Host.Collide.
    /// </summary>
    static GameObject Box(string name, string tag, params Type[] components)
    {
        GameObject g = Stage.Make(name, O, components);
        g.AddComponent<BoxCollider>();
        g.tag = tag;
        return g;
    }

    /// <summary>
    /// Required points and allowed hits are both 1, so one touch of Bonus finishes the level and
    /// one touch of Rock reaches the hit limit. Returns the Player box, which the caller collides
    /// with.
    /// </summary>
    static GameObject Course()
    {
        MissionControl m = Stage.Main();
        m.MissionRequiredValue = m.MissionAllowedNegativeValue = 1;
        Box("Bonus", "Untagged", typeof(TouchBonus));
        Box("Rock", "Untagged", typeof(NegativeHit));
        return Box("Player", "Player");
    }

    static GameObject Find(string name) { return GameObject.Find(name); }
    static Vector3 V(float x) { return new Vector3(x, 0, 0); }
    /// <summary>
    /// Matches whole GUI entries exactly, not substrings.
    /// </summary>
    static bool Shows(string text) { return Host.Gui.Any(r => r.Text == text); }

    [Fact]
    public void PickupsAddPointsAndFinishTheLevel()
    {
        Stage.Reset();
        // The counter is static, so it is cleared here before this test counts pickups.
        BeverageBox.BoxesPickedUp = 0;
        MissionControl mc = Stage.Main();
        mc.MissionRequiredValue = 3;
        GameObject player = Box("Player", "Player");
        GameObject box = Box("Box", "Untagged", typeof(BeverageBox)), bonus = Box("Bonus", "Untagged", typeof(TouchBonus));
        AudioClip clip = box.GetComponent<BeverageBox>().Sound = new AudioClip();
        // One frame runs before any contact, as in every test here, so the scripts have started.
        Host.RunFrames(1);

        Host.Collide(player, box, O);
        Host.Collide(player, bonus, O);
        // The bonus is touched twice, once from each side, but adds only one point. Points reach
        // 2: one from the box and one from the bonus. The clip list shows the box's sound,
        // followed by a null entry.
        Host.Collide(bonus, player, O);
        Assert.Equal(2, mc.MissionCurrentValue);
        Assert.Equal(1, BeverageBox.BoxesPickedUp);
        Assert.Equal(new[] { clip, null }, Host.ClipsPlayed);
        // The picked-up box is still found in the same frame and is gone only after the next
        // frame.
        Assert.NotNull(Find("Box"));
        Host.RunFrames(1);
        Assert.Null(Find("Box"));
        // Two of three points leave the status at 0. A second box brings the points to 3 and the
        // status to 1.
        Assert.Equal(0, mc.MissionStatus);
        Host.Collide(player, Box("Box2", "Untagged", typeof(BeverageBox)), O);
        Assert.Equal(1, mc.MissionStatus);
    }

    [Fact]
    public void HitsDamageAndGroundTouchFailTheLevel()
    {
        Stage.Reset();
        MissionControl mc = Stage.Main();
        mc.MissionAllowedNegativeValue = 2;
        GameObject player = Box("Player", "Player"), rock = Box("Rock", "Untagged", typeof(NegativeHit));
        Host.RunFrames(1);
        Host.Collide(player, rock, O);
        // A second contact with the same rock does not count again, so the hit count stays 1.
        Host.Collide(player, rock, O);
        Assert.Equal(1, mc.MissionNegativeValue);
        // A new rock brings the hits to 2, equal to the allowed value, which sets the failure text
        // at once. Status 2 only follows after the 110-frame wait, which is longer than 2 s.
        Host.Collide(player, Box("Rock2", "Untagged", typeof(NegativeHit)), O);
        Assert.Equal("Too many negative hits", mc.MissionDescription);
        Host.RunFrames(110);
        Assert.Equal(2, mc.MissionStatus);

        Stage.Reset();
        // With OptionVibrate at 1, each of the four damaging hits below vibrates once.
        PlayerPrefs.SetInt("OptionVibrate", 1);
        mc = Stage.Main();
        mc.IsHealthUsed = true;
        player = Box("Player", "Player", typeof(PlayerDamage));
        GameObject wall = Box("Wall", "Untagged");
        Host.RunFrames(1);
        // Each 600-speed contact costs 30 health: 100 → 70 → 40 → 10. The fourth hit stops at 0
        // rather than going to -20. The third hit passes the wall first, so argument order does
        // not matter to PlayerDamage.
        Host.Collide(player, wall, V(600));
        Assert.Equal(70f, mc.Health, 3);
        Host.Collide(player, wall, V(600));
        Assert.Equal("Medium damage\nHealth: 40%", mc.MissionDescription);
        Host.Collide(wall, player, V(600));
        Assert.Equal("Heavy damage\nHealth: 10%", mc.MissionDescription);
        Host.Collide(player, wall, V(600));
        Assert.Equal(0f, mc.Health);
        Assert.Equal("Total damage", mc.MissionDescription);
        Assert.Equal(4, Host.Vibrations);

        Stage.Reset();
        mc = Stage.Main();
        GameObject crate = Box("Crate", "Untagged", typeof(WorldTouch));
        // The crate starts parented to Truck. Touching the ground detaches it and fails the level.
        crate.transform.parent = Stage.Make("Truck", O).transform;
        Host.RunFrames(1);
        Host.Collide(crate, Box("Ground", "Untagged"), O);
        Assert.Null(crate.transform.parent);
        Assert.Equal("Box hit the ground!", mc.MissionDescription);
    }

    [Fact]
    public void EnemyContactsLowerEnemyHealthUntilWon()
    {
        Stage.Reset();
        MissionControl mc = Stage.Main();
        mc.EnemyHealthX = 100;
        GameObject player = Box("Player", "Player", typeof(PlayerDamage)), enemy = Box("Enemy", "Enemy", typeof(EnemyDamage));
        Host.RunFrames(1);

        // At the same speed of 20, contact with the player costs the enemy 8 (100 → 92) but a wall
        // costs only 2 (→ 90). The 300-speed hit by the player empties the rest and completes the
        // level.
        Host.Collide(enemy, player, V(20));
        Assert.Equal(92f, mc.EnemyHealthX, 3);
        Host.Collide(enemy, Box("Wall", "Untagged"), V(20));
        Assert.Equal(90f, mc.EnemyHealthX, 3);
        Assert.Equal(0, mc.MissionStatus);
        Host.Collide(player, enemy, V(300));
        Assert.Equal(0f, mc.EnemyHealthX);
        Assert.Equal(1, mc.MissionStatus);
    }

    [Fact]
    public void PlayerPositionHidesBriefingAndWaterFails()
    {
        Stage.Reset();
        MissionControl mc = Stage.Main();
        mc.MissionDescription = "Briefing";
        AudioClip splash = mc.Sound = new AudioClip();
        // ObjectToMissionControl copies this object's position into PlayerPos, here (0, 5, 0)
        // after one frame.
        Transform car = Stage.Make("Player", new Vector3(0, 5, 0), typeof(ObjectToMissionControl)).transform;
        Host.RunFrames(1);
        Assert.Equal(new Vector3(0, 5, 0), mc.PlayerPos);

        // One unit per frame at 50 frames per second gives the speed of 50.
        for (int i = 0; i < 90; i++) { car.Translate(1, 0, 0); Host.RunFrames(1); }
        Assert.Equal(50f, mc.PlayerSpeed, 1);
        Host.RunFrames(20);
        Assert.True(Shows("Briefing"));
        // A 0.4-unit step in one frame reads as 0.4 × 50 = 20 units/s. After this step the
        // briefing is no longer drawn.
        car.Translate(0.4f, 0, 0);
        Host.RunFrames(1);
        Assert.Equal(20f, mc.PlayerSpeed, 1);
        Assert.False(Shows("Briefing"));

        // Below y 0 the splash plays once within 10 frames and sets the failure text. The level
        // fails after the usual 2 s wait.
        car.position = new Vector3(0, -1, 0);
        Host.RunFrames(10);
        Assert.Equal(new[] { splash }, Host.ClipsPlayed);
        Assert.Equal("Sleeping with the fishes", mc.MissionDescription);
        Host.RunFrames(100);
        Assert.Equal(2, mc.MissionStatus);
    }

    [Fact]
    public void ClockHudNamesMessagesAndScale()
    {
        Stage.Reset();
        // The key is spelled as the game reads it.
        PlayerPrefs.SetInt("Difficulity", 0);
        MissionControl mc = Stage.Main();
        mc.TimeLimit = 10;
        mc.MissionRequiredValue = 5;
        mc.MissionCurrentValue = 2;
        mc.MissionAllowedNegativeValue = 3;
        mc.EnemyHealthX = 50;
        mc.Checkpoints = new[] { Stage.Make("Goal", new Vector3(30, 0, 40), typeof(MeshRenderer)) };
        // MissionControl writes its HUD values into these objects' names. After 5 frames they are
        // still untouched; after 15 they hold the time, health and checkpoint readings. The goal
        // at (30, 0, 40) lies 50 from the origin.
        GameObject[] hud = { Stage.Make("_Time", O), Stage.Make("_Health", O), Stage.Make("_Target", O) };
        Host.RunFrames(5);
        Assert.Equal("_Time", hud[0].name);
        Host.RunFrames(10);
        Assert.Equal(new[] { "10;10", "100", "-37;50" }, hud.Select(g => g.name));

        // A 40-character name on _Main is taken as a message. The name goes back to "_Main" on the
        // next frame, and the text is drawn later.
        string message = new string('m', 40);
        mc.name = message;
        Host.RunFrames(1);
        Assert.Equal("_Main", mc.name);
        Host.RunFrames(173);
        Assert.True(Shows(message));
        Host.RunFrames(20);
        Assert.True(Shows("Points: 2/5") && Shows("Hits: 0/3") && Shows("Enemy: 50%"));

        // Frames so far total 5 + 10 + 1 + 173 + 20 + 300 = 509, or 10.18 s, which passes the 10 s
        // limit.
        Host.RunFrames(300);
        Assert.True(Shows("Time's up!"));
        Host.RunFrames(200);
        Assert.Equal("-2;10", hud[0].name);
        Assert.Equal(new Vector3(2, 1, 2), mc.transform.localScale);
    }

    [Fact]
    public void PauseAndResultMenus()
    {
        Stage.Reset();
        // The ad lists are static, so they are cleared before this test counts shown ads.
        Heyzap.HZInterstitialAd.Ready.Clear();
        Heyzap.HZInterstitialAd.Shown.Clear();
        // LastMission and LastLevel give the "Mission 1 Level  2" titles and the Mission01 key.
        // VersionType 1 lets the post-level ad show. SoundActive 0 keeps the listener volume at 0,
        // whether paused or not.
        PlayerPrefs.SetInt("LastMission", 1);
        PlayerPrefs.SetInt("LastLevel", 2);
        PlayerPrefs.SetInt("VersionType", 1);
        PlayerPrefs.SetInt("SoundActive", 0);
        Host.RegisterLevel("Game01_Level2", () => Course());
        Host.RegisterLevel("Game01_MainMenu", () => { });
        Host.LoadLevel("Game01_Level2");
        // Pausing sets timeScale to 0.0001, not 0, and opens the menu with Replay. A second Escape
        // restores 1.
        Host.PressKey(KeyCode.Escape);
        Host.RunFrames(1);
        Assert.Equal(0.0001f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(Shows("Replay"));
        Host.PressKey(KeyCode.Escape);
        Host.RunFrames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);

        Host.Collide(Find("Player"), Find("Rock"), O);
        // The ad and the failed screen appear only between frames 99 and 109 after the hit, that
        // is, after the 2 s fail wait.
        Host.RunFrames(99);
        Assert.Empty(Heyzap.HZInterstitialAd.Shown);
        Host.RunFrames(10);
        Assert.True(Shows("Mission 1 Level  2 failed!") && Shows("Menu"));
        Assert.Equal(new[] { "post-level" }, Heyzap.HZInterstitialAd.Shown);
        MissionControl first = Find("_Main").GetComponent<MissionControl>();
        // The left button on the result screen reloads the level. "Please wait..." shows while it
        // loads, and a new MissionControl exists after 8 frames.
        Host.Click(200, 220);
        Host.RunFrames(2);
        Assert.True(Shows("Please wait..."));
        Host.RunFrames(6);
        Assert.NotSame(first, Find("_Main").GetComponent<MissionControl>());

        Host.RunFrames(1);
        Host.Collide(Find("Player"), Find("Bonus"), O);
        Host.RunFrames(1);
        Assert.True(Shows("Mission 1 Level  2 completed!") && Shows("Next"));
        // The saved level becomes 3, one above the finished level 2.
        Assert.Equal(3, PlayerPrefs.GetInt("Mission01"));
        // From the completed screen, the middle button leads to Game01_MainMenu within 7 frames.
        Host.Click(400, 220);
        Host.RunFrames(7);
        Assert.Equal("Game01_MainMenu", Application.loadedLevelName);

        Host.LoadLevel("Game01_Level2");
        Host.PressKey(KeyCode.Escape);
        Host.RunFrames(1);
        // The right button on the pause menu shows the farewell text at once, but Application.Quit
        // is called only a few frames later.
        Host.Click(600, 220);
        Host.RunFrames(2);
        Assert.StartsWith("Thank you for playing", Host.Gui.Last().Text);
        Assert.False(Host.QuitCalled);
        Host.RunFrames(5);
        Assert.True(Host.QuitCalled);
    }

    [Fact]
    public void DrowningShowsGameOverThenMainMenu()
    {
        Stage.Reset();
        AudioClip splash = new AudioClip();
        Host.RegisterLevel("Game01_Level1", () =>
        {
            Cam();
            // At y 2 the car draws no GUI. Moving it to y 1 plays the splash. After 240 frames the
            // game-over screen lists the level name and three buttons, and it goes to MainMenu on
            // its own 20 frames later.
            Stage.Make("Car", new Vector3(0, 2, 0), typeof(CarDiving)).GetComponent<CarDiving>().Sound = splash;
        });
        Host.RegisterLevel("MainMenu", () => { });
        Host.LoadLevel("Game01_Level1");
        Host.RunFrames(10);
        Assert.Empty(Host.Gui);

        Find("Car").transform.position = new Vector3(0, 1, 0);
        Host.RunFrames(240);
        Assert.Equal(new[] { splash }, Host.ClipsPlayed);
        Assert.Equal(new[] { "Game01_Level1 (0):  Game over", "Replay", "Main Menu", "Quit" }, Host.Gui.Select(r => r.Text));
        Host.RunFrames(20);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void CarDivingButtonsReplayQuitAndOpenTheMenu()
    {
        Stage.Reset();
        Host.RegisterLevel("Sea", () => { Cam(); Stage.Make("Car", O, typeof(CarDiving)); });
        Host.RegisterLevel("MainMenu", () => { });
        Host.LoadLevel("Sea");
        Host.RunFrames(1);
        GameObject car = Find("Car");
        // Buttons sit at y 200: x 100 reloads the level, with a new Car and the four-entry menu
        // again; x 700 quits; x 400 opens MainMenu.
        Host.Click(100, 200);
        Host.RunFrames(2);
        Assert.NotSame(car, Find("Car"));
        Assert.Equal(4, Host.Gui.Count);
        Host.Click(700, 200);
        Host.RunFrames(1);
        Assert.True(Host.QuitCalled);
        Host.Click(400, 200);
        Host.RunFrames(1);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void FinishAndFailEachHappenOnceAndTheSavedLevelOnlyRises()
    {
        // Plays Course as mission 2, level 3, with a saved Mission02 value. It touches one object,
        // waits, touches the other, presses Escape, then runs past the fail wait. Returns the
        // _Main controller so its state can be checked.
        MissionControl Play(string first, int wait, string second, int saved)
        {
            Stage.Reset();
            PlayerPrefs.SetInt("LastMission", 2);
            PlayerPrefs.SetInt("LastLevel", 3);
            PlayerPrefs.SetInt("Mission02", saved);
            GameObject p = Course();
            Host.RunFrames(1);
            Host.Collide(p, Find(first), O);
            Host.RunFrames(wait);
            Host.Collide(p, Find(second), O);
            Host.PressKey(KeyCode.Escape);
            Host.RunFrames(110);
            return Find("_Main").GetComponent<MissionControl>();
        }

        // A finish first makes the later rock hit do nothing, and no failure text appears. Since 6
        // is above 3 + 1, the saved value stays 6.
        MissionControl mc = Play("Bonus", 110, "Rock", 6);
        Assert.Equal(new Vector3(1, 1, 1), mc.transform.localScale);
        Assert.Equal(6, PlayerPrefs.GetInt("Mission02"));
        Assert.Equal("", mc.MissionDescription);
        // 110 frames after the hit the level has already failed, so the bonus no longer finishes
        // it.
        mc = Play("Rock", 110, "Bonus", 6);
        Assert.Equal(new Vector3(2, 1, 1), mc.transform.localScale);
        Assert.Equal("Too many negative hits", mc.MissionDescription);
        // A finish during the 2 s fail wait stands.
        mc = Play("Rock", 30, "Bonus", 2);
        Assert.Equal(new Vector3(1, 1, 1), mc.transform.localScale);
        Assert.True(Shows("Mission 2 Level  3 completed!"));
        // The saved value rises from 2 to 4, one above level 3.
        Assert.Equal(4, PlayerPrefs.GetInt("Mission02"));

        // Time's up starts a fail wait each frame; the first to end fails the level and shows
        // the ad, and the rest leave a Quit clicked on the failed screen alone.
        Stage.Reset();
        Heyzap.HZInterstitialAd.Ready.Clear();
        Heyzap.HZInterstitialAd.Shown.Clear();
        PlayerPrefs.SetInt("VersionType", 1);
        Course();
        mc = Find("_Main").GetComponent<MissionControl>();
        // A 1 s limit is passed well within 160 frames (3.2 s).
        mc.TimeLimit = 1;
        Host.RunFrames(160);
        Assert.Equal(2, mc.MissionStatus);
        Host.Click(600, 220);
        Host.RunFrames(20);
        Assert.StartsWith("Thank you for playing", Host.Gui.Last().Text);
        Assert.Equal(new[] { "post-level" }, Heyzap.HZInterstitialAd.Shown);
    }

    [Fact]
    public void PlayerDamageSkipsRespawnVibratesOnlyOnOneAndNeedsHealthUsed()
    {
        Stage.Reset();
        // With OptionVibrate at 2, no hit vibrates.
        PlayerPrefs.SetInt("OptionVibrate", 2);
        MissionControl mc = Stage.Main();
        mc.IsHealthUsed = true;
        GameObject player = Box("Player", "Player", typeof(PlayerDamage)), wall = Box("Wall", "Untagged");
        Host.RunFrames(1);

        // A contact with an object tagged Respawn does no damage, even at 2000.
        Host.Collide(player, Box("Pad", "Respawn"), V(2000));
        Assert.Equal(100f, mc.Health);
        // 1600 costs 80 health, leaving 20%. Both this and the 600 → 30 case fit a loss of one
        // twentieth of the contact speed.
        Host.Collide(player, wall, V(1600));
        Assert.Equal("Heavy damage\nHealth: 20%", mc.MissionDescription);
        Assert.Equal(0, Host.Vibrations);
        // With health turned off, a 2000-speed hit changes nothing and never fails the level.
        mc.IsHealthUsed = false;
        Host.Collide(player, wall, V(2000));
        Host.RunFrames(110);
        Assert.Equal(20f, mc.Health, 3);
        Assert.Equal(0, mc.MissionStatus);
    }

    [Fact]
    public void FreeModeTurnsOffFailuresAndFinishes()
    {
        Stage.Reset();
        // With MissionMode at 4, every limit below is set to 1, yet nothing changes and the status
        // stays 0.
        PlayerPrefs.SetInt("MissionMode", 4);
        MissionControl mc = Stage.Main();
        mc.TimeLimit = mc.MissionAllowedNegativeValue = mc.MissionRequiredValue = 1;
        mc.EnemyHealthX = 1;
        mc.IsHealthUsed = true;
        GameObject player = Box("Player", "Player", typeof(PlayerDamage)), target = Stage.Make("_Target", O);
        Host.RunFrames(1);

        Host.Collide(player, Box("Rock", "Untagged", typeof(NegativeHit)), V(2000));
        Host.Collide(player, Box("Bonus", "Untagged", typeof(TouchBonus)), O);
        Host.Collide(player, Box("Enemy", "Enemy"), V(2000));
        Host.RunFrames(300);
        Assert.Equal("Freedom mode", mc.MissionDescription);
        Assert.Equal(new[] { 0f, 100f, 0f, 1f }, new[] { mc.MissionNegativeValue, mc.Health, mc.EnemyHealthX, mc.MissionCurrentValue });
        Assert.Equal(0, mc.MissionStatus);
        // No Checkpoints are set here, and the target HUD reads "No target".
        Assert.Equal("No target", target.name);
    }

    [Fact]
    public void WorldTouchFailsOnlyOnGroundOutsideFreePlay()
    {
        Stage.Reset();
        // FreeMode is read when each crate starts. The first crate sees 1 and the other two see 2.
        PlayerPrefs.SetInt("FreeMode", 1);
        MissionControl mc = Stage.Main();
        Transform truck = Stage.Make("Truck", O).transform;
        GameObject[] crates = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            crates[i] = Box("Crate", "Untagged", typeof(WorldTouch));
            crates[i].transform.parent = truck;
            Host.RunFrames(1);
            PlayerPrefs.SetInt("FreeMode", 2);
        }
        crates[1].GetComponent<WorldTouch>().FailLevelOnTouch = false;
        GameObject platform = Box("Platform", "Platform");

        // Crate 0 (FreeMode 1) is detached by the ground without failing. Crate 1 has failing
        // turned off, so the platform detaches it without a fail. Crate 2 stays on the truck when
        // it touches the Player-tagged car, and the platform then fails the level.
        Host.Collide(crates[0], Box("Ground", "Untagged"), O);
        Host.Collide(crates[1], platform, O);
        Host.Collide(crates[2], Box("Car", "Player"), O);
        Assert.Equal(new[] { null, null, truck }, crates.Select(c => c.transform.parent));
        Assert.Equal("", mc.MissionDescription);
        Host.Collide(crates[2], platform, O);
        Assert.Equal("Box hit the ground!", mc.MissionDescription);
    }

    [Fact]
    public void PickupsAndHitsIgnoreOtherContacts()
    {
        Stage.Reset();
        BeverageBox.BoxesPickedUp = 0;
        MissionControl mc = Stage.Main();
        mc.MissionRequiredValue = mc.MissionAllowedNegativeValue = 5;
        // Tagged Enemy rather than Player, so the box, bonus and rock ignore its contacts and the
        // box is not removed.
        GameObject car = Box("Car", "Enemy");
        Host.RunFrames(1);
        foreach (Type t in new[] { typeof(BeverageBox), typeof(TouchBonus), typeof(NegativeHit) })
            Host.Collide(car, Box(t.Name, "Untagged", t), O);
        Host.RunFrames(1);
        Assert.Equal(0, BeverageBox.BoxesPickedUp + mc.MissionCurrentValue + mc.MissionNegativeValue);
        Assert.NotNull(Find("BeverageBox"));
    }
}
