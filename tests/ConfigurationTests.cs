/*
 * Checks the Configuration singleton as it reads and writes settings through PlayerPrefs. The
 * tests cover the defaults when nothing is stored, and that stored 0, 2 and -1 read as off while 1
 * reads as on. They check that loadData clears night mode and both death counts, and which options
 * toggle a stored turn and accelerate pair lights. They also check which scene loadIngame reaches,
 * and that resetGame restores the defaults and empties the coins.
 */
using Host;
using UnityEngine;
using Xunit;

/// <summary>Settings over PlayerPrefs: defaults, what counts as on, the input pairs and where a race loads.</summary>
public class ConfigurationTests
{
    static Configuration C
    {
        get { return Configuration.Instance; }
    }

    [Fact]
    public void DefaultsWhenNothingIsStored()
    {
        H.Fresh();
        Assert.Equal(eInputMode.turnAccelerometer, C.getInputMode().turnMode);
        Assert.Equal(eInputMode.accelerateTouchArea, C.getInputMode().accelerateMode);
        Assert.Equal(eCamara.Camara2, C.getCamara());
        Assert.True(C.getSound());
        Assert.True(C.getMusic());
        Assert.True(C.getVibrate());
        Assert.True(C.getWithNeon());
        Assert.False(C.getInputSelectionShowed());
        Assert.Equal(ePlayerCarType.Car4L, C.getPlayerCarType());
        Assert.Equal(0, C.getPlayerCarRin());
        H.NoErrors();
    }

    [Fact]
    public void OnlyAStoredOneTurnsASettingOn()
    {
        H.Fresh();
        // Each setting gets a different value so that Vibrate at 1 is the only one expected on;
        // Sound at 2 and WithNeon at -1 show that a nonzero number alone is not enough.
        PlayerPrefs.SetInt("Sound", 2);
        PlayerPrefs.SetInt("Music", 0);
        PlayerPrefs.SetInt("Vibrate", 1);
        PlayerPrefs.SetInt("WithNeon", -1);
        PlayerPrefs.SetInt("InputSelection", 2);
        // loadData is called so that the getters reflect the values just written straight into
        // PlayerPrefs.
        C.loadData();
        Assert.False(C.getSound());
        Assert.False(C.getMusic());
        Assert.True(C.getVibrate());
        Assert.False(C.getWithNeon());
        Assert.False(C.getInputSelectionShowed());
        H.NoErrors();
    }

    [Fact]
    public void LoadDataForgetsNightModeAndDeaths()
    {
        H.Fresh();
        C.setNightMode(true);
        C.addCountDie();
        C.loadData();
        Assert.False(C.getNightMode());
        Assert.Equal(0, C.getCountDie());
        Assert.Equal(0, C.getTotalDies());
        H.NoErrors();
    }

    [Theory]
    [InlineData(0, 3, "btn_inputmode1")]
    [InlineData(1, 4, "btn_inputmode2")]
    [InlineData(2, 5, "btn_inputmode3")]
    [InlineData(0, 4, null)]
    [InlineData(1, 5, null)]
    public void StoredPairLightsExactlyItsToggle(int turn, int accelerate, string lit)
    {
        H.Boot();
        C.setTurnMode((eInputMode)turn);
        C.setAccelerationMode((eInputMode)accelerate);
        H.Load("SceneOptions");
        foreach (string button in new[] { "btn_inputmode1", "btn_inputmode2", "btn_inputmode3" })
            Assert.Equal(button == lit ? "on" : "off", H.Sprite(button));
        H.NoErrors();
    }

    [Theory]
    [InlineData(true, true, "SceneInGameNight")]
    [InlineData(false, true, "SceneInGame")]
    [InlineData(true, false, "SceneInputSelection")]
    public void LoadIngameGoesToInputSelectionFirstThenToDayOrNight(bool night, bool shown, string scene)
    {
        H.Boot();
        C.setNightMode(night);
        if (shown) C.setInputSelectionShowed();
        C.loadIngame();
        // The stub's LoadLevel only records a pending scene that is swapped at the end of the
        // frame, so the scene name is checked after a frame has passed.
        Commands.Wait(1);
        Assert.Equal(scene, Application.loadedLevelName);
        H.NoErrors();
    }

    [Fact]
    public void ResetGameWipesPrefsAndStore()
    {
        H.Fresh();
        C.setCamara(eCamara.Camara1);
        C.setPlayerCarRin(2);
        H.GiveCoins(100);
        // The coins are saved first, so the check below proves resetGame clears the stored value
        // and not only the count in memory.
        Market.Store.Instance.Save();
        C.resetGame();
        Assert.Equal(eCamara.Camara2, C.getCamara());
        Assert.Equal(0, C.getPlayerCarRin());
        Assert.Equal(0, H.Coins);
        // A default of -1 tells a missing key apart from a stored 0, so this needs the Coins key
        // to exist and hold 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Coins", -1));
        H.NoErrors();
    }
}
