using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes through the host, step lines as a player types them.</summary>
static class Play
{
    /// <summary>Frames from the level's start to a few after the countdown, when the player has appeared.</summary>
    public const string Countdown = "310";

    public static void Scene(int index)
    {
        Scenes.Register();
        Time.timeScale = 1;
        Engine.Quitting = false;
        Input.SetJoysticks();
        Engine.LoadScene(index);
    }

    /// <summary>Runs the steps and returns what they printed.</summary>
    public static string Steps(params string[] lines) => Output(() => { foreach (string line in lines) Host.Run(line); });

    public static string Output(Action act)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static int Count(string output, string line) => Regex.Matches(output, "^" + Regex.Escape(line) + "$", RegexOptions.Multiline).Count;

    /// <summary>The active object of that name, or null.</summary>
    public static GameObject Named(string name) => Host.Objects().FirstOrDefault(go => go.name == name);

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>Runs toward x at the player's speed and stops there.</summary>
    public static string RunTo(float x)
    {
        float from = Named("Player").transform.position.x;
        int frames = (int)Math.Round(Math.Abs(x - from) / 5 * 60);
        return Steps($"{frames} Horizontal={(x > from ? 1 : -1)}", "5");
    }
}
