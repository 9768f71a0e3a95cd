/*
 * xUnit tests that play the whole game through Host.Run commands and then check scene objects,
 * PlayerPrefs and the printed output. The engine, PlayerPrefs, Time and Console are shared static
 * state, so the assembly attribute turns off parallel runs. Each test's constructor starts the
 * game again. Shown, Get, Label and Fill find objects by the names Scenes gives them. PlayLevel
 * and Board string together the clicks and trigger steps that reach a level and load its
 * passengers. Timings follow the host's 0.02 s frame: "wait 1" is 50 frames.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh at "Main Menu", PlayerPrefs in memory, and plays it through
/// example's scenes and commands as a player would.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Collects every printed line: the host's echoes as well as the "ad:" and "sound" lines, which
    /// the tests search.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public JobTests()
    {
        // Output is redirected before Start, so lines printed while the menu loads, such as "ad:
        // initialize", are captured too.
        Console.SetOut(output);
        Host.Start(null);
    }

    static string Scene => Engine.scenes[Application.loadedLevel].name;

    static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Host.Run(command);
    }

    /// <summary>
    /// The tests assert false here for objects that exist but were built or set inactive, so this
    /// relies on GameObject.Find not returning inactive objects.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>
    /// Throws a NullReferenceException when no object is found by that name.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static string Label(string name) => Get<Text>(name).text;

    static float Fill(string name) => Get<Image>(name).fillAmount;

    static void AssertRotation(Quaternion expected, Quaternion actual)
    {
        // Compares component by component within 0.001, so a rotation given as q and the same
        // rotation given as -q would not match.
        Assert.Equal(new[] { expected.x, expected.y, expected.z, expected.w }, new[] { actual.x, actual.y, actual.z, actual.w }, (a, b) => Math.Abs(a - b) < 1e-3);
    }

    /// <summary>
    /// Through the menu, the shop and the level selection into the level, which the stars of the
    /// level before it open.
    /// </summary>
    static void PlayLevel(int level)
    {
        // Three stars on the level before open the requested one; for level 1 this writes
        // "LevelStars0", which has no effect because level 1 is always open.
        PlayerPrefs.SetInt("LevelStars" + (level - 1), 3);
        // Agree closes the privacy panel, the first Play leaves the menu for the shop, the second
        // Play plays the free first bus, and the level button goes through Loading into MainScene.
        Run("click Agree", "click Play", "click Play", "click Level " + level);
    }

    static void Board()
    {
        // 201 steps in the start stop, since PassengersBoardAtTheStartStop shows that 200 only
        // fill the bar and the next step completes it. The 6 s wait covers the blank screen, and
        // then the first passenger and the last passenger reach the bus.
        Run("stay sParking 201", "wait 6", "enter Passenger1 InTarget", "enter LastPassenger InTarget");
    }

    [Fact]
    public void PrivacyPanelShowsUntilAgreed()
    {
        // The first part uses the constructor's in-memory prefs. The two starts with the temp file
        // then show that agreeing is saved across runs.
        string prefs = Path.GetTempFileName();
        Run("click Policy link", "click Policy exit");
        Assert.Contains("open URL http://studio-site.example/privacy-policy/", output.ToString());
        Assert.EndsWith("quit" + Environment.NewLine, output.ToString());

        Host.Start(prefs);
        Assert.True(Shown("Policy panel"));
        Run("click Agree");
        Assert.False(Shown("Policy panel"));
        Host.Start(prefs);
        Assert.False(Shown("Policy panel"));
        File.Delete(prefs);
    }

    [Fact]
    public void MainMenuRevealsButtonsAndOpensWindows()
    {
        Assert.True(Shown("Volume"));
        Assert.False(Shown("Rate"));
        // 0.5 s (25 frames) reveals Rate while More stays hidden; 1 s more reveals Exit.
        Run("wait 0.5");
        Assert.True(Shown("Rate"));
        Assert.False(Shown("More"));
        Run("wait 1");
        Assert.True(Shown("Exit"));

        Run("click Volume");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("Volume off", Get<Image>("Volume").sprite.name);
        Run("click Volume");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("Volume on", Get<Image>("Volume").sprite.name);

        // Escape opens the exit window; "Rate later" then closes only the rate window while the
        // exit window stays open.
        Run("click Rate", "click More", "key Escape");
        Assert.True(Shown("Rate window"));
        Run("click Rate later");
        Assert.False(Shown("Rate window"));
        Assert.True(Shown("Exit window"));
        Run("click Exit later", "click Exit", "click Rate now");
        Assert.False(Shown("Exit window"));
        Assert.False(Shown("Rate window"));
        Run("click Exit", "click Rate later", "click Exit now");
        string said = output.ToString();
        Assert.Contains("ad: initialize", said);
        // Exactly two store links must be printed over the whole run.
        Assert.Equal(2, said.Split("open URL https://play.google.com/store/apps/details?id=com.example.busgame").Length - 1);
        Assert.Contains("open URL https://play.google.com/store/apps/developer?id=Example+Studio", said);
        Assert.EndsWith("quit" + Environment.NewLine, said);
    }

    [Fact]
    public void ShopBrowsesBusesWithTheirStats()
    {
        // 1.2 s is 60 frames; after that the first bus's bars read 0.2, 0.5 and 0.3.
        Run("click Play", "wait 1.2");
        Assert.Contains("ad: interstitial 0", output.ToString());
        Assert.Equal("InAppPurchase", Scene);
        Assert.Equal("Free", Label("Price"));
        Assert.Equal(new[] { 0.2f, 0.5f, 0.3f }, new[] { Fill("Power bar"), Fill("Weight bar"), Fill("Grip bar") });

        // Next moves to the unowned "School Bus": the price shows "$ 500" and Buy replaces Play.
        Run("click Next", "wait 1.2");
        Assert.False(Shown("City Bus"));
        Assert.True(Shown("School Bus"));
        Assert.Equal("$ 500", Label("Price"));
        Assert.True(Shown("Buy"));
        Assert.False(Shown("Play"));
        Assert.Equal(new[] { 0.3f, 0.6f, 0.4f }, new[] { Fill("Power bar"), Fill("Weight bar"), Fill("Grip bar") });
        Assert.Equal(new[] { "179", "1300", "2690" }, new[] { Label("Power"), Label("Weight"), Label("Grip") });
    }

    static void AssertShop(string bus, string price, bool play)
    {
        Assert.True(Shown(bus));
        Assert.Equal(price, Label("Price"));
        Assert.Equal(play, Shown("Play"));
        Assert.Equal(!play, Shown("Buy"));
    }

    [Fact]
    public void ShopLabelFollowsScoreOwnershipAndWraps()
    {
        PlayerPrefs.SetInt("TotalScore", 1500);
        PlayerPrefs.SetInt("Coach", 1);
        PlayerPrefs.SetInt("Amphibus", 1);
        // Prev from index 0 wraps to the last bus, and Next from the last one wraps to the first.
        // Owned buses read " Free" with a leading space, unlike the unbrowsed first bus's "Free".
        // Double Decker shows Buy because 1500 is below 2000.
        Run("click Play", "click Prev");
        AssertShop("Amphibus", " Free", true);
        Run("click Prev");
        AssertShop("Double Decker", "$ 2000", false);
        Run("click Next", "click Next");
        AssertShop("City Bus", " Free", true);
        Run("click Next");
        AssertShop("School Bus", "$ 500", false);
        Run("click Next");
        AssertShop("Coach", " Free", true);
    }

    [Fact]
    public void BuyingTakesThePriceOffTheTotal()
    {
        PlayerPrefs.SetInt("TotalScore", 600);
        // With 600 and a price of 500, Buy opens the confirmation and hides itself; No brings it
        // back.
        Run("click Play", "click Next", "click Buy");
        Assert.True(Shown("Confirm window"));
        Assert.False(Shown("Buy"));
        Run("click No");
        Assert.False(Shown("Confirm window"));
        Assert.True(Shown("Buy"));
        Assert.Equal("$ 500", Label("Price"));

        Run("click Buy", "click Yes");
        // 600 - 500 = 100 remains, and the bus is saved as owned.
        Assert.Equal(100, PlayerPrefs.GetInt("TotalScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("School Bus"));
        Assert.False(Shown("Confirm window"));
        Assert.True(Shown("Play"));
        Assert.Equal(" Free", Label("Price"));

        // Coach costs 1000 and only 100 remains, so the not-enough window opens instead of the
        // confirmation.
        Run("click Next", "click Buy");
        Assert.True(Shown("Not enough window"));
        Assert.False(Shown("Confirm window"));

        // The total is raised to exactly 1000 and Prev then Next redraw Coach; Buy now confirms,
        // so a total equal to the price is enough.
        PlayerPrefs.SetInt("TotalScore", 1000);
        Run("click No watch", "click Prev", "click Next");
        AssertShop("Coach", "$ 1000", false);
        Run("click Buy");
        Assert.True(Shown("Confirm window"));
    }

    [Fact]
    public void RewardedVideoUnlocksOnlyWhenWatched()
    {
        // The video flag starts false, so Watch ends in the not-watched handler and nothing is
        // unlocked.
        Run("click Play", "click Next", "click Buy", "click No watch");
        Assert.False(Shown("Not enough window"));
        Assert.True(Shown("Buy"));

        Run("click Buy", "click Watch");
        Assert.Contains("ad: rewarded 3", output.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("School Bus"));
        Assert.False(Shown("Not enough window"));
        Assert.True(Shown("Buy"));
        Assert.False(Shown("Play"));

        // Set for a single video; the flag goes back to false after that call, and this time
        // School Bus is unlocked.
        ConsoliAds.Instance.nextVideoWatched = true;
        Run("click Buy", "click Watch");
        Assert.Equal(1, PlayerPrefs.GetInt("School Bus"));
        Assert.True(Shown("Play"));
        Assert.Equal(" Free", Label("Price"));
    }

    [Fact]
    public void ChosenBusPlaysAnUnlockedLevel()
    {
        PlayerPrefs.SetInt("School Bus", 1);
        // Home from the shop returns to the menu.
        Run("click Agree", "click Play", "click Home");
        Assert.Equal("Main Menu", Scene);
        // The shop's Play on the now owned School Bus leads to level selection; Level 2 has no
        // stars before it, so clicking it leaves the scene unchanged.
        Run("click Play", "click Next", "click Play", "click Level 2");
        Assert.Equal("LevelSelection", Scene);
        Run("click Level 1");
        Assert.Equal("MainScene", Scene);
        // PlayerIndex 1 is School Bus, the second bus, so "Bus 2" is shown and "Bus 1" hidden.
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerIndex"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelNumber"));
        Assert.True(Shown("Bus 2"));
        Assert.False(Shown("Bus 1"));
    }

    [Fact]
    public void LevelStartShowsOnlyItsOwnParts()
    {
        PlayerPrefs.SetInt("TotalScore", 50);
        PlayLevel(1);
        Assert.False(Shown("Bus 2"));
        // On level 1 the bus starts at spawn point 1, and only that level's start stop, shift
        // point and level object are shown.
        Assert.Equal(Get<Transform>("Spawn point 1").position, Get<Transform>("Bus 1").position);
        Assert.True(Shown("Start stop 1") && Shown("Shift point 1") && Shown("Level 1"));
        Assert.False(Shown("Start stop 2") || Shown("Shift point 2") || Shown("Level 2") || Shown("End stop 1"));
        Assert.Equal("50", Label("Total score"));
        // Right after loading, the hint holds fewer than five characters and level 2's hint is
        // disabled; after 3 s (150 frames) the full sentence shows.
        Assert.True(Label("Hint 1").Length < 5);
        Assert.False(Get<Text>("Hint 2").enabled);

        Run("wait 3");
        Assert.StartsWith("Level 1: ", Label("Hint 1"));
        Assert.EndsWith(" drop point.", Label("Hint 1"));
        Assert.True(Shown("Hint window"));
        // 4 s later the hint window has closed by itself.
        Run("wait 4");
        Assert.False(Shown("Hint window"));
    }

    [Fact]
    public void LevelStartPicksSpawnPointAndHintByLevel()
    {
        PlayLevel(6);
        // Level 6 spawns at point 2 and level 15 at point 3; level 15 also checks the last entry
        // of every per-level array with no error printed.
        Assert.Equal(Get<Transform>("Spawn point 2").position, Get<Transform>("Bus 1").position);
        Host.Start(null);
        PlayLevel(15);
        Run("wait 3");
        Assert.Equal(Get<Transform>("Spawn point 3").position, Get<Transform>("Bus 1").position);
        Assert.StartsWith("Level 15: ", Label("Hint 15"));
        Assert.DoesNotContain("error", output.ToString());
    }

    [Fact]
    public void TimeHintShowsOnOddLevelsOnly()
    {
        PlayLevel(1);
        // 49.9 s is 2495 frames and 50.1 s is 2505, so the time hint appears within 0.2 s of the
        // 50 s mark and is gone 3 s later.
        Run("wait 49.9");
        Assert.False(Shown("Time hint"));
        Run("wait 0.2");
        Assert.True(Shown("Time hint"));
        Run("wait 3");
        Assert.False(Shown("Time hint"));

        Host.Start(null);
        PlayLevel(2);
        // On level 2 no time hint has appeared by 51 s.
        Run("wait 51");
        Assert.False(Shown("Time hint"));
    }

    [Fact]
    public void ClockCountsDownAndFailsAtZero()
    {
        PlayerPrefs.SetInt("TotalScore", 50);
        PlayLevel(1);
        // Level 1 has 100 s, shown as 01:40; after 10.5 s, 89.5 s remain and show as 01:29.
        Assert.Equal("01:40", Label("Clock"));
        Run("wait 10.5");
        Assert.Equal("01:29", Label("Clock"));
        // 99.5 s in, the level has not failed; at 101.5 s the fail window shows the unchanged
        // total of 50, hides Pause and disables the touch controls.
        Run("wait 89");
        Assert.False(Shown("Level fail window"));
        Run("wait 2");
        Assert.True(Shown("Level fail window"));
        Assert.Equal("50", Label("Level fail score"));
        Assert.False(Shown("Pause"));
        Assert.False(Get<RCC_MobileButtons>("Mobile controls").enabled);
        Run("click Level fail home");
        Assert.Equal("Main Menu", Scene);
    }

    [Fact]
    public void ClockFormatsUnderAndOverAnHour()
    {
        PlayLevel(1);
        var controller = Get<GameController>("GameController");
        // 125.4 s drops its fraction to give 2 min 5 s. At 3600 s an hours field appears, and 3725
        // s is 1 h 2 min 5 s.
        Assert.Equal("02:05", controller.convertToHHMMSS(125.4f));
        Assert.Equal("01:00:00", controller.convertToHHMMSS(3600));
        Assert.Equal("01:02:05", controller.convertToHHMMSS(3725));
    }

    [Fact]
    public void PassengersBoardAtTheStartStop()
    {
        PlayLevel(1);
        var bus = Get<BusController>("Bus 1");
        var body = Get<Rigidbody>("Bus 1");
        // 200 steps fill the bar past 0.99; the 201st hides the bar and the emission and freezes
        // the bus.
        Run("stay sParking 200");
        Assert.True(Shown("Bar"));
        Assert.True(Fill("Bar fill") > 0.99f);
        Run("stay sParking 1");
        Assert.False(Shown("Bar"));
        Assert.False(Shown("Start emission 1"));
        Assert.Equal(RigidbodyConstraints.FreezeAll, body.constraints);
        // Further stays show the blank screen. 2 s later it is gone, the bus stands at the shift
        // point and the first passenger walks to InTarget.
        Run("stay sParking 200");
        Assert.True(Shown("Blank screen"));
        Run("wait 2");
        Assert.False(Shown("Blank screen"));
        Assert.Equal(Get<Transform>("Shift point 1").position, Get<Transform>("Bus 1").position);
        Assert.True(Get<NavMeshAgent>("Passenger1").enabled);
        Assert.Equal("Walk", Get<Animator>("Passenger1").state);
        Assert.Equal(Get<Transform>("InTarget").position, Get<NavMeshAgent>("Passenger1").destination);
        AssertRotation(Quaternion.identity, Get<Transform>("Camera").rotation);

        // The first passenger's arrival shows the end stop and empties the bar. The last
        // passenger's arrival unfreezes the bus, hides the start stop and turns the camera 90
        // degrees about y.
        Run("enter Passenger1 InTarget");
        Assert.False(Shown("Passenger1"));
        Assert.True(Shown("End stop 1"));
        Assert.Equal(0, bus.p_bar.fillAmount);
        Assert.True(Shown("Start stop 1"));
        Run("enter LastPassenger InTarget");
        Assert.Equal(RigidbodyConstraints.None, body.constraints);
        Assert.False(Shown("Start stop 1"));
        AssertRotation(Quaternion.Euler(0, 90, 0), Get<Transform>("Camera").rotation);
    }

    [Fact]
    public void WheelModelsFollowTheSurface()
    {
        PlayLevel(1);
        foreach (var surface in new[] { "water", "ground" })
        {
            // Water shows the four water wheel models and hides the normal ones; ground does the
            // opposite.
            Run("ground " + surface);
            foreach (var wheel in new[] { "FL", "FR", "RL", "RR" })
            {
                Assert.Equal(surface == "water", Shown("Water wheel " + wheel));
                Assert.Equal(surface == "ground", Shown("Wheel " + wheel));
            }
        }
    }

    [Fact]
    public void WheelsChangeOnlyWithAllFourDown()
    {
        PlayLevel(1);
        var bus = Get<BusController>("Bus 1");
        Run("ground water");
        // With the front-left wheel touching nothing and the rest on Ground, 5 frames leave the
        // water models on, so a swap needs all four wheels down.
        bus.FLC.ground = null;
        bus.FRC.ground = bus.RLC.ground = bus.RRC.ground = Get<Collider>("Ground");
        Run("wait 0.1");
        Assert.True(Shown("Water wheel RR"));
        Assert.False(Shown("Wheel RR"));
    }

    [Fact]
    public void DropOffLevelsUp()
    {
        PlayerPrefs.SetInt("TotalScore", 50);
        PlayLevel(1);
        Board();
        // Level 1 drops at point 1; the drop passenger walks to OutTarget and the level up window
        // replaces Pause.
        Run("stay dParking 201");
        Assert.True(Shown("Drop point 1"));
        Assert.False(Shown("End emission 1"));
        Assert.Equal("Walk", Get<Animator>("DropPassenger2").state);
        Assert.Equal(Get<Transform>("OutTarget").position, Get<NavMeshAgent>("DropPassenger2").destination);
        Assert.True(Shown("Level up window"));
        Assert.False(Shown("Pause"));

        // The music plays once by 2.4 s. The stars appear between 2.4 and 2.6 s, 2.6 and 3.2 s,
        // and 3.2 and 3.8 s after the drop-off.
        Run("wait 2.4");
        Assert.Equal(1, output.ToString().Split("sound Level up music").Length - 1);
        Assert.False(Shown("Star 1"));
        Run("wait 0.2");
        Assert.True(Shown("Star 1"));
        Assert.False(Shown("Star 2"));
        Run("wait 0.6");
        Assert.True(Shown("Star 2"));
        Assert.False(Shown("Star 3"));
        Run("wait 0.6");
        Assert.True(Shown("Star 3"));
        Assert.Equal("830", Label("Level up score"));
        Assert.Equal(1060, PlayerPrefs.GetInt("TotalScore"));

        // Next shows an interstitial, returns to level selection with three stars saved for level
        // 1, and Level 2 is now open.
        Run("click Rate", "click Next");
        Assert.Contains("open URL https://play.google.com/store/apps/details?id=com.example.busgame", output.ToString());
        Assert.Contains("ad: interstitial 1", output.ToString());
        Assert.Equal("LevelSelection", Scene);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStars1"));
        Run("click Level 2");
        Assert.Equal("MainScene", Scene);
    }

    [Fact]
    public void DropPointDependsOnTheLevel()
    {
        // Each case restarts the game; level 3 uses drop point 2, level 2 uses drop point 3, and
        // on level 4 no drop point shows.
        foreach (var (level, point) in new[] { (3, "Drop point 2"), (2, "Drop point 3"), (4, "none") })
        {
            Host.Start(null);
            PlayLevel(level);
            Board();
            Run("stay dParking 201");
            foreach (var name in new[] { "Drop point 1", "Drop point 2", "Drop point 3" })
                Assert.Equal(name == point, Shown(name));
        }
    }

    [Fact]
    public void InLevelMenuPausesRestartsAndLeaves()
    {
        PlayLevel(1);
        Run("click Close hint");
        Assert.False(Shown("Hint window"));
        Run("wait 50", "click Close time hint");
        Assert.False(Shown("Time hint"));

        Run("click Pause");
        Assert.True(Shown("Pause window"));
        // The pause takes hold between 4.4 and 4.6 s, setting the time scale to 0.0001; Resume
        // restores 1.
        Run("wait 4.4");
        Assert.Equal(1, Time.timeScale);
        Run("wait 0.2");
        Assert.Equal(0.0001f, Time.timeScale);
        Run("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("Pause window"));
        // Resuming 1 s after pausing and then waiting 4 s keeps the scale at 1.
        Run("click Pause", "wait 1", "click Resume", "wait 4");
        Assert.Equal(1, Time.timeScale);

        // Restart from a full pause reloads MainScene with the scale back at 1 and the clock at
        // 01:40.
        Run("click Pause", "wait 5", "click Restart");
        Assert.Contains("ad: interstitial 2", output.ToString());
        Assert.Equal("MainScene", Scene);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("01:40", Label("Clock"));
        Run("click Pause", "click Main menu");
        Assert.Equal("Main Menu", Scene);
    }

    [Fact]
    public void PartSpinsWithTheBusSpeed()
    {
        PlayLevel(1);
        // After speed 20 and 50 frames, the part must have turned to 200 degrees about x.
        Run("speed 20", "wait 1");
        AssertRotation(Quaternion.Euler(200, 0, 0), Get<Transform>("Rotating part").rotation);
    }
}
