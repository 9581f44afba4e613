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
    /// statuses (changed further by setup), then goes to the map by the menu's Play and waits out
    /// its intro.</summary>
    protected void StartAtMap(int lastLevel, TLevelStatus[] statuses, System.Action setup = null)
    {
        StartAtMenu("Ann");
        Profile.difficultyWasChosen = true;
        Profile.lastLevel = lastLevel;
        for (int i = 0; i < statuses.Length; i++) Profile.levels[i] = (int)statuses[i];
        setup?.Invoke();
        Press("buttonPlay", 0.1f);
        WaitForScene("Map_standalone");
        Player.Wait(2.5f);
    }

    protected void StartAtMap(int lastLevel, params TLevelStatus[] statuses) => StartAtMap(lastLevel, statuses, null);

    protected static s_Map Map => s_Map.instance;

    protected static Vector2 ScreenOf(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);
}

public abstract class LevelTest : MapTest
{
    /// <summary>Opens the level (a global index of the level list) from the map, as a player with
    /// every level before it completed, and waits out the intro and the task popup.</summary>
    protected void StartLevel(int level, System.Action setup = null)
    {
        StartAtMap(level, Enumerable.Repeat(TLevelStatus.Completed, level).ToArray(), setup);
        Player.Press("level_" + (level + 1));
        WaitForScene(s_Common.GetLocationSceneName(Levels.LocationOf(level)));
        Player.Wait(4f);
        Player.Click(960, 540);
        Player.Wait(1.5f);
    }

    protected static s_Level Level => s_Level.instance;
    protected static s_Player Cat => s_Level.instance.sPlayer;
    protected static string Cell(int x, int y) => "block_" + x + "_" + y;

    /// <summary>Drags a path from the player through the given cells and waits for the move to end.</summary>
    protected static void Walk(params (int x, int y)[] cells)
    {
        Drag(cells);
        WaitUntil(() => !Cat.isMoving);
    }

    protected static void Drag(params (int x, int y)[] cells)
    {
        Player.Drag(new[] { Player.At("Player") }.Concat(cells.Select(c => Player.At(Cell(c.x, c.y)))).ToArray());
        Player.Frames(1);
    }

    protected static void WaitUntil(System.Func<bool> done, float seconds = 20f)
    {
        for (int i = 0; i < seconds / Engine.FrameTime && !done(); i++) Engine.Frame();
        Assert.True(done());
    }
}
