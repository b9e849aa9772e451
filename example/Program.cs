// The start: a console host that plays the engine's part. It loads the splash scene, then reads one
// command a line from standard input until the input ends.
using System;
using UnityEngine;

public static class Program
{
    // Where the player's progress is kept between runs; deleting it starts a new player.
    public const string SaveFile = "player-prefs.json";

    public static void Main()
    {
        PlayerPrefs.UseFile(SaveFile);
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Host.Execute(line);
        }
    }
}
