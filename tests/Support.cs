using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start for each test: saves and settings in a new temporary home, no engine objects left
/// from the test before.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string home;

    protected GameTest()
    {
        home = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(home, ".config")).FullName);
        Engine.Reset();
        s_ProfileSystem.profiles.Clear();
        s_ProfileSystem.lastProfile = "";
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(home, true); } catch (IOException) { }
    }

    /// <summary>A live scene object carrying a component of type T, woken at once as at runtime.</summary>
    protected static T Make<T>(string name = null) where T : Component, new() => new GameObject(name ?? typeof(T).Name).AddComponent<T>();
}
