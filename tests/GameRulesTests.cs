/*
 * Runs races frame by frame in the game's scenes and checks the rules of Game. These are the
 * countdown with time nearly frozen, runs ending on health, timer or a second Race checkpoint, and
 * checkpoint time capped at the start value. The score parts checked are distance, 1000 per
 * checkpoint, 20 per second of high speed, twice the opposite-lane distance and a single 4000 race
 * bonus. Other tests drive the camera presets, tilt, braking and HUD layouts. The pause menu is
 * expected to pay coins of half the score, rounded down, and a night run three quarters; every
 * third end shows an interstitial.
 */
using Host;
using UnityEngine;
using Xunit;

/// <summary>The race rules: countdown, health, timer, checkpoints, score parts and the ways a run ends.</summary>
public class GameRulesTests
{
    /// <summary>
    /// Joins the texts of whichever countdown labels exist, in the order 3, 2, 1, GO, so an empty
    /// result means no label is present.
    /// </summary>
    static string ShownCount()
    {
        string shown = "";
        foreach (string name in new[] { "Count3", "Count2", "Count1", "CountGo" })
            if (H.Exists(name)) shown += H.Text(name);
        return shown;
    }

    static Rigidbody Body(Game game)
    {
        return game.getPlayerCar().GetComponent<Rigidbody>();
    }

    [Fact]
    public void CountdownShowsThreeTwoOneGoWithTimeNearlyFrozenThenPlays()
    {
        H.Boot();
        H.Load("SceneInGame");
        Game game = GameObject.Find("Game").GetComponent<Game>();
        float z = game.getPlayerCar().transform.position.z;
        foreach (string count in new[] { "3", "2", "1", "GO" })
        {
            // The waits put the checks at frames 13, 43, 73 and 103; with timeScale under 0.001,
            // scaled deltaTime is almost zero, so the countdown is expected to advance without
            // relying on it.
            Commands.Wait(count == "3" ? 13 : 30);
            Assert.Equal(count, ShownCount());
            Assert.Equal(eGameState.begin, game.getGameState());
            Assert.True(Time.timeScale < 0.001f);
        }
        // The car's z is unchanged to two decimals across the countdown, so the near-frozen time
        // also holds the car still.
        Assert.Equal(z, game.getPlayerCar().transform.position.z, 2);
        Assert.Equal(90f, game.getTimer());
        // Thirty more frames, 133 in all, end the countdown: the state becomes play, timeScale
        // goes back to 1 and no count label remains.
        Commands.Wait(30);
        Assert.Equal(eGameState.play, game.getGameState());
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("", ShownCount());
        H.NoErrors();
    }

    [Fact]
    public void HealthUnderOneSnapsToZeroAndEndsRun()
    {
        Game game = H.Race();
        // Health starts at 100 (see the restart test), and 10 takes off only 1, so the damage
        // counts at a tenth.
        game.reduceHealth(10);
        Assert.Equal(99f, game.getHealth(), 3);
        Commands.Wait(1);
        Assert.Equal(eGameState.play, game.getGameState());
        // 985 counts as 98.5 and leaves 0.5; being under one, that reads as 0, and the next frame
        // ends the run.
        game.reduceHealth(985);
        Assert.Equal(0f, game.getHealth());
        Commands.Wait(1);
        Assert.Equal(eGameState.end, game.getGameState());
        Assert.True(H.Exists("btn_restart"));
        H.NoErrors();
    }

    [Fact]
    public void TimerRunningOutEndsRun()
    {
        Game game = H.Race();
        // Make.Set writes the private _timer; 0.05 s outlasts two frames but not four, and the
        // timer stops at 0 instead of going negative.
        Make.Set(game, "_timer", 0.05f);
        Commands.Wait(2);
        Assert.Equal(eGameState.play, game.getGameState());
        Commands.Wait(2);
        Assert.Equal(0f, game.getTimer());
        Assert.Equal(eGameState.end, game.getGameState());
        H.NoErrors();
    }

    [Fact]
    public void AddTimeAddsCheckpointTimeCappedAtInitialTime()
    {
        Game game = H.Race();
        Make.Set(game, "_timer", 30f);
        // Each call adds 45 s, so 30 becomes 75; the second call would give 120 but is held at the
        // 90 s start value.
        game.addTime();
        Assert.Equal(75f, game.getTimer());
        game.addTime();
        Assert.Equal(90f, game.getTimer());
        H.NoErrors();
    }

    [Fact]
    public void DrivingThroughCheckpointScoresAddsTimeAndMovesIt()
    {
        Game game = H.Race();
        Make.Set(game, "_timer", 30f);
        // The car is placed just short of the checkpoint, which sits at z 12000 once it has been
        // passed.
        game.getPlayerCar().transform.position = new Vector3(10, 0.5f, 5995);
        Commands.Wait(30);
        Assert.Equal(1, game.getCheckPointCount());
        // One checkpoint adds 1000 over the distance; a timer above 74 reflects the 45 s added to
        // 30, less the frames spent driving.
        Assert.Equal(game.getDistance() + 1000, game.getScore(), 1);
        Assert.True(game.getTimer() > 74);
        Assert.Equal(12000f, GameObject.Find("CheckPoint").transform.position.z);
        // The label uses the n0 format of the current culture, with grouped thousands and no
        // decimals.
        Assert.Equal(game.getScore().ToString("n0"), H.Text("LabelScore"));
        H.NoErrors();
    }

    [Theory]
    [InlineData(eGameMode.Race, eGameState.end)]
    [InlineData(eGameMode.OneWay, eGameState.play)]
    public void SecondCheckpointEndsOnlyARace(eGameMode mode, eGameState after)
    {
        // The first checkpoint never ends a run; the second ends it only in Race mode.
        Game game = H.Race(mode);
        game.addcheckPoint();
        Commands.Wait(1);
        Assert.Equal(eGameState.play, game.getGameState());
        game.addcheckPoint();
        Commands.Wait(1);
        Assert.Equal(after, game.getGameState());
        H.NoErrors();
    }

    [Fact]
    public void RaceWinBonusOnlyWhenAheadOfRivalAndOnlyOnce()
    {
        Game game = H.Race(eGameMode.Race);
        // Race mode shows no Timer object.
        Assert.False(H.Exists("Timer"));
        // The 4000 bonus checked below is for this car type.
        Configuration.Instance.setPlayerCarType(ePlayerCarType.CarMcLaren);
        Transform rival = GameObject.FindWithTag("IACarRace").transform;
        Transform player = game.getPlayerCar().transform;
        // Five units behind the rival found by the IACarRace tag, a checkpoint leaves the score
        // unchanged and gives no win.
        player.position = new Vector3(player.position.x, player.position.y, rival.position.z - 5);
        float score = game.getScore();
        game.addcheckPoint();
        Assert.Equal(score, game.getScore());
        Assert.False(game.getPlayerWinRace());
        player.position = new Vector3(player.position.x, player.position.y, rival.position.z + 5);
        game.addcheckPoint();
        Assert.Equal(score + 4000, game.getScore());
        Assert.True(game.getPlayerWinRace());
        // A further checkpoint after the win adds nothing, so the bonus is paid once.
        game.addcheckPoint();
        Assert.Equal(score + 4000, game.getScore());
        H.NoErrors();
    }

    [Fact]
    public void SlowDrivingScoresDistanceOnly()
    {
        Game game = H.Race();
        // Sixty frames at the starting speed stay below high speed, so the score equals the
        // distance and no high-speed time counts.
        Commands.Wait(60);
        Assert.True(game.getDistance() > 10);
        Assert.Equal(game.getDistance(), game.getScore(), 2);
        Assert.Equal(0f, game.getTotalHighSpeedTime());
        H.NoErrors();
    }

    [Fact]
    public void HighSpeedTimeScoresTwentyPerSecond()
    {
        Game game = H.Race();
        Body(game).velocity = new Vector3(0, 0, 90);
        // Sixty-one frames at a z velocity of 90 are expected to give about one second of
        // high-speed time (within 0.1), worth 20 points.
        Commands.Wait(61);
        Assert.Equal(1f, game.getTotalHighSpeedTime(), 1);
        Assert.Equal(game.getDistance() + 20 * game.getTotalHighSpeedTime(), game.getScore(), 1);
        // At 30 the high-speed total is read after 5 frames and must not change over the next 30.
        Body(game).velocity = new Vector3(0, 0, 30);
        Commands.Wait(5);
        float total = game.getTotalHighSpeedTime();
        Commands.Wait(30);
        Assert.Equal(total, game.getTotalHighSpeedTime());
        H.NoErrors();
    }

    [Theory]
    [InlineData(eGameMode.TwoWay, 5f, true)]
    [InlineData(eGameMode.TwoWay, 10f, false)]
    [InlineData(eGameMode.OneWay, 5f, false)]
    public void OppositeLaneDistanceScoresOnlyInTwoWayOnTheLeft(eGameMode mode, float x, bool scores)
    {
        Game game = H.Race(mode);
        // The score must equal the distance plus twice the opposite-lane distance in every case,
        // but only x 5 in TwoWay gathers more than 20 of it.
        game.getPlayerCar().transform.position = new Vector3(x, 0.5f, 60);
        Body(game).velocity = new Vector3(0, 0, 60);
        Commands.Wait(30);
        Assert.Equal(scores, game.getOppositeDistance() > 20);
        Assert.Equal(game.getDistance() + 2 * game.getOppositeDistance(), game.getScore(), 1);
        H.NoErrors();
    }

    [Fact]
    public void CameraButtonWrapsPresetsAndSavesThem()
    {
        Game game = H.Race();
        Transform cam = GameObject.Find("Main Camera").transform;
        // The default preset, Camara2, puts the camera at height 2.5.
        Assert.Equal(2.5f, cam.position.y, 3);
        // A sideways tilt rolls the car body; the camera is expected to pitch 8 degrees and roll
        // the other way, which reads as 360 minus the body roll in Euler angles.
        Engine.Acceleration = new Vector3(0.5f, 0, 0);
        Commands.Wait(20);
        float bodyRoll = GameObject.Find("PlayerCarBody").transform.eulerAngles.z;
        Assert.InRange(bodyRoll, 2f, 90f);
        Assert.Equal(8f, cam.eulerAngles.x, 1);
        Assert.Equal(360f - bodyRoll, cam.eulerAngles.z, 0.5);
        // The first tap stores preset 0, height 4 and 10 behind the car, and the second stores 1,
        // so the order runs on from the default back to the first preset.
        Assert.True(Commands.Tap("btn_camara"));
        Assert.Equal(0, PlayerPrefs.GetInt("Camara"));
        Commands.Wait(1);
        Assert.Equal(4f, cam.position.y, 3);
        Assert.Equal(game.getPlayerCar().transform.position.z - 10, cam.position.z, 1);
        Assert.True(Commands.Tap("btn_camara"));
        Assert.Equal(1, PlayerPrefs.GetInt("Camara"));
        H.NoErrors();
    }

    [Theory]
    [InlineData(0.5f, true)]
    [InlineData(0.05f, false)]
    public void TiltSteersPastItsDeadZone(float tilt, bool turns)
    {
        Game game = H.Race();
        // A tilt of 0.05 lies inside the dead zone and must leave the car no further right than x
        // 10.5 after 30 frames, while 0.5 passes it.
        Engine.Acceleration = new Vector3(tilt, 0, 0);
        Commands.Wait(30);
        Assert.Equal(turns, game.getPlayerCar().transform.position.x > 10.5f);
        H.NoErrors();
    }

    [Fact]
    public void BrakeSlowsCarButNotUnderMinimumSpeed()
    {
        Game game = H.Race();
        Body(game).velocity = new Vector3(0, 0, 40);
        // Thirty frames of braking from 40 land between 20 and 35; 60 more stop at 11.5, the floor
        // braking does not go under.
        Commands.Press("area_brake", 30);
        Assert.InRange(Body(game).velocity.z, 20f, 35f);
        Commands.Press("area_brake", 60);
        Assert.Equal(11.5f, Body(game).velocity.z, 2);
        H.NoErrors();
    }

    [Theory]
    [InlineData(0, 3, "Input1")]
    [InlineData(1, 4, "Input2")]
    [InlineData(2, 5, "Input3")]
    [InlineData(1, 3, null)]
    public void HudShowsLayoutOfStoredPairOnly(int turn, int accelerate, string shown)
    {
        H.Boot();
        Configuration.Instance.setTurnMode((eInputMode)turn);
        Configuration.Instance.setAccelerationMode((eInputMode)accelerate);
        H.Load("SceneInGame");
        foreach (string layout in new[] { "Input1", "Input2", "Input3" })
            Assert.Equal(layout == shown, H.Exists(layout));
        H.NoErrors();
    }

    [Fact]
    public void AutomaticAccelerationSpeedsUpUntilBraking()
    {
        H.Boot();
        Configuration.Instance.setTurnMode(eInputMode.turnTouchArea);
        Configuration.Instance.setAccelerationMode(eInputMode.accelerateAutomatic);
        // Marking the selection screen as shown lets LoadLevel go straight into the race; 160
        // frames are expected to cover the countdown and raise the speed past 14.
        Configuration.Instance.setInputSelectionShowed();
        Application.LoadLevel("SceneInGame");
        Commands.Wait(160);
        Game game = GameObject.Find("Game").GetComponent<Game>();
        float v = Body(game).velocity.z;
        Assert.True(v > 14);
        Commands.Press("btn_brake", 20);
        Assert.True(Body(game).velocity.z < v);
        // area_turn_left must move the car to x below 9.5 within 20 frames.
        Commands.Press("area_turn_left", 20);
        Assert.True(game.getPlayerCar().transform.position.x < 9.5f);
        H.NoErrors();
    }

    [Fact]
    public void PauseMainMenuSavesCoinsAndRestoresTimeScale()
    {
        Game game = H.Race();
        Commands.Wait(60);
        Assert.True(Commands.Tap("btn_pause"));
        // Pausing mutes the AudioListener and hides btn_back.
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(H.Exists("btn_back"));
        float score = game.getScore();
        Assert.True(Commands.Tap("btn_mainmenu"));
        Assert.Equal("3_CarSelection", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
        // Coins are half the score at the moment of pausing, rounded down: a score of 151.6 pays
        // 75.
        Assert.Equal((int)Mathf.Floor(score * 0.5f), H.Coins);
        Assert.Equal("menu", GameObject.Find("MusicSource").GetComponent<AudioSource>().clip.name);
        H.NoErrors();
    }

    [Fact]
    public void PauseRestartSavesCoinsAndStartsAgain()
    {
        Game game = H.Race();
        Commands.Wait(60);
        game.addcheckPoint();
        Assert.True(Commands.Tap("btn_pause"));
        float score = game.getScore();
        Assert.True(Commands.Tap("btn_restart"));
        // Restart clears the checkpoint count and score, returns the state to begin and the car to
        // z 50, and swaps btn_resume back to btn_pause.
        Assert.Equal(0, game.getCheckPointCount());
        Assert.Equal((int)Mathf.Floor(score * 0.5f), H.Coins);
        Assert.Equal(eGameState.begin, game.getGameState());
        Assert.Equal(0f, game.getScore());
        Assert.Equal(50f, game.getPlayerCar().transform.position.z, 1);
        Assert.False(H.Exists("btn_resume"));
        Assert.True(H.Exists("btn_pause"));
        H.NoErrors();
    }

    [Fact]
    public void EveryThirdEndShowsInterstitial()
    {
        Game game = H.Race();
        for (int end = 1; end <= 3; end++)
        {
            game.reduceHealth(1000);
            string log = H.Output(() => Commands.Wait(1));
            Assert.Equal(eGameState.end, game.getGameState());
            // The interstitial shows only on the third end, when the death counter wraps back to
            // 0, since the counts go 1, 2, 0 as end % 3.
            Assert.Equal(end == 3, log.Contains("CGAds: interstitial"));
            Assert.Equal(end % 3, Configuration.Instance.getCountDie());
            Assert.True(Commands.Tap("btn_restart"));
            Assert.Equal(100f, game.getHealth());
            // After each restart the test waits 125 frames before ending the next run.
            Commands.Wait(125);
        }
        H.NoErrors();
    }

    [Fact]
    public void NightRunPaysMoreCoins()
    {
        H.Boot();
        Configuration.Instance.setNightMode(true);
        Application.LoadLevel("SceneInGameNight");
        Commands.Wait(190);
        Game game = GameObject.Find("Game").GetComponent<Game>();
        Assert.True(GameObject.Find("FrontLightL").GetComponent<Light>().enabled);
        game.reduceHealth(1000);
        Commands.Wait(1);
        // A night run pays three quarters of the score, rounded down: a score of 400.5 pays 300.
        Assert.Equal((int)Mathf.Floor(game.getScore() * 0.75f), H.Coins);
        H.NoErrors();
    }
}
