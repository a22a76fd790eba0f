// Stand-in for the Unity player (the host program, not rebuilt): it does the host's part and no more.
// It creates the game's start object (GameBattleInit, the "Home" scene's start), runs the engine stand-in's
// frame loop for the seconds given (5 by default), sends the application's quit message and exits: 0, or 1
// when the game threw. What the game logs goes to the console.
using System;
using System.Globalization;
using BraleVex;
using UnityEngine;

public static class Program
{
    public static int Main(string[] pArgs)
    {
        float seconds = pArgs.Length > 0 ? float.Parse(pArgs[0], CultureInfo.InvariantCulture) : 5f;
        Console.WriteLine("BraleVex: save in " + Application.persistentDataPath + ", running " + seconds + " s");
        new GameObject("GameBattleInit").AddComponent<GameBattleInit>();
        UnityEngine.Player.Run(seconds);
        UnityEngine.Player.Quit();
        Console.WriteLine("BraleVex: quit, " + UnityEngine.Player.ErrorCount + " errors");
        return UnityEngine.Player.ErrorCount > 0 ? 1 : 0;
    }
}
