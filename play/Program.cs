// The start: what Unity's player and the missing main menu would do, then the stand-in player on typed commands.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        foreach (string arg in args)
        {
            if (arg == "--tutorial")
            {
                PlayerPrefs.SetInt("StartWithTutorial", 1);   // as the main menu's tutorial button would
            }
            else if (arg == "--continue")
            {
                GameSession.ShouldLoadAutosave = true;         // as the main menu's continue button would
            }
            else
            {
                Console.Error.WriteLine($"Unknown option '{arg}' (known: --tutorial, --continue).");
            }
        }

        UnityStandIn.StringTables.Load(Path.Combine(AppContext.BaseDirectory, "Assets", "strings.json"));
        new UnityStandIn.Player(Console.Out).Run(GameScene.Build, Console.In);
    }
}
