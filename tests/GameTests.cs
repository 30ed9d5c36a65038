/*
 * Plays the game through Program's text commands and checks the outcome: which named objects are
 * shown, Image, Text and Button states, PlayerData and the singletons, and the lines the engine
 * prints. Every command goes through Do, which fails the test once any captured output holds
 * "error:". Output goes to one StringWriter per test instance, so checks on "activity:", "audio:"
 * or "scene:" lines see everything printed since the constructor, startup included. Parallel runs
 * are off for the assembly because Console, the engine and static keys such as LobbyKey are shared
 * by all tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example player on a reset engine with its own prefs file and plays it with
// the player's commands.
public class GameTests : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    /// <summary>
    /// GetTempFileName creates an empty file, so the first prefs read finds no lines and starts
    /// with no keys, giving a new player; Dispose deletes it.
    /// </summary>
    private readonly string prefs = Path.GetTempFileName();

    public GameTests()
    {
        // Output is redirected before Program.Start so the startup lines, such as the banner call,
        // are captured too.
        Console.SetOut(output);
        // LobbyKey is static and one test sets it to 1, so it is reset here before each start.
        LobbyManager.LobbyKey = 0;
        Program.Start(prefs);
    }

    public void Dispose() => File.Delete(prefs);

    private string Out => output.ToString();

    /// <summary>
    /// The error check reads all output so far, not only what these commands printed.
    /// </summary>
    private void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Run(command);
        }
        Assert.DoesNotContain("error:", Out);
    }

    /// <summary>
    /// Car 0 starts unlocked; any other car is first unlocked with the dialog's Free button, and
    /// the second click on it then opens the build. For car 2 this runs click Car2, click Free,
    /// click Car2, then the three drags onto the outline.
    /// </summary>
    private void ToGame(int car)
    {
        Do("click Start", "wait 0.6");
        if (car != 0)
        {
            Do("click Car" + car, "click Free");
        }
        Do("click Car" + car, "wait 1.5", "drag BodyPart Line", "drag WheelPart01 Line", "drag WheelPart02 Line", "wait 0.6");
    }

    private static bool Shown(string name) => Program.Find(name) != null;

    private static Image Image(string name) => Program.Find(name).GetComponent<Image>();

    private static string Facade(int car) => Program.Find("Car" + car).transform.Find("Facade").GetComponent<Image>().sprite.name;

    private static float X(string name) => Program.Find(name).transform.localPosition.x;

    /// <summary>
    /// Splitting gives one more piece than there are matches: two matches give three pieces, so 2.
    /// </summary>
    private int Count(string text) => Out.Split(text).Length - 1;

    [Fact]
    public void Lobby_StartOpensCarSelection_BackPopsIt_BackOnTheMenuGoesToTheSdk()
    {
        Do("click Start", "wait 0.6");
        Assert.True(Shown("SelectCarPanel"));
        Assert.False(Shown("MainPanel"));
        Do("back", "wait 1.5");
        Assert.True(Shown("MainPanel"));
        Assert.False(Shown("SelectCarPanel"));
        Assert.DoesNotContain("activity: onPressBack", Out);
        Do("back");
        Assert.Contains("activity: onPressBack", Out);
    }

    [Fact]
    public void CarSelection_CarsSlideInWithCoins_LockedCarUnlocksByCost_UnlockedCarOpensTheBuild()
    {
        Do("click Start", "wait 1.5");
        Assert.Equal("40", Program.Find("Coin").GetComponent<Text>().text);
        // After 1.5 s the slide-in is over, so every car sits at local x 0.
        Assert.All(new[] { "Car0", "Car1", "Car2" }, car => Assert.Equal(0, X(car)));
        Assert.Equal("car0-unlocked", Facade(0));
        Assert.Equal("car1-locked", Facade(1));
        Do("click Car1");
        Assert.True(Program.Find("Cost").GetComponent<Button>().interactable);
        Do("click Cost");
        Assert.False(Shown("UnlockDialog"));
        // Car 1 costs 30, so the 40 starting coins drop to 10 and the dialog closes.
        Assert.Equal("10", Program.Find("Coin").GetComponent<Text>().text);
        Assert.Equal("car1-unlocked", Facade(1));
        Do("click Car1", "wait 1.5");
        Assert.Equal(1, PlayerData.Instance.CarId);
        Assert.True(Shown("Complete1"));
        Assert.False(Shown("Complete0"));
    }

    [Fact]
    public void UnlockDialog_CostNeeds30Coins_BackIgnoredWhileOpen_FreeShowsTheVideo()
    {
        // One coin short of the 30 that Cost needs, so its button is not interactable.
        PlayerData.Instance.Coin = 29;
        Do("click Start", "wait 0.6", "click Car2");
        Assert.False(Program.Find("Cost").GetComponent<Button>().interactable);
        Do("back", "wait 1.5");
        Assert.True(Shown("UnlockDialog"));
        Do("click Close");
        Assert.False(Shown("UnlockDialog"));
        Do("click Car2", "click Free");
        Assert.Contains("activity: showVideoStatic", Out);
        Assert.Equal("car2-unlocked", Facade(2));
        Assert.Equal(29, PlayerData.Instance.Coin);
    }

    [Fact]
    public void CarSelection_BackIgnoredWhileTheCarsSlide_OutOfRangeIdsIgnored()
    {
        // The 0.2 s wait lands inside the slide-in, where back is ignored, so the panel is still
        // shown 2 s later.
        Do("click Start", "wait 0.2", "back", "wait 2");
        Assert.True(Shown("SelectCarPanel"));
        // Ids outside 0 to 2 must neither open the dialog nor write a Car key to the prefs.
        SelectCar.Instance.BtnClick(3);
        SelectCar.Instance.BtnClick(-1);
        Assert.False(Shown("UnlockDialog"));
        PlayerData.Instance.AddCarId(3);
        PlayerData.Instance.AddCarId(-1);
        Assert.False(PlayerPrefs.HasKey("Car3") || PlayerPrefs.HasKey("Car-1"));
    }

    [Fact]
    public void Build_BodyThenTwoWheelsOnTheOutline_LoadsTheGameHalfASecondLater()
    {
        Do("click Start", "wait 0.6", "click Car0", "wait 1.5", "drag BodyPart Line");
        Assert.True(Image("Body").enabled);
        Assert.False(Image("BodyPart").enabled);
        // The waits of 0.4 s and then 0.2 s bracket the half second between the last wheel and the
        // Game scene load.
        Do("drag WheelPart01 Line", "drag WheelPart02 Line", "wait 0.4");
        Assert.True(Image("Wheel01").enabled && Image("Wheel02").enabled);
        Assert.DoesNotContain("scene: Game", Out);
        Do("wait 0.2");
        Assert.Contains("scene: Game", Out);
    }

    [Fact]
    public void Build_WrongDropsReturnThePiece_BackClosesThePanelUntilTheCarIsComplete()
    {
        Do("click Start", "wait 0.6", "click Car0", "wait 1.5", "drag WheelPart01 Line");
        Assert.True(Image("WheelPart01").enabled);
        Assert.False(Image("Wheel01").enabled);
        // Dropping a piece on another piece instead of the outline sends it back to its place.
        Do("drag BodyPart WheelPart02");
        Assert.True(Image("BodyPart").enabled);
        Assert.False(Image("Body").enabled);
        Do("back");
        Assert.False(Shown("LoadCarPanel"));
        Do("wait 0.6", "click Car0", "wait 1.5", "drag BodyPart Line", "drag WheelPart01 Line", "drag WheelPart02 Line", "back");
        Assert.True(Shown("LoadCarPanel"));
    }

    [Fact]
    public void Drive_StopsAt40ForTheDoor_FinishAt89AddsFiveCoinsThatLast_NextOpensTheCarSelection()
    {
        ToGame(0);
        Do("hold 2");
        Assert.Contains("audio: car-moving", Out);
        Assert.Contains("audio: car-brake", Out);
        // Two seconds of holding moves the background to -20, half way to the stop near -40 where
        // the door waits.
        Assert.Equal(-20, X("Background"), 1);
        Do("hold 2.2", "wait 1");
        Assert.InRange(X("Background"), -40.3, -39.9);
        Assert.Equal(300, X("Door"));
        Do("click Door");
        Assert.True(Shown("PlayingPanel"));
        // Driving to the finish adds five coins, 40 + 5 = 45, and the later restart shows they
        // were saved.
        Do("click Close", "hold 5", "wait 3");
        Assert.True(Shown("CompleteDialog"));
        Assert.Equal(45, PlayerData.Instance.Coin);
        Do("click Next", "wait 0.6");
        Assert.Equal("45", Program.Find("Coin").GetComponent<Text>().text);
        Program.Start(prefs);
        Assert.Equal(45, PlayerData.Instance.Coin);
    }

    [Fact]
    public void Game_BackClosesTheInstrumentFirst_ThenShowsAnAdAndGoesToTheLobby()
    {
        ToGame(0);
        Do("hold 4.2", "click Door", "back");
        Assert.False(Shown("PlayingPanel"));
        Assert.True(Shown("GM"));
        Do("back", "wait 0.1");
        Assert.True(Shown("MainPanel"));
        // Two insert ads are expected in total across the two back presses.
        Assert.Equal(2, Count("activity: showInsertStatic"));
    }

    [Fact]
    public void Instruments_Piano0ForCar0_KeyPlays_AutoPlaysTheSheetThenTheHandTip_AutoAgainRestarts_CloseGivesDrivingBack()
    {
        ToGame(0);
        Do("hold 4.2", "click Door");
        Assert.True(Shown("Piano0"));
        Assert.False(Shown("Piano1") || Shown("Gita"));
        Do("click Key3");
        Assert.Contains("audio: piano0-key3", Out);
        Assert.True(Program.Find("Key3").transform.Find("Effect").GetComponent<Image>().enabled);
        // Exactly one of the four sheets is shown; its note count sets how long auto play lasts at
        // half a second a note.
        int sheet = Enumerable.Range(0, 4).Single(i => Shown("Sheet" + i));
        int steps = new[] { MIManager.MusicSheet.pug, MIManager.MusicSheet.smallStar, MIManager.MusicSheet.painter, MIManager.MusicSheet.bee }[sheet].Length;
        // The second Auto click restarts the sheet. For an 8-note sheet the wait is 3.8 s, with no
        // tip yet, and the tip must appear by 4.2 s.
        Do("click Auto", "wait 1", "click Auto", "wait " + (steps * 0.5 - 0.2));
        Assert.False(Shown("HandTips"));
        Do("wait 0.4");
        Assert.True(Shown("HandTips"));
        Do("click Close", "hold 1");
        Assert.False(Shown("PlayingPanel"));
        Assert.Contains("activity: showInsertStatic", Out);
        // Past -50 shows the car drove on beyond the door's stop near -40 after the panel closed.
        Assert.True(X("Background") < -50);
    }

    [Theory]
    [InlineData(1, "Piano1", "piano1-key3")]
    [InlineData(2, "Gita", "gita-key3")]
    public void Instruments_FollowTheCar(int car, string instrument, string clip)
    {
        ToGame(car);
        Do("hold 4.2", "click Door", "click Key3", "wait 0.2");
        Assert.True(Shown(instrument));
        Assert.Contains("audio: " + clip, Out);
    }

    [Fact]
    public void Instruments_AKeyCancelsAuto()
    {
        ToGame(0);
        // 33 s is far longer than any sheet's auto play, so a tip would have shown unless the key
        // press cancelled it.
        Do("hold 4.2", "click Door", "click Auto", "wait 1", "click Key0", "wait 33");
        Assert.False(Shown("HandTips"));
    }

    [Fact]
    public void Fireworks_FiveShotsApartAtChangingPoints_SlowedThenRemoved_CompleteAfterTheLast()
    {
        ToGame(0);
        var manager = FireWorkManager.Instance;
        int completes = 0;
        manager.LightComplete += () => completes++;
        var shots = new List<(GameObject Shot, int Frame)>();
        // Four runs of 130 frames of 0.02 s, 2.6 s each; every run must give five shots and one
        // LightComplete.
        for (int run = 0; run < 4; run++)
        {
            manager.LightFirework();
            for (int frame = 0; frame < 130; frame++)
            {
                // A clone counts as new only if no earlier entry holds the same object, and the
                // frame it first appears on is stored.
                shots.AddRange(Engine.Roots.Where(r => r.name == "Firework(Clone)" && shots.All(s => s.Shot != r)).Select(r => (r, frame)));
                if (run == 0 && (frame == 5 || frame == 10))
                {
                    var particles = shots[0].Shot.GetComponent<ParticleSystem>();
                    var all = new ParticleSystem.Particle[particles.particleCount];
                    particles.GetParticles(all);
                    // The first shot's first particle moves at 10 on x at frame 5 and is slowed to
                    // 2 by frame 10.
                    Assert.Equal(frame == 5 ? 10 : 2, all[0].velocity.x, 3);
                }
                if (frame == 120)
                {
                    // The run's complete must not have come by frame 120 and must come before
                    // frame 130.
                    Assert.Equal(run, completes);
                }
                Engine.Frame(0.02f);
            }
            Assert.Equal(run + 1, completes);
            // Skip(run * 5) relies on each earlier run having given exactly five shots.
            var times = shots.Skip(run * 5).Select(s => s.Frame).ToArray();
            Assert.Equal(5, times.Length);
            // Neighbouring shots are 9 to 11 frames apart, about 0.2 s.
            Assert.All(times.Zip(times.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 9, 11));
        }
        var points = shots.Select(s => s.Shot.transform.position.x).ToArray();
        // No two shots in a row, across runs too, may share an x position.
        Assert.All(points.Zip(points.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
        var last = shots[^1].Shot;
        // The last shot must still exist 1.1 s on, and by 1.3 s every shot must be gone.
        Do("wait 1.1");
        Assert.True(last != null);
        Do("wait 0.2");
        Assert.True(shots.All(s => s.Shot == null));
    }

    [Fact]
    public void Sound_MusicAndClicksPlay_OffIsSavedAndHoldsAtTheNextStart()
    {
        Do("click Start", "wait 0.6");
        Assert.Contains("audio: bgm", Out);
        // Either button sound, btn0 or btn1, satisfies the pattern.
        Assert.Matches("audio: btn[01]", Out);
        Do("back", "wait 1.5", "click AudioOff");
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Shown("AudioOn"));
        Assert.False(Shown("AudioOff"));
        Do("quit");
        // The stub writes prefs only on Save, so it is called before the restart that must read
        // audio off again.
        PlayerPrefs.Save();
        Program.Start(prefs);
        Do("wait 0.1");
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Shown("AudioOn"));
    }

    [Fact]
    public void SavedData_NewPlayerHasTheInitCoinsAndCar0_UnlocksAndCoinsLastAcrossRuns()
    {
        Assert.Equal(40, PlayerData.Instance.Coin);
        // One key per car, 1 for unlocked; only car 0 is unlocked for a new player.
        Assert.Equal(new List<int> { 1, 0, 0 }, PlayerData.Instance.GetCarKeys());
        Do("click Start", "wait 0.6", "click Car1", "click Cost");
        Program.Start(prefs);
        Assert.Equal(10, PlayerData.Instance.Coin);
        Assert.Equal(new List<int> { 1, 1, 0 }, PlayerData.Instance.GetCarKeys());
    }

    [Fact]
    public void SecondLobbyLoad_KeepsOneOfEachManager_AndLobbyKeyOpensTheCarSelectionOnce()
    {
        // The instances are captured before the reload, so the later check proves the managers
        // were kept, not rebuilt.
        var managers = (PlayerData.Instance, AudioManager.Instance, SDK_Manager.instance);
        Do("wait 0.1");
        LobbyManager.LobbyKey = 1;
        SceneManager.LoadScene("Lobby");
        Do("wait 0.1");
        Assert.True(Shown("SelectCarPanel"));
        Assert.Equal(managers, (PlayerData.Instance, AudioManager.Instance, SDK_Manager.instance));
        Assert.All(new[] { "PlayerData", "AudioManager", "SDK_Manager" }, name => Assert.Single(Engine.Roots, r => r.name == name));
        // LobbyKey opened the car selection once; this second load must show the main panel again.
        SceneManager.LoadScene("Lobby");
        Do("wait 0.1");
        Assert.True(Shown("MainPanel"));
        Assert.False(Shown("SelectCarPanel"));
    }

    [Fact]
    public void Ads_BannerLivesWithTheADManager_AdCallsReachTheActivity_AndroidMessagesSetTheFlags()
    {
        Do("wait 0.1");
        Assert.Contains("activity: showBannerStatic", Out);
        Do("send ADManager ShowInsert", "send ADManager ShowNative", "send ADManager ShowNativeHall", "send ADManager ShowVideoStatic",
            "send SDK_Manager Login", "send SDK_Manager GetModuleFlag");
        Assert.All(new[] { "showInsertStatic", "showNativeStatic", "showNativeHallStatic", "showVideoStatic", "login", "getModuleFlag" },
            call => Assert.Contains("activity: " + call, Out));
        Do("send SDK_Manager IsShowADButton 1", "send SDK_Manager IsADButton 1");
        Assert.True(SDK_Manager.instance.IsShow && SDK_Manager.instance.IsVideoBtn);
        // The same messages with a doubled space must leave IsShow false while IsVideoBtn is still
        // true.
        Do("send SDK_Manager IsShowADButton  1", "send SDK_Manager IsADButton  1");
        Assert.False(SDK_Manager.instance.IsShow);
        Assert.True(SDK_Manager.instance.IsVideoBtn);
        Assert.DoesNotContain("activity: closeBannerStatic", Out);
        // The banner is closed only once the Game scene loads.
        SceneManager.LoadScene("Game");
        Do("wait 0.1");
        Assert.Contains("activity: closeBannerStatic", Out);
    }

    [Fact]
    public void Splash_KeptAcrossALoad_HidesHalfASecondAfterTheStartThenGoes()
    {
        // The splash object found at start must outlive the Lobby load and be gone, with
        // HideSplash sent, after half a second.
        var splash = Program.Find("Splash");
        SceneManager.LoadScene("Lobby");
        Do("wait 0.4");
        Assert.True(splash != null);
        Assert.DoesNotContain("activity: HideSplash", Out);
        Do("wait 0.2");
        Assert.True(splash == null);
        Assert.Contains("activity: HideSplash", Out);
    }
}
