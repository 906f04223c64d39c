/*
 * Plays each part of the game end to end through taps, presses, drags and waits, checking scene
 * changes, saved PlayerPrefs, balances and labels after each step. Several tests chain screens the
 * way a player would, so a later step relies on state an earlier one left, such as reward coins
 * shown in the garage. The last test points prefs at a temp file, uses H.Restart to show the
 * settings are read back from it, then deletes the file.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

/// <summary>One test for each part of the game, driven through the host's commands as a player would.</summary>
public class PlayTests
{
    /// <summary>
    /// Both loaders reach the main menu: one wait moves 0_PreLoading to 1_Loading, and fourteen
    /// more reach 2_MainMenu. The loader object, named MainCoRutine or Main, must survive the scene
    /// change with PrefabsList as its child.
    /// </summary>
    [Theory]
    [InlineData(false, "MainCoRutine")]
    [InlineData(true, "Main")]
    public void BootReachesMainMenuKeepingPrefabsAndMusic(bool mainLoader, string loader)
    {
        Engine.Reset();
        Scenes.Boot(mainLoader);
        Assert.Equal("0_PreLoading", Application.loadedLevelName);
        Commands.Wait(1);
        Assert.Equal("1_Loading", Application.loadedLevelName);
        Commands.Wait(14);
        Assert.Equal("2_MainMenu", Application.loadedLevelName);
        foreach (string name in new[] { loader, "PrefabsList", "MusicSource", "CGAds", "LeaderBoard", "FPS" })
            Assert.True(H.Exists(name), name);
        Assert.Same(GameObject.Find(loader).transform, GameObject.Find("PrefabsList").transform.parent);
        Assert.Equal("menu", GameObject.Find("MusicSource").GetComponent<AudioSource>().clip.name);
        H.NoErrors();
    }

    [Fact]
    public void MainMenuRewardPopupGivesCoinsOnAccept()
    {
        H.Boot();
        Assert.True(Commands.Tap("btn_rewardAds"));
        Assert.NotNull(GameObject.FindWithTag("GUIRewards"));
        Assert.True(Commands.Tap("btn_accept"));
        Assert.True(GameObject.FindWithTag("GUIRewards") == null);
        Assert.Equal(1500, H.Coins);
        // The reward is already in PlayerPrefs before the screen is left.
        Assert.Equal(1500, PlayerPrefs.GetInt("Coins"));
        Assert.True(Commands.Tap("btn_play"));
        Commands.Wait(1);
        Assert.Equal("3_CarSelection", Application.loadedLevelName);
        Assert.Equal(1500.ToString("n0"), H.Text("LabelMoney"));
        H.NoErrors();
    }

    [Fact]
    public void GarageBuysCarUpgradeRimsAndPaint()
    {
        H.Boot();
        // 65000 coins cover CarMcLaren at 60000 and then its first engine level at 5000, leaving
        // exactly 0.
        H.GiveCoins(65000);
        H.Load("3_CarSelection");
        // Ob_buy is absent for the owned Car4L, and btn_play is absent while an unowned car is
        // shown.
        Assert.False(H.Exists("Ob_buy"));
        Assert.True(Commands.Tap("btn_right"));
        Assert.Equal(60000.ToString("n0"), H.Text("LabelCarPrice"));
        Assert.False(H.Exists("btn_play"));
        Assert.True(Commands.Tap("btn_buy"));
        Assert.True(Commands.Tap("btn_confirm_yes"));
        Assert.Equal(5000, H.Coins);
        Assert.Equal(5000.ToString("n0"), H.Text("LabelMoney"));
        Assert.Equal(1, PlayerPrefs.GetInt("Car_CarMcLaren"));
        Assert.False(H.Exists("GuiConfirm(Clone)"));

        // The engine bar's _imgLevel transform is read so that its x scale before and after the
        // upgrade can be compared.
        Transform speedBar = Make.Get<Transform>(GameObject.Find("LevelEngine").GetComponent<LevelBar>(), "_imgLevel");
        float speed = speedBar.localScale.x;
        Assert.True(Commands.Tap("btn_buyupgradeEngine"));
        Assert.True(Commands.Tap("btn_confirm_yes"));
        Assert.Equal(0, H.Coins);
        Assert.True(speedBar.localScale.x > speed);
        Assert.Equal(1, PlayerPrefs.GetInt("Upgrade_CarMcLaren_Engine"));

        Assert.True(Commands.Tap("btn_NextRin"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerSelectRin"));
        // Dragging the red selector 100 pixels raises the saved red channel above 0.7.
        Assert.True(Commands.Drag("SelectorRed", 100));
        Assert.True(PlayerPrefs.GetFloat("PlayerCarColorR") > 0.7f);

        // Play from the garage goes to mode selection with the bought car saved as the player's
        // car.
        Assert.True(Commands.Tap("btn_play"));
        Commands.Wait(1);
        Assert.Equal("SceneModeSelection", Application.loadedLevelName);
        Assert.Equal(ePlayerCarType.CarMcLaren, Configuration.Instance.getPlayerCarType());
        H.NoErrors();
    }

    [Fact]
    public void ModeSelectionNextGoesToInputSelectionFirstThenToRace()
    {
        H.Boot();
        H.Load("SceneModeSelection");
        Assert.True(Commands.Tap("btn_twoway"));
        // Before input selection has been seen, next goes there. Once it is marked seen, next goes
        // straight to SceneInGame. Both taps save the chosen mode.
        Assert.True(Commands.Tap("btn_next"));
        Assert.Equal("SceneInputSelection", Application.loadedLevelName);
        Assert.Equal(eGameMode.TwoWay, Configuration.Instance.getGameMode());

        Configuration.Instance.setInputSelectionShowed();
        H.Load("SceneModeSelection");
        Assert.True(Commands.Tap("btn_race"));
        Assert.True(Commands.Tap("btn_next"));
        Assert.Equal("SceneInGame", Application.loadedLevelName);
        Assert.Equal(eGameMode.Race, Configuration.Instance.getGameMode());
        H.NoErrors();
    }

    [Fact]
    public void TimeSelectionNightLoadsNightRace()
    {
        H.Boot();
        Configuration.Instance.setInputSelectionShowed();
        H.Load("SceneTimeSelection");
        Assert.True(Commands.Tap("btn_night"));
        Assert.Equal("SceneInGameNight", Application.loadedLevelName);
        Assert.True(Configuration.Instance.getNightMode());
        Commands.Wait(1);
        // After one wait, the night race has RoadLights at the origin.
        Assert.Equal(Vector3.zero, GameObject.Find("RoadLights").transform.position);
        H.NoErrors();
    }

    [Fact]
    public void InputSelectionStoresPairAndPlays()
    {
        H.Boot();
        H.Load("SceneInputSelection");
        // Input mode 2 saves TurnMode 1 and AccelerationMode 4 and swaps the on and off sprites.
        // The following race shows btn_accelerate instead of the area_accelerate touch area.
        Assert.True(Commands.Tap("btn_inputmode2"));
        Assert.Equal(1, PlayerPrefs.GetInt("TurnMode"));
        Assert.Equal(4, PlayerPrefs.GetInt("AccelerationMode"));
        Assert.Equal("off", H.Sprite("btn_inputmode1"));
        Assert.Equal("on", H.Sprite("btn_inputmode2"));
        Assert.True(Commands.Tap("btn_play"));
        Assert.Equal("SceneInGame", Application.loadedLevelName);
        Assert.True(Configuration.Instance.getInputSelectionShowed());
        Commands.Wait(2);
        Assert.True(H.Exists("btn_accelerate"));
        Assert.False(H.Exists("area_accelerate"));
        H.NoErrors();
    }

    [Fact]
    public void OptionsTogglesStoreMusicSoundVibrate()
    {
        H.Boot();
        Assert.True(Commands.Tap("btn_options"));
        Commands.Wait(1);
        Assert.Equal("SceneOptions", Application.loadedLevelName);
        Assert.Equal("on", H.Sprite("btn_music"));
        Assert.True(Commands.Tap("btn_music"));
        Assert.True(Commands.Tap("btn_sound"));
        Assert.True(Commands.Tap("btn_vibrate"));
        // With a default of 1, each check fails if its key was never saved. After the taps,
        // MusicSource and the listener are both at volume 0. Turning music back on restores
        // MusicSource to 1.
        Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("Vibrate", 1));
        Assert.Equal("off", H.Sprite("btn_music"));
        Assert.Equal(0f, GameObject.Find("MusicSource").GetComponent<AudioSource>().volume);
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(Commands.Tap("btn_music"));
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal(1f, GameObject.Find("MusicSource").GetComponent<AudioSource>().volume);
        Assert.True(Commands.Tap("btn_back"));
        Assert.Equal("2_MainMenu", Application.loadedLevelName);
        H.NoErrors();
    }

    [Fact]
    public void StoreUnpaidCoinPackGivesNothingAndBackReachesGarage()
    {
        H.Boot();
        H.Load("3_CarSelection");
        Assert.True(Commands.Tap("btn_store"));
        Commands.Wait(1);
        Assert.Equal("SceneStore", Application.loadedLevelName);
        // The store is entered from the garage here, so back returns to 3_CarSelection. With
        // billing unpaid, btn_buy1 grants no coins and remove ads stays.
        Assert.Equal(0.ToString("n0"), H.Text("LabelMoney"));
        Assert.True(Commands.Tap("btn_buy1"));
        Assert.Equal(0, H.Coins);
        Assert.False(Market.Store.Instance.FindTicket("removeads").IsBought());
        Assert.True(H.Exists("btn_remove_ads"));
        Assert.True(Commands.Tap("btn_back"));
        Assert.Equal("3_CarSelection", Application.loadedLevelName);
        H.NoErrors();
    }

    [Fact]
    public void RaceCountsDownThenSpeedsUpWhileAcceleratingAndPauses()
    {
        Game game = H.Race();
        Assert.Equal(eGameState.play, game.getGameState());
        Rigidbody body = game.getPlayerCar().GetComponent<Rigidbody>();
        float before = body.velocity.z;
        // Without input, the forward speed holds steady over 30 waits. Pressing the accelerate
        // area for 30 waits raises it by more than 2.
        Commands.Wait(30);
        Assert.Equal(before, body.velocity.z, 3);
        Assert.True(Commands.Press("area_accelerate", 30));
        Assert.True(body.velocity.z > before + 2);

        Assert.True(Commands.Tap("btn_pause"));
        Assert.Equal(eGameState.pause, game.getGameState());
        // Pause sets timeScale to 0, so the car's z does not change over 10 waits. Resume restarts
        // in begin, and 125 waits bring back play.
        Assert.Equal(0f, Time.timeScale);
        float z = game.getPlayerCar().transform.position.z;
        Commands.Wait(10);
        Assert.Equal(z, game.getPlayerCar().transform.position.z);
        Assert.True(Commands.Tap("btn_resume"));
        Assert.False(H.Exists("btn_resume"));
        Assert.Equal(eGameState.begin, game.getGameState());
        Commands.Wait(125);
        Assert.Equal(eGameState.play, game.getGameState());
        H.NoErrors();
    }

    [Fact]
    public void EndOfRunSavesCoinsFromScore()
    {
        Game game = H.Race();
        Commands.Press("area_accelerate", 60);
        // 1000 damage ends the run within one wait, and that wait's output carries the leaderboard
        // post and the increment for achievement 2.
        game.reduceHealth(1000);
        string log = H.Output(() => Commands.Wait(1));
        Assert.Equal(eGameState.end, game.getGameState());
        Assert.Contains("leaderboard LEADERBOARD_ID_SCORE", log);
        Assert.Contains("achievement ACHIEVEMENT_ID_2 +1", log);
        float score = game.getScore();
        // Coins are half the score rounded down: a score of 1234 gives 617. The money label
        // instead formats the unfloored half with n0.
        int coins = (int)Mathf.Floor(score * 0.5f);
        Assert.True(coins > 0);
        Assert.Equal(coins, H.Coins);
        Assert.Equal(coins, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("Score " + score.ToString("n0"), H.Text("LabelScore"));
        Assert.Equal("Total " + (score * 0.5f).ToString("n0"), H.Text("LabelMoney"));
        // Leaving the end screen by the main menu button lands in the garage.
        Assert.True(Commands.Tap("btn_mainmenu"));
        Assert.Equal("3_CarSelection", Application.loadedLevelName);
        H.NoErrors();
    }

    [Fact]
    public void UnlockAllYesAsksBillingAndNoCloses()
    {
        H.Boot();
        H.Load("SceneTimeSelection");
        // While unpaid, yes only logs the refused billing call and keeps the popup open. Once
        // paid, yes closes it, saves the ticket and owns CarMcLaren.
        Assert.Contains("Billing: unlockall unpaid", H.Output(() => Commands.Tap("btn_unlock_yes")));
        Assert.True(H.Exists("GuiUnlockAll"));
        Assert.False(Market.Store.Instance.FindTicket("unlockall").IsBought());
        Billing.AnswerPaid(true);
        Assert.True(Commands.Tap("btn_unlock_yes"));
        Assert.False(H.Exists("GuiUnlockAll"));
        Assert.Equal(1, PlayerPrefs.GetInt("Ticket_unlockall"));
        Assert.Equal(1, PlayerPrefs.GetInt("Car_CarMcLaren"));

        // A second boot resets the store, so no is tested with unlock all not bought, and the test
        // stays on SceneTimeSelection.
        H.Boot();
        H.Load("SceneTimeSelection");
        Assert.True(Commands.Tap("btn_unlock_no"));
        Assert.False(H.Exists("GuiUnlockAll"));
        Assert.False(Market.Store.Instance.FindTicket("unlockall").IsBought());
        Assert.Equal("SceneTimeSelection", Application.loadedLevelName);
        H.NoErrors();
    }

    [Fact]
    public void SavedSettingsSurviveRestart()
    {
        string path = Path.GetTempFileName();
        try
        {
            H.Boot();
            // Prefs are pointed at the temp file before resetGame, so the reset state and every
            // later change land in that file.
            Engine.PrefsPath = path;
            Configuration.Instance.resetGame();
            Assert.True(Commands.Tap("btn_options"));
            Commands.Wait(1);
            // Music off, input mode 3, a 1500 reward and rim 1 are each set on a different screen
            // before the restart.
            Assert.True(Commands.Tap("btn_music"));
            Assert.True(Commands.Tap("btn_inputmode3"));
            Assert.True(Commands.Tap("btn_back"));
            Assert.True(Commands.Tap("btn_rewardAds"));
            Assert.True(Commands.Tap("btn_accept"));
            Assert.True(Commands.Tap("btn_play"));
            Commands.Wait(1);
            Assert.True(Commands.Tap("btn_NextRin"));

            H.Restart(path);
            Assert.Equal("2_MainMenu", Application.loadedLevelName);
            Assert.Equal(1500, H.Coins);
            Assert.False(Configuration.Instance.getMusic());
            Assert.Equal(0f, GameObject.Find("MusicSource").GetComponent<AudioSource>().volume);
            // Input mode 3 reads back as touch-area turning with automatic acceleration.
            Assert.Equal(eInputMode.turnTouchArea, Configuration.Instance.getInputMode().turnMode);
            Assert.Equal(eInputMode.accelerateAutomatic, Configuration.Instance.getInputMode().accelerateMode);
            Assert.Equal(1, Configuration.Instance.getPlayerCarRin());

            // resetGame must write its defaults to the file as well: after another restart, coins
            // are 0 and music is on.
            Configuration.Instance.resetGame();
            H.Restart(path);
            Assert.Equal(0, H.Coins);
            Assert.True(Configuration.Instance.getMusic());
            H.NoErrors();
        }
        finally
        {
            // The engine is reset before the temp file is deleted, and this runs even when an
            // assert fails.
            Engine.Reset();
            File.Delete(path);
        }
    }
}
