// Stand-in for the Unity player's start: runs the [RuntimeInitializeOnLoadMethod] methods, creates the first scene's
// Startup component on a GameObject and runs the frame loop until Application.Quit or the time limit (--seconds N).
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        var index = Array.IndexOf(args, "--seconds");
        var seconds = index >= 0 && index + 1 < args.Length ? double.Parse(args[index + 1]) : double.MaxValue;
        var game = typeof(GameObject).Assembly;

        RunInitializers(game, RuntimeInitializeLoadType.BeforeSceneLoad);
        var startup = game.GetType("Startup");
        if (startup == null)
        {
            Console.WriteLine("Start: the Startup component is not in the build yet.");
        }
        else
        {
            Console.WriteLine("Start: creating Startup");
            new GameObject("Startup").AddComponent(startup);
        }
        RunInitializers(game, RuntimeInitializeLoadType.AfterSceneLoad);

        var quit = false;
        Application.quitting += () => quit = true;
        var clock = Stopwatch.StartNew();
        var nextReport = 0.0;
        Console.WriteLine("Start: running the frame loop" + (seconds < double.MaxValue ? " for " + seconds + " s" : ""));
        while (!quit && clock.Elapsed.TotalSeconds < seconds)
        {
            EngineLoop.Step();
            if (clock.Elapsed.TotalSeconds >= nextReport)
            {
                Console.WriteLine("Start: running, frame " + Time.frameCount + ", time " + Time.time.ToString("F1") + " s");
                nextReport += 5.0;
            }
            var wait = Time.unscaledTime - clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
        Console.WriteLine(quit ? "Start: the game quit" : "Start: time limit reached");
        return 0;
    }

    static void RunInitializers(Assembly game, RuntimeInitializeLoadType loadType)
    {
        // Only BeforeSceneLoad and AfterSceneLoad are ever asked for here. Methods marked with
        // Unity's other load types, which the player also runs, are never invoked.
        var methods = game.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == loadType);
        foreach (var method in methods)
        {
            Console.WriteLine("Start: running " + method.DeclaringType.Name + "." + method.Name);
            method.Invoke(null, null);
        }
    }
}
