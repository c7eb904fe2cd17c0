/*
 * Drives the game end to end through a Host built from a fresh scene, and checks level layout,
 * running, obstacles, settings and the success-rate display. Every test begins with Game.Start,
 * which wipes PlayerPrefs, points HttpClient's default proxy at a local stats server, applies the
 * test's own saved settings and builds the scene. Tests then feed the host text commands in order
 * and read back scene objects, panels and printed console output. PlayerPrefs, Console.Out and the
 * default proxy are shared by the whole process, so tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    /// <summary>
    /// Started once for the whole run and serving from stats.txt beside the test binaries; the
    /// returned port is where Start routes HTTP traffic.
    /// </summary>
    static readonly int statsPort = StatsServer.Start(Path.Combine(AppContext.BaseDirectory, "stats.txt"), 0);

    /// <summary>
    /// Sends HttpClient requests through a proxy on loopback at the given port, so the game's stats
    /// requests reach whatever listens there, or fail if nothing does.
    /// </summary>
    public static void Proxy(int port)
    {
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
    }

    /// <summary>A fresh install, with the settings that setup saves, started by the example's host.</summary>
    public static Host Start(Action setup = null)
    {
        // Cleared first so each test sees a fresh install; setup runs after this so its values
        // survive.
        PlayerPrefs.DeleteAll();
        // Set before setup so a test can still point the proxy elsewhere, as the closed-port stats
        // test does.
        Proxy(statsPort);
        if (setup != null) setup();
        return new Host(Scene.Build());
    }

    /// <summary>
    /// Returns everything written to Console during action; the game's reports and vibration calls
    /// are read from this text.
    /// </summary>
    public static string Output(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        // The finally puts the old writer back even if action throws, so later tests keep printing
        // to the real console.
        try { action(); }
        finally { Console.SetOut(old); }
        return printed.ToString();
    }

    /// <summary>
    /// Commands run strictly in the given order, each finished before the next, so a list such as
    /// swipe, climb, wait reads as a script.
    /// </summary>
    public static void Do(this Host host, params string[] commands)
    {
        foreach (string c in commands) host.Do(c);
    }
}

public class LevelTests
{
    [Fact]
    public void FirstLevelIsBuiltFromItsFile()
    {
        Host host = Game.Start();
        UIManager ui = host.scene.ui;
        LevelGenerator level = host.scene.level;
        // Level 1 is what loads when PlayerPrefs is empty.
        Assert.Equal("1", level.levelNumber);
        // Live objects counted by tag: 9 friends, 7 enemies and 4 neutral obstacles, 20 in all,
        // the figure later tests expect after a reset.
        Assert.Equal(new[] { 9, 7, 4 }, new[] { "Friend", "Enemy", "Neutral" }.Select(t => host.Live().Count(o => o.CompareTag(t))));
        Assert.Equal(UIManager.max_Y + 1, level.finishLine.transform.position.y, 3);
        Assert.True(ui.txts.line75.gameObject.activeSelf && ui.txts.line50.gameObject.activeSelf && ui.txts.line25.gameObject.activeSelf);
        Assert.True(ui.txts.line75.transform.position.y > ui.txts.line50.transform.position.y);
        // The level's laser leaves the colour shift at 2 for the bottom rows, where the player starts.
        Assert.Equal(level.materials[2].color, host.scene.player.GetComponent<MeshRenderer>().material.color);
        // Start and end labels show this level and the next; the welcome text is the Stage label
        // joined to the level number.
        Assert.Equal(new[] { "1", "2", LocalizationManager.Stage + 1, "1" },
            new[] { ui.txts.txt_lvlStart.text, ui.txts.txt_lvlEnd.text, ui.txts.txt_welcome.text, ui.txts.txt_csvCode.text });
        // The menu stays open until the first swipe.
        Assert.True(Host.Open(ui.panels.pnl_menu));
    }

    [Fact]
    public void ExtensionsReadBadTextAsZero()
    {
        // Text that does not parse gives 0 rather than an exception, while a signed number parses
        // normally.
        Assert.Equal(0, "x1".ToInt("test"));
        Assert.Equal(-12, "-12".ToInt("test"));
        // Floats follow the same rule: two decimal points give 0.
        Assert.Equal(0f, "1.5.2".ToFloat("test"));
        Assert.Equal(1.5f, "1.5".ToFloat("test"));
        // Integer powers: 10 to the 3 is 1000, and 7 to the 0 is 1.
        Assert.Equal(1000, 10.ToPowerOf(3));
        Assert.Equal(1, 7.ToPowerOf(0));
        // Each piece is trimmed, and the empty piece after the last separator is kept, so three
        // pieces come back.
        Assert.Equal(new[] { "a", "b", "" }, " a ; b ;\n".TrimSplit(';'));
        // Hex pairs become channels over 255: FF gives 1, 37 gives 55/255 and 14 gives 20/255.
        Assert.Equal(new Color(1f, 55 / 255f, 20 / 255f), "#FF3714".ToColor());
    }

    [Fact]
    public void MissingLevelFileFallsBackToOneFrom700To849()
    {
        // No level file exists for order 99, so the generator picks a level numbered between 700
        // and 849 instead.
        Host host = Game.Start(() => PlayerPrefs.SetString("levelOrder", "99"));
        Assert.InRange(int.Parse(host.scene.level.levelNumber), 700, 849);
        // That fallback layout holds 6 live objects.
        Assert.Equal(6, host.Live().Count);
    }

    [Fact]
    public void LowEndDeviceTakesItsOwnFileWhereOneShips()
    {
        // l1.csv is the low-end variant of level 1; copying the 6-object level 750 there shows
        // which file was read.
        string own = Path.Combine(Resources.root, "Level", "l1.csv");
        File.Copy(Path.Combine(Resources.root, "Level", "_750.csv"), own);
        try
        {
            // Without the highEndDevice flag the copied file is used; with it the normal 20-object
            // level 1 loads.
            Assert.Equal(6, Game.Start().Live().Count);
            Assert.Equal(20, Game.Start(() => PlayerPrefs.SetInt("highEndDevice", 1)).Live().Count);
        }
        finally
        {
            // Deleted even on failure, or every later test would build level 1 from the copy.
            File.Delete(own);
        }
    }
}

public class RunTests
{
    [Fact]
    public void BarFollowsHeightOnlyWhileRunning()
    {
        Host host = Game.Start();
        // Climbing before the first swipe leaves the bar empty.
        host.Do("climb 5", "wait 0.1");
        Assert.Equal(0f, host.scene.ui.imgs.img_bar.fillAmount);
        host.Do("swipe", "climb 6", "wait 0.5");
        // After the swipe, fill is height over max_Y: climbing 6 gives 6 / max_Y.
        Assert.Equal(6 / UIManager.max_Y, host.scene.ui.imgs.img_bar.fillAmount, 3);
        // The swipe also closes the menu.
        Assert.False(Host.Open(host.scene.ui.panels.pnl_menu));
    }

    [Fact]
    public void LossOffersContinueWhoseCountdownResetsTheLevel()
    {
        Host host = Game.Start();
        UIManager ui = host.scene.ui;
        // Hitting something at row 6 after climbing 10 ends the run; two seconds later the
        // continue offer is up and time runs at a fifth of normal speed.
        host.Do("swipe", "climb 10", "hit 6", "wait 2");
        Assert.True(Host.Open(ui.panels.pnl_continue));
        Assert.Equal(0.2f, Time.timeScale);
        // Once the countdown reaches 0 the level restarts from scratch: all 20 objects back, bar
        // empty, player at the bottom and normal time.
        host.Do("wait 10");
        Assert.Equal("0", ui.txts.txt_timer.text);
        Assert.False(Host.Open(ui.panels.pnl_continue));
        Assert.Equal(20, host.Live().Count);
        Assert.Equal(0f, ui.imgs.img_bar.fillAmount);
        Assert.Equal(0f, host.scene.player.transform.position.y);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ContinueRebuildsRowsAboveTheLossWithThreeFriendBlocks()
    {
        Host host = Game.Start();
        // Height reached before the loss, kept as the bar's already-filled part after continuing.
        float fillAtLoss = 10 / UIManager.max_Y;
        host.Do("swipe", "climb 10", "hit 6", "wait 2", "click btn_continue", "wait 1");
        List<GameObject> live = host.Live();
        // Object names carry their row number, so this checks that every row from 6 up was
        // cleared.
        Assert.DoesNotContain(live, o => o.name.ToInt("row") >= 6);
        // Rows 1 to 5 hold 6 friends, 4 enemies and 3 neutral obstacles; the continue adds 3 friends.
        Assert.Equal(new[] { 9, 4, 3 }, new[] { "Friend", "Enemy", "Neutral" }.Select(t => live.Count(o => o.CompareTag(t))));
        Assert.Equal(fillAtLoss, host.scene.ui.alreadyFilled, 3);
        // A second loss after continuing offers only a restart, so continue is not offered again
        // once used.
        host.Do("swipe", "hit 5", "wait 2");
        Assert.True(Host.Open(host.scene.ui.panels.pnl_restart));
        Assert.False(Host.Open(host.scene.ui.panels.pnl_continue));
    }

    [Fact]
    public void FinishingOpensEndPanelWhoseCloseBuildsNextLevelAndReports()
    {
        Host host = Game.Start();
        // finish reaches the finish line directly, without climbing.
        host.Do("swipe", "finish");
        Assert.True(Host.Open(host.scene.ui.panels.pnl_gameEnd));
        // Closing the end panel is what reports progress and builds level 2; the report is read
        // from console output under the first event id.
        string printed = Game.Output(() => host.Do("click pnl_gameEnd", "wait 1"));
        Assert.Contains("reported 1 under " + GPGSIds.event_1, printed);
        Assert.Equal("2", host.scene.level.levelNumber);
        Assert.Equal(LocalizationManager.Stage + 2, host.scene.ui.txts.txt_welcome.text);
        Assert.False(Host.Open(host.scene.ui.panels.pnl_gameEnd));
    }
}

public class ObstacleTests
{
    [Fact]
    public void MovingCellMovesAfterItsDelayAndTurnsBack()
    {
        Host host = Game.Start();
        // The moving cell is picked by its CustomMotion component rather than by position.
        GameObject moving = host.Row("3").First(o => o.GetComponent<CustomMotion>() != null);
        float start = moving.transform.position.x;
        // Still in place at 0.9 s, so it waits before starting.
        host.Do("wait 0.9");
        Assert.Equal(start, moving.transform.position.x);
        // By 3 s it has moved more than 3 units right, and a second later it has come back by more
        // than 1 unit.
        host.Do("wait 2.1");
        float far = moving.transform.position.x;
        Assert.True(far > start + 3);
        host.Do("wait 1");
        Assert.True(moving.transform.position.x < far - 1);
        // The very material instance the level holds, checked by reference.
        Assert.Same(host.scene.level.physMats[1], moving.GetComponent<Collider>().material);
    }

    [Fact]
    public void PassingLaserFlipsPassedRowsAndPlayerColour()
    {
        Host host = Game.Start();
        Dictionary<GameObject, string> before = host.Live().ToDictionary(o => o, o => o.tag);
        // Passing a laser at row 4 swaps Friend and Enemy on every object above row 4; neutral
        // ones and rows at or below 4 keep their tag.
        host.Do("laser 4");
        foreach (KeyValuePair<GameObject, string> o in before)
        {
            bool flips = o.Key.name.ToInt("row") > 4 && o.Value != "Neutral";
            Assert.Equal(flips ? (o.Value == "Friend" ? "Enemy" : "Friend") : o.Value, o.Key.tag);
        }
        // The player now takes the colour at index 0, where it started at index 2.
        Assert.Equal(host.scene.level.materials[0].color, host.scene.player.GetComponent<MeshRenderer>().material.color);
    }

    [Fact]
    public void GlassGivesWayToItsFracturedPrefab()
    {
        Host host = Game.Start();
        GameObject glass = host.Row("3").First(o => o.GetComponent<Glass>() != null);
        Vector3 at = glass.transform.position;
        host.Do("break 3");
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(glass == null);
        // The fractured replacement is appended to allObstacles and placed where the glass stood.
        GameObject pieces = host.scene.level.allObstacles.Last();
        Assert.Equal("fractured2", pieces.name);
        Assert.Equal(at, pieces.transform.position);
    }

    [Fact]
    public void LineSpawnerRemovesOnlyACreatorsCollider()
    {
        Host host = Game.Start();
        // A collider on an object not named Creator, which the spawner must leave in place.
        GameObject other = new GameObject("Other");
        other.AddComponent<Collider2D>();
        host.Do("trigger Creator", "trigger Other");
        // Creator is found by name in the built scene.
        Assert.Null(GameObject.Find("Creator").GetComponent<Collider2D>());
        Assert.NotNull(other.GetComponent<Collider2D>());
    }

    [Fact]
    public void ObjectLeavingCameraIsDestroyedAndVisibilityIsTested()
    {
        Host host = Game.Start();
        List<GameObject> row = host.Row("1").ToList();
        // Once a row leaves the camera, each of its objects is destroyed.
        host.Do("offscreen 1");
        Assert.All(row, o => Assert.True(o == null));
        Renderer player = host.scene.player.GetComponent<MeshRenderer>();
        // The player starts in view of the scene camera and is out of view after climbing 30.
        Assert.True(player.IsVisibleFrom(host.scene.camera));
        host.Do("climb 30");
        Assert.False(player.IsVisibleFrom(host.scene.camera));
    }
}

public class SettingsTests
{
    [Fact]
    public void SettingsPanelOpensAndClosesOnTheSameButton()
    {
        Host host = Game.Start();
        // One button opens the panel and a second press closes it; the wait lets the close finish.
        host.Do("click btn_settings");
        Assert.True(Host.Open(host.scene.ui.panels.pnl_settings));
        host.Do("click btn_settings", "wait 1");
        Assert.False(Host.Open(host.scene.ui.panels.pnl_settings));
    }

    [Fact]
    public void MusicButtonFlipsVolumeAndIcon()
    {
        Host host = Game.Start();
        Image icon = GameObject.Find("icon_music").GetComponent<Image>();
        // Each press toggles volume between 1 and 0 and swaps the icon sprite.
        host.Do("click btn_music");
        Assert.Equal(0f, host.scene.ui.Music.GetComponent<AudioSource>().volume);
        Assert.Equal("music_off", icon.sprite.name);
        host.Do("click btn_music");
        Assert.Equal(1f, host.scene.ui.Music.GetComponent<AudioSource>().volume);
        Assert.Equal("music_on", icon.sprite.name);
    }

    [Fact]
    public void VibrationSettingIsSavedAndHonoured()
    {
        Host host = Game.Start();
        UIManager ui = host.scene.ui;
        // With vibration off, nothing printed contains vibrate, the slider reads 0 and the line
        // image is shown.
        string off = Game.Output(() => host.Do("click btn_settings", "click btn_vibration"));
        Assert.False(SaveLoadManager.vibrationActive());
        Assert.Equal(0f, ui.slds.sld_vibration.value);
        Assert.True(ui.imgs.img_vibrationLine.gameObject.activeSelf);
        Assert.DoesNotContain("vibrate", off);
        // Setting the slider back to 1 is enough to save vibration as on and trigger a vibration.
        string on = Game.Output(() => ui.slds.sld_vibration.value = 1);
        Assert.True(SaveLoadManager.vibrationActive());
        Assert.Contains("vibrate", on);
    }

    [Fact]
    public void RatePopupOpensAndSwapsToTheReview()
    {
        Host host = Game.Start();
        UIManager ui = host.scene.ui;
        host.Do("click btn_settings", "click btn_rateUs");
        Assert.True(Host.Open(ui.panels.pnl_rate));
        // Picking two stars swaps the rate text and button for a text field, its label and the
        // submit button.
        host.Do("click btn_star2");
        Assert.True(ui.inps.inp_review.gameObject.activeSelf && ui.txts.txt_review.gameObject.activeSelf && ui.btns.btn_submit.gameObject.activeSelf);
        Assert.False(ui.txts.txt_rate.gameObject.activeSelf || ui.btns.btn_rate.gameObject.activeSelf);
        host.Do("click btn_closeRate", "wait 1");
        Assert.False(Host.Open(ui.panels.pnl_rate));
    }

    [Fact]
    public void SavedSettingsActAtStart()
    {
        Host host = Game.Start(() =>
        {
            // These values are read while the scene is built, so they must be saved in setup, not
            // after Start.
            PlayerPrefs.SetInt("adminRights", 55);
            PlayerPrefs.SetInt("noAds", 1);
            PlayerPrefs.SetInt("vibration", 0);
        });
        UIManager ui = host.scene.ui;
        // An adminRights of 55 shows the fps indicator and the build and restart buttons.
        Assert.True(ui.fpsIndicator.activeSelf && ui.buildButton.activeSelf && ui.restartButton.activeSelf);
        Assert.False(ui.btns.btn_noAds.gameObject.activeSelf);
        Assert.Equal(0f, ui.slds.sld_vibration.value);
        Assert.Equal(LocalizationManager.Vibration, ui.slds.sld_vibration.GetComponentInChildren<Text>().text);
        // Texts come from LocalizationManager; the continue question appends a space and a
        // question mark.
        Assert.Equal(LocalizationManager.Continue + " ?", ui.txts.txt_continueQ.text);
    }
}

public class StatsTests
{
    [Fact]
    public void KnownLevelShowsItsRateTruncatedAndCapped()
    {
        Host host = Game.Start();
        // The rate comes over HTTP from the local stats server, so a short wait lets it arrive
        // before it is read.
        host.Do("wait 0.1");
        Assert.True(host.scene.ui.txts.successRate.gameObject.activeSelf);
        Assert.Equal("30%", host.scene.ui.txts.successRate.text);
        // Finishing level 1 and closing the end panel moves to level 2, whose rate shows as 100%.
        host.Do("swipe", "finish", "click pnl_gameEnd", "wait 0.1");
        Assert.Equal("100%", host.scene.ui.txts.successRate.text);
    }

    [Fact]
    public void UnknownLevelOrSilentServerLeavesRateHidden()
    {
        // Saved level 4 maps to level 750, which the stats server has no entry for, so the rate
        // stays hidden.
        Host host = Game.Start(() => PlayerPrefs.SetInt("level", 4));
        host.Do("wait 0.1");
        Assert.Equal("750", host.scene.level.levelNumber);
        Assert.False(host.scene.ui.txts.successRate.gameObject.activeSelf);
        // Started and stopped so the port has nothing listening; requests through it fail, as with
        // a silent server.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        closed.Stop();
        host = Game.Start(() => Game.Proxy(((IPEndPoint)closed.LocalEndpoint).Port));
        host.Do("wait 0.1");
        Assert.False(host.scene.ui.txts.successRate.gameObject.activeSelf);
    }
}
