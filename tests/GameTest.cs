using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the console host with its own save folder, ads available and a fixed
/// random seed; commands run as a player types them.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "offroad-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Application.persistentDataPath = folder;
        GMHZ_Show.IncentivizedAvailable = true;
        UnityEngine.Random.InitState(7);
    }

    protected static PlayerData Data
    {
        get { return DataContainer.instance.playerData; }
    }

    protected static void Start(bool dlc = false)
    {
        Host.Start(dlc);
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    protected static string Run(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Run));
    }

    /// <summary>The screen's lines (texts "name: text", buttons "[name] state").</summary>
    protected static string[] Screen()
    {
        return Host.Run("screen").Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
    }

    protected static string Label(string name)
    {
        string line = Screen().LastOrDefault(l => l.StartsWith(name + ": "));
        return line?.Substring(name.Length + 2);
    }

    protected static bool Shows(string name)
    {
        return Screen().Any(l => l.StartsWith(name + ": ") || l.StartsWith("[" + name + "]"));
    }

    public void Dispose()
    {
        Exception[] errors = Engine.Exceptions.ToArray();
        Engine.Reset();
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
        Assert.Empty(errors);
    }
}
