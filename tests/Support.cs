using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start for each test, as a new run of the game: saves and settings in a new temporary
/// home, the game's static state as it was at launch, no engine objects left from the test before.
/// </summary>
public abstract class GameTest : IDisposable
{
    // The game's static fields of plain values, as they were before any test ran.
    static readonly List<(FieldInfo field, object value)> launch = typeof(s_Common).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null)))
        .Where(p => p.Item2 == null || p.Item2 is string || p.Item2.GetType().IsValueType)
        .ToList();

    protected readonly string home;

    protected GameTest()
    {
        home = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(home, ".config")).FullName);
        Engine.Reset();
        foreach ((FieldInfo field, object value) in launch) field.SetValue(null, value);
        s_ProfileSystem.profiles.Clear();
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(home, true); } catch (IOException) { }
    }

    /// <summary>A live scene object carrying a component of type T, woken at once as at runtime.</summary>
    protected static T Make<T>(string name = null) where T : Component, new() => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    /// <summary>Starts the game with its data folder in the test's home, so files a user puts
    /// beside it (Logos/, Localization/) are the test's own.</summary>
    protected void StartGame()
    {
        Application.data = Path.Combine(home, "Game_Data");
        Player.Start();
    }

    protected string Home(string path)
    {
        string full = Path.Combine(home, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        return full;
    }

    /// <summary>What `show` prints.</summary>
    protected static string Shown()
    {
        StringWriter w = new StringWriter();
        Player.Show(w);
        return w.ToString();
    }

    /// <summary>Runs frames until the scene of that name is loaded, at most the given seconds.</summary>
    protected static void WaitForScene(string scene, float seconds = 20f)
    {
        for (int i = 0; i < seconds / Engine.FrameTime && Engine.ActiveScene != scene; i++) Engine.Frame();
        Assert.Equal(scene, Engine.ActiveScene);
    }

    protected static T Find<T>(string name = null) where T : Component =>
        Engine.SceneObjects.SelectMany(g => g.components).OfType<T>().First(c => name == null || c.name == name);
}

public abstract class MenuTest : GameTest
{
    /// <summary>Starts the game with these players saved (the last one remembered) and runs it to
    /// the main menu, its panels at rest.</summary>
    protected void StartAtMenu(params string[] players)
    {
        StartGame();
        foreach (string p in players) s_ProfileSystem.CreateNewProfile(p);
        WaitForScene("Menu_standalone");
        Player.Wait(1.5f);
    }

    protected static s_MainMenu MainMenu => s_MainMenu.instance;
    protected static SaveData Profile => s_Common.instance.currentProfile;

    protected static void Press(string name, float wait = 1.5f)
    {
        Player.Press(name);
        Player.Wait(wait);
    }
}

public abstract class MapTest : MenuTest
{
    /// <summary>Starts with a player whose difficulty is chosen and whose levels hold these
    /// statuses, then goes to the map by the menu's Play and waits out its intro.</summary>
    protected void StartAtMap(int lastLevel, params TLevelStatus[] statuses)
    {
        StartAtMenu("Ann");
        Profile.difficultyWasChosen = true;
        Profile.lastLevel = lastLevel;
        for (int i = 0; i < statuses.Length; i++) Profile.levels[i] = (int)statuses[i];
        Press("buttonPlay", 0.1f);
        WaitForScene("Map_standalone");
        Player.Wait(2.5f);
    }

    protected static s_Map Map => s_Map.instance;

    protected static Vector2 ScreenOf(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);
}
