// The start: plays the part of Unity's player and no more. It creates the first scene (a GameObject holding
// LogoScene), runs the frame loop in game time and prints each scene the game loads.
// Usage: dotnet run --project host [-- seconds]   (game time to run, 5 s by default)
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        Engine.SceneLoaded += scene => Console.WriteLine("[{0:F2} s] scene loaded: {1}", Time.time, scene);
        Console.WriteLine("[0.00 s] first scene: logo");
        new GameObject("LogoScene").AddComponent<LogoScene>();
        Engine.Run(seconds);
        Console.WriteLine("[{0:F2} s] player stopped", Time.time);
    }
}
