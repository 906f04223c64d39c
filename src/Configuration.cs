/*
 * Holds player settings in one lazily created instance. Most setters write through to PlayerPrefs
 * under string keys, and loadData reads those keys back with defaults. Die counts, night mode and
 * game mode live only in memory for the session. Camera, car colour, rim, neon colour and several
 * one-time flags are read from PlayerPrefs on every call instead of from a cached field. The class
 * also chooses which in-game scene to load and derives a horizontal scale factor from the screen
 * shape.
 */
using UnityEngine;

/// <summary>
/// getInputMode returns this struct by value, so editing the returned copy leaves the stored modes
/// unchanged; use the setters instead.
/// </summary>
public struct sInputMode
{
    public eInputMode accelerateMode;
    public eInputMode turnMode;
}

public class Configuration
{
    private static Configuration g_instance;
    private sInputMode _inputMode;
    private ePlayerCarType _playerCarType;
    private eGameMode _gameMode;
    private bool _loginLeaderboardShowed;
    private bool _soundEnabled;
    private bool _musicEnabled;
    private bool _vibrateEnabled;
    private bool _nightMode;
    private int _countDies;
    private int mTotalDies = 0;
    private bool _withNeon;

    /// <summary>
    /// The first access creates the object and runs loadData once; later accesses return the same
    /// object.
    /// </summary>
    public static Configuration Instance
    {
        get
        {
            if (Configuration.g_instance == null)
            {
                Configuration.g_instance = new Configuration();
                Configuration.g_instance.loadData();
            }
            return Configuration.g_instance;
        }
    }

    /// <summary>
    /// Deletes every PlayerPrefs key and resets the store. Fields already loaded here keep their
    /// values until loadData runs again.
    /// </summary>
    public void resetGame()
    {
        Debug.LogError("********************   RESET GAME   ********************");
        PlayerPrefs.DeleteAll();
        Market.Store.Instance.resetStore();
    }

    public void loadData()
    {
        // These values are session-only: each loadData clears them rather than reading them from
        // PlayerPrefs.
        this._countDies = 0;
        this.mTotalDies = 0;
        this._nightMode = false;
        // Defaults when a key was never saved: accelerometer turning, touch-area acceleration and
        // the Car4L car.
        this._inputMode.turnMode = (eInputMode)PlayerPrefs.GetInt("TurnMode", (int)eInputMode.turnAccelerometer);
        this._inputMode.accelerateMode = (eInputMode)PlayerPrefs.GetInt("AccelerationMode", (int)eInputMode.accelerateTouchArea);
        this._playerCarType = (ePlayerCarType)PlayerPrefs.GetInt("PlayerCar", (int)ePlayerCarType.Car4L);
        // Flags are stored as 1 or 0 and default to 1, so sound, music, vibration and neon start
        // enabled. Any stored value other than 1 reads as false.
        this._soundEnabled = PlayerPrefs.GetInt("Sound", 1) == 1;
        this._musicEnabled = PlayerPrefs.GetInt("Music", 1) == 1;
        this._vibrateEnabled = PlayerPrefs.GetInt("Vibrate", 1) == 1;
        this._withNeon = PlayerPrefs.GetInt("WithNeon", 1) == 1;
    }

    public sInputMode getInputMode()
    {
        return this._inputMode;
    }

    public void setAccelerationMode(eInputMode pMode)
    {
        this._inputMode.accelerateMode = pMode;
        PlayerPrefs.SetInt("AccelerationMode", (int)pMode);
    }

    public void setTurnMode(eInputMode pMode)
    {
        this._inputMode.turnMode = pMode;
        PlayerPrefs.SetInt("TurnMode", (int)pMode);
    }

    public void addCountDie()
    {
        // Both counters increase together, but resetCountDie clears only _countDies. mTotalDies
        // therefore counts every death since the last loadData.
        this._countDies++;
        this.mTotalDies++;
    }

    public int getTotalDies()
    {
        return this.mTotalDies;
    }

    public int getCountDie()
    {
        return this._countDies;
    }

    public void resetCountDie()
    {
        this._countDies = 0;
    }

    public eGameMode getGameMode()
    {
        return this._gameMode;
    }

    public void setGameMode(eGameMode pMode)
    {
        this._gameMode = pMode;
    }

    public ePlayerCarType getPlayerCarType()
    {
        return this._playerCarType;
    }

    public void setPlayerCarType(ePlayerCarType pType)
    {
        this._playerCarType = pType;
        PlayerPrefs.SetInt("PlayerCar", (int)pType);
    }

    public Color getPlayerCarColor()
    {
        // Defaults to mid grey (0.5 per channel). The alpha is always 1, because it is never
        // stored.
        return new Color(PlayerPrefs.GetFloat("PlayerCarColorR", 0.5f), PlayerPrefs.GetFloat("PlayerCarColorG", 0.5f), PlayerPrefs.GetFloat("PlayerCarColorB", 0.5f));
    }

    // RIN
    public int getPlayerCarRin()
    {
        return PlayerPrefs.GetInt("PlayerSelectRin", 0);
    }
    public void setPlayerCarRin(int newRin)
    {
        PlayerPrefs.SetInt("PlayerSelectRin", newRin);
    }




    public void setPlayerCarColor(Color val)
    {
        PlayerPrefs.SetFloat("PlayerCarColorR", val.r);
        PlayerPrefs.SetFloat("PlayerCarColorG", val.g);
        PlayerPrefs.SetFloat("PlayerCarColorB", val.b);
    }

    public Color getPlayerNeonColor()
    {
        // Defaults to black when no neon colour was saved.
        return new Color(PlayerPrefs.GetFloat("PlayerNeonColorR", 0.0f), PlayerPrefs.GetFloat("PlayerNeonColorG", 0.0f), PlayerPrefs.GetFloat("PlayerNeonColorB", 0.0f));
    }

    public void setPlayerNeonColor(Color val)
    {
        PlayerPrefs.SetFloat("PlayerNeonColorR", val.r);
        PlayerPrefs.SetFloat("PlayerNeonColorG", val.g);
        PlayerPrefs.SetFloat("PlayerNeonColorB", val.b);
    }

    public void setWithNeon(bool val)
    {
        if (val)
        {
            PlayerPrefs.SetInt("WithNeon", 1);
        }
        else
        {
            PlayerPrefs.SetInt("WithNeon", 0);
        }
        _withNeon = val;
    }

    public bool getWithNeon()
    {
        return _withNeon;
    }

    public eCamara getCamara()
    {
        // Defaults to Camara2 until changeCamera saves another preset.
        return (eCamara)PlayerPrefs.GetInt("Camara", (int)eCamara.Camara2);
    }

    public void setCamara(eCamara pType)
    {
        PlayerPrefs.SetInt("Camara", (int)pType);
    }

    public void setInputSelectionShowed()
    {
        PlayerPrefs.SetInt("InputSelection", 1);
    }

    public bool getInputSelectionShowed()
    {
        return PlayerPrefs.GetInt("InputSelection", 0) == 1;
    }

    public void changeMusic()
    {
        this._musicEnabled = !this._musicEnabled;
        // Toggles the cached flag and stores the new state as 1 or 0. The sound and vibration
        // toggles below work the same way.
        PlayerPrefs.SetInt("Music", (!this._musicEnabled) ? 0 : 1);
    }

    public void changeSound()
    {
        this._soundEnabled = !this._soundEnabled;
        PlayerPrefs.SetInt("Sound", (!this._soundEnabled) ? 0 : 1);
    }

    public void changeVibrate()
    {
        this._vibrateEnabled = !this._vibrateEnabled;
        PlayerPrefs.SetInt("Vibrate", (!this._vibrateEnabled) ? 0 : 1);
    }

    public bool getMusic()
    {
        return this._musicEnabled;
    }

    public bool getSound()
    {
        return this._soundEnabled;
    }

    public bool getVibrate()
    {
        return this._vibrateEnabled;
    }

    public bool getNightMode()
    {
        return this._nightMode;
    }

    public void setNightMode(bool pMode)
    {
        // Kept only in memory; loadIngame uses it to choose the night scene.
        this._nightMode = pMode;
    }


    /// <summary>
    /// Compares height divided by width with 0.6 and clamps the result to 0.5–2. Example: 1920×1080
    /// gives 1080/1920 = 0.5625 and 0.6/0.5625 ≈ 1.07. Portrait 1080×1920 gives 0.6/1.78 ≈ 0.34,
    /// which is raised to 0.5.
    /// </summary>
    public float getScaleXFactor()
    {
        float fScreenWidth = Screen.width;
        float fScreenHeight = Screen.height;

        float desiredAspect = 0.6f;

        float deviceAspect = fScreenHeight / fScreenWidth;

        float scaleFactor = (desiredAspect / deviceAspect);
        
        if (scaleFactor > 2) scaleFactor = 2.0f; // cap
        if (scaleFactor < 0.5f) scaleFactor = 0.5f; // cap

        return scaleFactor;
    }

    public float getScaleYFactor()
    {
        return 1.0f;
    }

    public bool getLoginLeaderboardShowed()
    {
        return PlayerPrefs.GetInt("LoginLeaderboardShowed", 0) == 1;
    }

    public void setLoginLeaderboardShowed()
    {
        PlayerPrefs.SetInt("LoginLeaderboardShowed", 1);
    }


    public void loadIngame()
    {
        // The input selection scene is shown until setInputSelectionShowed has been stored once.
        // After that, the night or day game scene loads depending on the in-memory night mode.
        if (getInputSelectionShowed())
        {
            if (getNightMode())
                Application.LoadLevel("SceneInGameNight");
            else
                Application.LoadLevel("SceneInGame");
        }
        else
            Application.LoadLevel("SceneInputSelection");
    }

    public bool getShowUnlockGui()
    {
        return false;
    }
}
