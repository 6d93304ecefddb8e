// Starts the game the way the engine would: loads the PlayerPrefs (and, beside them, what the Play
// Games service keeps), registers the scenes, loads NewMain, then runs the player's commands from
// standard input until quit or the end of input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefsFile = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "plane-game", "PlayerPrefs.json");
        PlayerPrefs.Load(prefsFile);
        Prime31.PlayGameServices.KeepIn(prefsFile + ".playgames.json");
        Scenes.Register();
        Scenes.Start();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Commands.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + line + ": " + e.Message);
            }
            PlayerPrefs.Save(prefsFile);
        }
        Engine.Quit();
        PlayerPrefs.Save(prefsFile);
        return 0;
    }
}
