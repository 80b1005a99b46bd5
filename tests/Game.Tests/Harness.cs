using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the app as the example does, on its own PlayerPrefs file, and drives it
/// with the device commands; no exception may be logged on the way.</summary>
public abstract class Harness : IDisposable
{
    static readonly ClockServer clock = new ClockServer();
    protected readonly StringWriter output = new StringWriter();
    readonly string prefs = Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid():N}.txt");

    protected Harness() => Reboot();

    /// <summary>A new start of the app: only what PlayerPrefs saved survives.</summary>
    protected void Reboot()
    {
        Host.Reset();
        Host.Out = output;
        GameManager.instance = null;
        AudioManager.instance = null;
        ControlManager.instance = null;
        PlayerPrefs.path = prefs;
        Scenes.Register(clock.Url);
    }

    protected void Start() => Host.Load(0);

    /// <summary>Runs device commands and returns what they printed.</summary>
    protected string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (var command in commands) Device.Execute(command);
        return output.ToString().Substring(from);
    }

    /// <summary>Starts and opens a level from the menu by its category and number.</summary>
    protected void Open(string category, int number)
    {
        Start();
        Run("wait 1", $"click {category}", "wait 0.1", $"click {number}", "wait 1");
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static string Text(string name) => Find(name).GetComponent<TMP_Text>().text;
    protected static bool Playing(string sound) => AudioManager.instance.isPlaying(sound);
    protected static GameManager Game => GameManager.instance;

    public void Dispose()
    {
        File.Delete(prefs);
        Assert.DoesNotContain("exception:", output.ToString());
    }
}
