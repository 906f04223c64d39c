/*
 * These helpers are shared by every test class. They put the engine, settings and store into a
 * known state, load scenes, and read coins, labels and sprites back. Parallel runs are switched
 * off because Engine, Configuration.Instance and Market.Store.Instance are static state that every
 * test touches.
 */
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class H
{
    /// <summary>A fresh engine, settings and store, with billing answering unpaid.</summary>
    public static void Fresh()
    {
        Engine.Reset();
        Engine.Seed(1);
        Billing.AnswerPaid(false);
        // Settings are reset and reloaded, then the mode and day/night are forced, so every test
        // starts in one-way day mode whatever earlier tests saved.
        Configuration.Instance.resetGame();
        Configuration.Instance.loadData();
        Configuration.Instance.setGameMode(eGameMode.OneWay);
        Configuration.Instance.setNightMode(false);
    }

    /// <summary>Fresh, then booted to the main menu.</summary>
    public static void Boot(bool mainLoader = false)
    {
        Fresh();
        Scenes.Boot(mainLoader);
        // Fifteen waits carry the boot from 0_PreLoading through 1_Loading to 2_MainMenu, which
        // the boot test checks step by step.
        Commands.Wait(15);
    }

    public static void Load(string scene)
    {
        Application.LoadLevel(scene);
        Commands.Wait(2);
    }

    /// <summary>A day race in the given mode, past its countdown.</summary>
    public static Game Race(eGameMode mode = eGameMode.OneWay)
    {
        Boot();
        Configuration.Instance.setGameMode(mode);
        Configuration.Instance.setInputSelectionShowed();
        Application.LoadLevel("SceneInGame");
        // 130 waits outlast the countdown. By comparison, a resumed race needs 125 waits to get
        // from begin back to play.
        Commands.Wait(130);
        return GameObject.Find("Game").GetComponent<Game>();
    }

    /// <summary>A new run of the host on the same prefs file: the game's singletons start over.</summary>
    public static void Restart(string prefsPath)
    {
        Engine.Reset();
        Engine.PrefsPath = prefsPath;
        foreach (System.Type t in new[] { typeof(Configuration), typeof(Market.Store) })
            t.GetField("g_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.Boot(false);
        Commands.Wait(15);
    }

    public static bool Exists(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>What the game logged while the action ran.</summary>
    public static string Output(System.Action action)
    {
        System.IO.TextWriter old = System.Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            // Console.Out is restored even when the action throws, so later output is not
            // swallowed by this writer.
            System.Console.SetOut(old);
        }
        return log.ToString();
    }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<TextMesh>().text;
    }

    public static int Coins
    {
        get { return Market.Store.Instance.FindCoin().Stock; }
    }

    public static void GiveCoins(int n)
    {
        Market.Store.Instance.Give(Market.Store.Instance.FindCoin(), n);
    }

    public static string Sprite(string name)
    {
        return GameObject.Find(name).GetComponent<SpriteRenderer>().sprite.name;
    }

    public static void NoErrors()
    {
        Assert.Empty(Engine.Errors);
    }
}
