using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays through the start's own commands and scenes, whose play command sets normal speed.
/// Every test begins on fresh prefs and ends with no script exception.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly List<string> logs = new List<string>();

    static GameTest()
    {
        Engine.log = logs.Add;
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
        Host.Start();
    }

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        logs.Clear();
        Engine.errors.Clear();
    }

    public void Dispose() => Assert.Empty(Engine.errors);

    protected static string Run(params string[] commands)
    {
        string output = "";
        foreach (string command in commands)
            output += Host.Run(command);
        return output;
    }

    /// <summary>
    /// Steps frames until the condition holds; false when it has not within the seconds given.
    /// </summary>
    protected static bool WaitFor(Func<bool> condition, float seconds = 20)
    {
        for (float t = 0; t < seconds; t += Host.frame)
        {
            if (condition())
                return true;
            Engine.Step(Host.frame);
        }
        return condition();
    }
}
