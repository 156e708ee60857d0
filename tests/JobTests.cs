/*
 * Drives the game through Example's typed commands and checks the objects, engine state and
 * PlayerPrefs values they leave. Play clears the engine, PlayerPrefs, held keys, recorded phone
 * calls, the controller instance and the menu flag, then starts a fresh game and types the
 * commands; Then types more into that same game. This state is static, which is why parallel test
 * runs are turned off for the assembly. Game, Level and Clock look up active scripts on each read,
 * so they follow a scene reload.
 */
using System.Linq;
using ControlFreak2;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as example/ does, from a clean engine, and types the start's commands.
public class JobTests
{
    static GameManagerScript Game => Object.FindObjectOfType<GameManagerScript>();
    static LevelManager Level => Object.FindObjectOfType<LevelManager>();
    static Timer Clock => Object.FindObjectOfType<Timer>();

    static void Play(params string[] commands)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        CF2Input.held.Clear();
        AndroidJavaObject.calls.Clear();
        // Instance is set only when a controller wakes, so clearing it keeps an earlier test's
        // vehicle from answering.
        RCCCarControllerV2.Instance = null;
        // Static, so it would otherwise carry over into this test's menu.
        MainMenuScript.LevelPanelOn = false;
        Example.Start();
        Then(commands);
    }

    static void Then(params string[] commands)
    {
        foreach (var command in commands)
        {
            Example.Command(command);
        }
    }

    // Level, its vehicle, the counter it resets (-1 none), the saved Controls and the steering it gives;
    // the scene's controllers start with both steering inputs on, which an unknown value leaves.
    [Theory]
    [InlineData(1, 0, 0, "Arrows", false, false)]
    [InlineData(2, 0, 1, "Steering", true, false)]
    [InlineData(3, 1, 2, "Tilt", false, true)]
    [InlineData(4, 0, 3, "Arrows", false, false)]
    [InlineData(5, 1, 4, "Steering", true, false)]
    [InlineData(6, 3, -1, "Tilt", false, true)]
    [InlineData(7, 1, -1, "Other", true, true)]
    [InlineData(8, 2, -1, "Arrows", false, false)]
    public void LevelSetsUpItsVehicleAreaPlaceCameraTimerCounterAndControls(int n, int vehicle, int counter, string controls, bool wheel, bool tilt)
    {
        Play("controls " + controls);
        PlayerPrefs.SetInt("BrickCount", 5);
        PlayerPrefs.SetInt("RockCount", 5);
        // Every counter is set to 5 after Play and before the level loads, so a 0 afterward shows
        // the one counter that level reset.
        PipeDestinationScript.count = DumbTruckScript.count = ContainerDestination.count = 5;
        Then("play " + n);
        var level = Level;
        var car = level.Vehicles[vehicle];
        Assert.Equal(new[] { car }, level.Vehicles.Where(v => v.activeSelf));
        Assert.Equal(new[] { level.Levels[n - 1] }, level.Levels.Where(l => l.activeSelf));
        // Level 2, for one, puts vehicle 0 at Pos 2, (20, 0, 10), turned 80 degrees, and makes it
        // the camera's target.
        Assert.Equal(level.Pos[n - 1].position, car.transform.position);
        Assert.Equal(level.Pos[n - 1].rotation, car.transform.rotation);
        Assert.Same(car.transform, Game.rccCamera.playerCar);
        // Level n's timer reads as 2 minutes and 5n seconds, so level 4 starts at 2:20.
        Assert.Equal(level.timer[n - 1], new Vector2(Clock.minutes, Clock.seconds));
        var counters = new[] { PlayerPrefs.GetInt("BrickCount"), PlayerPrefs.GetInt("RockCount"), PipeDestinationScript.count, DumbTruckScript.count, ContainerDestination.count };
        // Counter order is BrickCount, RockCount, pipe, dump truck, container: level 3 expects 5,
        // 5, 0, 5, 5.
        Assert.Equal(Enumerable.Range(0, 5).Select(c => c == counter ? 0 : 5), counters);
        var controller = car.GetComponent<RCCCarControllerV2>();
        Assert.Equal((wheel, tilt, true), (controller.steeringWheelControl, controller.useAccelerometerForSteer, controller.mobileController));
    }

    [Fact]
    public void LevelOutsideOneToEightSetsUpNothing()
    {
        Play("play 9");
        Assert.DoesNotContain(Level.Vehicles.Concat(Level.Levels), o => o.activeSelf);
        Assert.Null(Game.rccCamera.playerCar);
        // At 0:00 the Timer's Update returns at once and never reaches GameOverFunc.
        Assert.Equal((0f, 0f), (Clock.minutes, Clock.seconds));
    }

    [Fact]
    public void MissionIsTypedThenTheNoticeHidesEightSecondsLater()
    {
        // Half a second, 15 frames, in, the mission is partly typed: some but not all of its ten
        // characters.
        Play("play 5", "wait 0.5");
        var text = Level.nText.GetComponent<Text>();
        Assert.InRange(text.text.Length, 1, 9);
        Then("wait 7.4");
        Assert.Equal("将集装箱移至施工现场", text.text);
        Assert.True(Level.notifyImage.activeSelf);
        // At 7.9 s the text is complete and the notice still shown; 0.2 s later, at 8.1 s, it is
        // hidden.
        Then("wait 0.2");
        Assert.False(Level.notifyImage.activeSelf);
    }

    [Fact]
    public void CountdownEndsInOneGameOver()
    {
        // Level 6 counts down from 2:30, 150 s: 149.9 s leaves a tenth to go, and 0.2 s more
        // crosses zero.
        Play("play 6", "wait 149.9");
        Assert.False(Game.GameOver.activeSelf);
        Then("wait 0.2");
        Assert.True(Game.GameOver.activeSelf);
        Assert.False(Game.cf2Rig.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Time is stopped, so five more seconds of frames leave a single showInsertAD recorded.
        Then("wait 5");
        Assert.Equal(new[] { "showInsertAD" }, AndroidJavaObject.calls);
    }

    [Theory]
    [InlineData(1, "CraneUp CraneDown")]
    [InlineData(3, "jeckUp jeckDown")]
    [InlineData(6, "cf2Rig")]
    public void LevelPicksItsControls(int n, string shown)
    {
        Play("play " + n);
        var controls = new[] { Game.CraneUp, Game.CraneDown, Game.jeckUp, Game.jeckDown, Game.cf2Rig };
        Assert.Equal(shown, string.Join(" ", controls.Where(o => o.activeSelf).Select(o => o.name)));
    }

    [Theory]
    [InlineData("0.01", "s2", 0f, 1f)]
    [InlineData("0.02", "s1", 0.02f, 0.02f)]
    public void SavedVolumeSetsTheSoundOrStartsMuted(string volume, string sprite, float listener, float music)
    {
        // The rows bracket the mute point: a saved 0.01 mutes the listener and leaves the music
        // source at 1, while 0.02 goes to both.
        Play("volume " + volume, "play 1");
        Assert.Equal((sprite, listener, music), (Game.Music_btn.image.sprite.name, AudioListener.volume, Game.music.GetComponent<AudioSource>().volume));
    }

    // The scene's controller starts automatic with its gear buttons shown, which an unknown value leaves.
    [Theory]
    [InlineData("Automatic", true, false)]
    [InlineData("Manual", false, true)]
    [InlineData("Other", true, true)]
    public void SavedGearboxSetsTheGearAndItsButtons(string gearbox, bool automatic, bool buttons)
    {
        Play("gearbox " + gearbox, "play 1");
        Assert.Equal(automatic, RCCCarControllerV2.Instance.automaticGear);
        Assert.All(new Component[] { Game.gearUp, Game.gearDown, Game.gearBox }, b => Assert.Equal(buttons, b.gameObject.activeSelf));
    }

    [Fact]
    public void HeldKeysTurnThePipesTenDegreesASecond()
    {
        // A and W turn their pipes for 1 s, then D and S turn them back for 0.5 s, so each angle
        // ends at 10 − 5 = 5 degrees, checked to two decimals.
        Play("play 1", "hold A", "hold W", "wait 1", "release A", "release W", "hold D", "hold S", "wait 0.5");
        Assert.Equal(5, Game.mainPipe.transform.rotation.eulerAngles.y, 2);
        Assert.Equal(5, Game.innerPipe.transform.rotation.eulerAngles.x, 2);
    }

    [Fact]
    public void GearButtonsMoveTheGearShownInTheGearBox()
    {
        // With a manual gearbox the gear buttons are shown; up, up, down leaves gear 1, and the
        // 0.1 s wait runs frames before the gear box text is read.
        Play("gearbox Manual", "play 3", "tap GearUp", "tap GearUp", "tap GearDown", "wait 0.1");
        Assert.Equal("1", Game.gearBox.transform.GetChild(1).GetComponent<Text>().text);
    }

    [Fact]
    public void PauseStopsTimeAndTheCountdownUntilResume()
    {
        Play("play 6", "tap Pause", "wait 5");
        // Level 6 starts at 2:30; with timeScale 0 the five seconds of frames carry no game time,
        // so seconds stays 30.
        Assert.Equal((0f, 30f), (Time.timeScale, Clock.seconds));
        Assert.True(Game.PausePanel.activeSelf);
        Assert.False(Game.cf2Rig.activeSelf);
        Assert.Equal(new[] { "showInsertAD" }, AndroidJavaObject.calls);
        Then("tap Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.PausePanel.activeSelf);
        Assert.True(Game.cf2Rig.activeSelf);
    }

    [Fact]
    public void MusicButtonUnmutesAStoredZeroVolumeToHalfAndMutesAgain()
    {
        // A stored volume of 0 starts muted; the first tap sets half volume, the second mutes
        // again.
        Play("volume 0", "play 1", "tap Music");
        Assert.Equal(("s1", 0.5f, 0.5f), (Game.Music_btn.image.sprite.name, AudioListener.volume, Game.music.GetComponent<AudioSource>().volume));
        Then("tap Music");
        Assert.Equal(("s2", 0f), (Game.Music_btn.image.sprite.name, AudioListener.volume));
    }

    [Fact]
    public void CameraButtonSwitchesFarAndNearView()
    {
        Play("play 1", "tap Camera");
        Assert.Equal((15f, 8f), (Game.rccCamera.distance, Game.rccCamera.height));
        Then("tap Camera");
        Assert.Equal((7f, 4f), (Game.rccCamera.distance, Game.rccCamera.height));
    }

    [Fact]
    public void NotificationCloseHidesThePanel()
    {
        Play("play 1", "tap NotificationCloseButton");
        Assert.False(Game.notificationPanel.activeSelf);
    }

    [Fact]
    public void LevelCompleteUnlocksTheNextLevelOnce()
    {
        Play("play 6", "tap LevelCompleteFunc", "tap LevelCompleteFunc");
        Assert.Equal(7, PlayerPrefs.GetInt("jeepLevelCompleted"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.LevelComplete.activeSelf);
        Assert.False(Game.cf2Rig.activeSelf);
        Assert.Contains("showInsertAD", AndroidJavaObject.calls);
    }

    [Fact]
    public void ReplayingAnEarlierLevelUnlocksNothing()
    {
        Play();
        PlayerPrefs.SetInt("jeepLevelCompleted", 3);
        Then("play 2", "tap LevelCompleteFunc");
        Assert.Equal(3, PlayerPrefs.GetInt("jeepLevelCompleted"));
    }

    [Fact]
    public void RestartReloadsTheLevelAndTheBridgeCallsOnlyTheNewManager()
    {
        Play("play 2", "wait 3", "tap Pause", "tap Restart");
        // Level 2 starts at 2:10, so seconds back at 10 shows the timer restarted rather than 3 s
        // down.
        Assert.Equal(("Game", 1f, 10f), (SceneManager.GetActiveScene().name, Time.timeScale, Clock.seconds));
        // The bridge's OnAdRewarded holds exactly one handler, on the new manager, so the dropped
        // manager's is gone.
        Assert.Same(Game, Assert.Single(AndrToJava.Instance.OnAdRewarded.GetInvocationList()).Target);
    }

    [Theory]
    [InlineData("Next", true)]
    [InlineData("MainMenu", false)]
    public void MenuButtonsLoadTheMenuWithOrWithoutItsLevelPanel(string button, bool panel)
    {
        // Both buttons also put timeScale back to 1 after the pause; only Next opens the menu's
        // level panel.
        Play("play 1", "tap Pause", "tap " + button);
        Assert.Equal(("MainMenu", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));
        Assert.Equal(panel, Object.FindObjectOfType<MainMenuScript>().levelPanel.activeSelf);
    }

    [Theory]
    [InlineData("rewarded")]
    [InlineData("tap giveReward x")]
    public void RewardAfterGameOverGivesOneMinuteTwoAndRunsTimeAgain(string reward)
    {
        // The rewarded video is asked for first and the game over's showInsertAD follows at 150 s;
        // either reward route gives 1:02 back.
        Play("play 6", "tap ShowRewardedVideoAds", "wait 150.1", reward);
        Assert.Equal(new[] { "showRewardVedioAD", "showInsertAD" }, AndroidJavaObject.calls);
        Assert.Equal((1f, 2f), (Clock.minutes, Clock.seconds));
        Assert.False(Game.GameOver.activeSelf);
        Assert.True(Game.cf2Rig.activeSelf);
        Assert.Equal("Great, you have been rewarded with extra time", Game.ResultText.text);
        Assert.True(Game.ResultText.gameObject.activeSelf);
        Then("wait 2.1");
        Assert.False(Game.ResultText.gameObject.activeSelf);
        // 1:02 less 2.1 s crosses into 0:59.9, so minutes has dropped to 0 and the countdown runs
        // again.
        Assert.Equal(0f, Clock.minutes);
    }

    [Fact]
    public void BridgeIsKeptAcrossScenesAndCallsThePhone()
    {
        Play();
        var bridge = AndrToJava.Instance;
        // Tapping MainMenu from the game loads the menu scene, and the four phone calls land on
        // the same bridge in this order.
        Then("play 1", "tap MainMenu", "tap quitGame", "tap checkPermission", "tap showInsertAD", "tap showRewardAD");
        Assert.Same(bridge, Object.FindObjectOfType<AndrToJava>());
        Assert.Equal(new[] { "UnityExit", "checkPermission", "showInsertAD", "showRewardVedioAD" }, AndroidJavaObject.calls);
    }
}
