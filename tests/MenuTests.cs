/*
 * Checks the menu screens one branch at a time: where Escape and each back button lead, how the
 * reward popup holds Escape, the social and ads buttons, mode greying, the first race's detour
 * through input selection, paid store packs and the options cross. Each case starts from H.Boot,
 * and most read their result from Application.loadedLevelName.
 */
using Host;
using UnityEngine;
using Xunit;

/// <summary>The menu screens' branches: back key and back buttons, main menu, mode, time, store and options.</summary>
public class MenuTests
{
    /// <summary>
    /// Each row gives a scene to load and the scene that Escape should reach. QuitRequested stays
    /// false, so Escape never quits from these screens.
    /// </summary>
    [Theory]
    [InlineData("3_CarSelection", "2_MainMenu")]
    [InlineData("SceneModeSelection", "3_CarSelection")]
    [InlineData("SceneTimeSelection", "SceneModeSelection")]
    [InlineData("SceneStore", "SceneModeSelection")]
    [InlineData("SceneOptions", "2_MainMenu")]
    public void BackKeyLeavesScreen(string scene, string to)
    {
        H.Boot();
        H.Load(scene);
        Commands.Key(KeyCode.Escape);
        Assert.Equal(to, Application.loadedLevelName);
        Assert.False(Engine.QuitRequested);
        H.NoErrors();
    }

    [Theory]
    [InlineData("SceneModeSelection", "3_CarSelection")]
    [InlineData("SceneTimeSelection", "SceneModeSelection")]
    [InlineData("SceneInputSelection", "SceneTimeSelection")]
    public void BackButtonLeavesScreen(string scene, string to)
    {
        H.Boot();
        H.Load(scene);
        Assert.True(Commands.Tap("btn_back"));
        Assert.Equal(to, Application.loadedLevelName);
        H.NoErrors();
    }

    [Fact]
    public void MainMenuBackKeyQuitsOnlyWithoutRewardPopup()
    {
        H.Boot();
        Assert.True(Commands.Tap("btn_rewardAds"));
        // With the reward popup open, Escape is expected to credit the 1500 coins rather than
        // quit. After one more wait the popup is gone, and only then does a second Escape request
        // quit.
        Commands.Key(KeyCode.Escape);
        Assert.False(Engine.QuitRequested);
        Assert.Equal(1500, H.Coins);
        Commands.Wait(1);
        Assert.True(GameObject.FindWithTag("GUIRewards") == null);
        Commands.Key(KeyCode.Escape);
        Assert.True(Engine.QuitRequested);
        H.NoErrors();
    }

    [Theory]
    [InlineData("btn_leaderboard", "show leaderboard")]
    [InlineData("btn_rate", "show achievements")]
    [InlineData("btn_share", "CGAdsSocial: share")]
    public void MainMenuSocialButtonsCallTheService(string button, string call)
    {
        H.Boot();
        // The service call is matched against the console output captured by H.Output.
        Assert.Contains(call, H.Output(() => Commands.Tap(button)));
        Assert.Equal("2_MainMenu", Application.loadedLevelName);
        H.NoErrors();
    }

    [Fact]
    public void MenuCarsLoopThroughTheEndAndAreReplaced()
    {
        H.Boot();
        GameObject[] first = GameObject.FindGameObjectsWithTag("IACar");
        Assert.Equal(3, first.Length);
        // After 300 waits, at least one of the first three cars has been destroyed (Unity's ==
        // reports destroyed objects as null). Three cars still exist, and all lie within 61 of the
        // origin on z.
        Commands.Wait(300);
        GameObject[] now = GameObject.FindGameObjectsWithTag("IACar");
        Assert.Equal(3, now.Length);
        Assert.Contains(first, car => car == null);
        Assert.All(now, car => Assert.InRange(car.transform.position.z, -61f, 61f));
        H.NoErrors();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MainMenuRemoveAdsHidesButtonOnlyWhenPaid(bool paid)
    {
        H.Boot();
        Billing.AnswerPaid(paid);
        // The billing answer decides both whether the removeads ticket is bought and whether the
        // button stays.
        Assert.True(Commands.Tap("btn_removeads"));
        Assert.Equal(paid, Market.Store.Instance.FindTicket("removeads").IsBought());
        Assert.Equal(!paid, H.Exists("btn_removeads"));
        H.NoErrors();
    }

    [Theory]
    [InlineData("btn_oneway", eGameMode.OneWay)]
    [InlineData("btn_twoway", eGameMode.TwoWay)]
    [InlineData("btn_race", eGameMode.Race)]
    public void ModeButtonGreysOnlyItsOwnImage(string button, eGameMode mode)
    {
        H.Boot();
        H.Load("SceneModeSelection");
        // Tapping twoway first moves the grey away from the start, so the one-way row checks that
        // one-way greys again. For btn_race, both images end white.
        Assert.True(Commands.Tap("btn_twoway"));
        Assert.True(Commands.Tap(button));
        Assert.Equal(mode == eGameMode.OneWay ? Color.grey : Color.white, GameObject.Find("btn_oneway").GetComponent<SpriteRenderer>().color);
        Assert.Equal(mode == eGameMode.TwoWay ? Color.grey : Color.white, GameObject.Find("btn_twoway").GetComponent<SpriteRenderer>().color);
        // Marking input selection as seen lets next go straight to the race, so the mode saved on
        // leaving can be read.
        Configuration.Instance.setInputSelectionShowed();
        Assert.True(Commands.Tap("btn_next"));
        Assert.Equal(mode, Configuration.Instance.getGameMode());
        H.NoErrors();
    }

    [Theory]
    [InlineData("btn_day", "SceneInGame")]
    [InlineData("btn_night", "SceneInGameNight")]
    public void FirstTimeRaceGoesThroughInputSelectionKeepingDayOrNight(string button, string race)
    {
        H.Boot();
        H.Load("SceneTimeSelection");
        Assert.True(Commands.Tap(button));
        Assert.Equal("SceneInputSelection", Application.loadedLevelName);
        Commands.Wait(1);
        // Input mode 1 is shown selected at first, and play loads the day or night race chosen
        // before the detour.
        Assert.Equal("on", H.Sprite("btn_inputmode1"));
        Assert.True(Commands.Tap("btn_play"));
        Assert.Equal(race, Application.loadedLevelName);
        Commands.Wait(5);
        H.NoErrors();
    }

    [Fact]
    public void StorePaidCoinPackShowsCoinsAndHidesRemoveAds()
    {
        H.Boot();
        Billing.AnswerPaid(true);
        H.Load("SceneStore");
        // With paid billing, btn_buy3 credits 150000, refreshes the label and hides remove ads,
        // matching the coin pack's side effect in StoreTests. Unlock all hides only after its own
        // purchase, and both buttons stay hidden after the store reloads.
        Assert.False(H.Exists("btn_restoreTransactions"));
        Assert.True(Commands.Tap("btn_buy3"));
        Assert.Equal(150000, H.Coins);
        Assert.Equal(150000.ToString("n0"), H.Text("LabelMoney"));
        Assert.False(H.Exists("btn_remove_ads"));
        Assert.True(H.Exists("btn_unlock_all"));
        Assert.True(Commands.Tap("btn_unlock_all"));
        Assert.False(H.Exists("btn_unlock_all"));
        H.Load("SceneStore");
        Assert.False(H.Exists("btn_remove_ads"));
        Assert.False(H.Exists("btn_unlock_all"));
        H.NoErrors();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OptionsCrossResumesRaceOrLeavesMenuOptions(bool inRace)
    {
        if (inRace)
        {
            Game game = H.Race();
            // In a race, the cross returns to the begin state with full listener volume. From the
            // menu there is no resume button, and the cross goes to 2_MainMenu.
            Assert.True(Commands.Tap("btn_pause"));
            Assert.True(Commands.Tap("btn_cruz"));
            Assert.Equal(eGameState.begin, game.getGameState());
            Assert.False(H.Exists("GuiInGameOptions(Clone)"));
            Assert.Equal(1f, AudioListener.volume);
        }
        else
        {
            H.Boot();
            H.Load("SceneOptions");
            Assert.False(H.Exists("btn_resume"));
            Assert.True(Commands.Tap("btn_cruz"));
            Assert.Equal("2_MainMenu", Application.loadedLevelName);
        }
        H.NoErrors();
    }
}
