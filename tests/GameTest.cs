using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program anew with its own preferences file and plays the start's scenes.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");

    protected GameTest()
    {
        PlayerPrefs.FilePath = prefsFile;
        Restart();
        Scenes.Register();
    }

    public void Dispose()
    {
        Host.Clear();
        File.Delete(prefsFile);
    }

    /// <summary>
    /// Quits and starts the program again: the world is gone, the saved file stays.
    /// </summary>
    protected static void Restart() => Host.Clear();

    protected static void Load(int scene)
    {
        Host.LoadScene(scene);
        Host.Step();
    }

    protected static void Tap(float x = 960, float y = 540) => Host.Tap(x, y);

    protected static void Click(string name)
    {
        if (!Host.Click(name))
            throw new InvalidOperationException("no active button " + name);
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static GameObject Named(string name) => GameObject.Find(name);

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// What the program printed while the action ran.
    /// </summary>
    protected static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return writer.ToString();
    }
}
