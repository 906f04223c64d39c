using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: dotnet run --project host [--loader Main|MainCoRutine] [--prefs FILE]. Boots 0_PreLoading, then
    /// plays one command per line of standard input until it ends or the game quits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool mainLoader = false;
            string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "race-host", "playerprefs.txt");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--loader" && i + 1 < args.Length && (args[i + 1] == "Main" || args[i + 1] == "MainCoRutine")) mainLoader = args[++i] == "Main";
                else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: host [--loader Main|MainCoRutine] [--prefs FILE]");
                    return 2;
                }
            }
            Engine.PrefsPath = prefs;
            Scenes.Boot(mainLoader);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) Commands.Run(line);
            if (Engine.QuitRequested) Console.WriteLine("quit");
            return 0;
        }
    }
}
