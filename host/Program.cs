// The start of the game: plays the part of Unity's player. It loads the first scene of the build
// and runs frames, taking a player's input from commands on standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        float seconds = 10f;
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
        int editor = Array.IndexOf(args, "--editor");
        if (editor >= 0) Player.Edit(int.Parse(args[editor + 1]), int.Parse(args[editor + 2]));
        else Player.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try { Player.Command(line, Console.Out); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) { Console.WriteLine("? " + e.Message); }
        }
        Player.Wait(seconds);
        return 0;
    }
}

/// <summary>Unity's player for the game: scenes, frames and the player's input.</summary>
public static class Player
{
    public static void Start() => Boot(Scenes.First, false);

    /// <summary>Starts in the level scene of that location with the level editor, as Unity's editor
    /// plays that scene with the editor object enabled, on the board of the location's level of that
    /// number, whose level file the editor saves and loads.</summary>
    public static void Edit(int location, int level)
    {
        s_Game.loadLevel = location * Levels.PerLocation + level;
        Boot(s_Common.GetLocationSceneName(location), true);
    }

    static void Boot(string scene, bool editor)
    {
        Location.Editing = editor;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.SceneLoaded -= Print;
        Engine.SceneLoaded += Print;
        ClipTable.Declare();
        Scenes.Register();
        Engine.Boot(scene);
    }

    static void Print(string scene) => Console.WriteLine(scene);

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
    }

    public static void Wait(float seconds) => Frames((int)Math.Round(seconds / Engine.FrameTime));

    static void Tap(params string[] buttons)
    {
        foreach (string b in buttons) Input.Set(b, true);
        Frames(1);
        foreach (string b in buttons) Input.Set(b, false);
        Frames(1);
    }

    public static void Click(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Tap("Fire1", "mouse 0");
    }

    /// <summary>Presses at the first point, moves through the others over a few frames each, and
    /// releases at the last.</summary>
    public static void Drag(params Vector2[] points)
    {
        Input.mousePosition = points[0];
        Input.Set("Fire1", true);
        Input.Set("mouse 0", true);
        Frames(1);
        for (int i = 1; i < points.Length; i++)
            for (int f = 1; f <= 10; f++)
            {
                Input.mousePosition = Vector2.Lerp(points[i - 1], points[i], f / 10f);
                Frames(1);
            }
        Input.Set("Fire1", false);
        Input.Set("mouse 0", false);
        Frames(1);
    }

    static bool OnScreen(Vector2 p) => p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height;

    /// <summary>The screen point of the middle of the live, active object of that name.</summary>
    public static Vector2 At(string name)
    {
        GameObject g = Engine.SceneObjects.LastOrDefault(o => o.name == name && o.activeInHierarchy)
            ?? throw new ArgumentException("no active object named " + name);
        BoxCollider2D box = g.GetComponent<BoxCollider2D>();
        Vector2 p = Camera.main.WorldToScreenPoint(box != null ? g.transform.TransformPoint(box.offset) : g.transform.position);
        return OnScreen(p) ? p : throw new ArgumentException(name + " is off the screen");
    }

    public static void Press(string name)
    {
        Vector2 p = At(name);
        Click(p.x, p.y);
    }

    public static void Key(string name)
    {
        if (name == "Fire2") Tap("Fire2", "mouse 1");
        else if (name == "WheelUp" || name == "WheelDown")
        {
            Input.SetAxis("Mouse ScrollWheel", name == "WheelUp" ? 1f : -1f);
            Frames(1);
        }
        else if (name == "Return" || name == "Submit") Tap("Return", "Submit");
        else if (name == "Escape" || name == "Cancel") Tap("Cancel");
        else Tap(name);
    }

    public static void Type(string text)
    {
        Input.Type(text);
        Frames(1);
    }

    /// <summary>The active scene, then each active object with visible text: name, text and screen position.</summary>
    public static void Show(TextWriter o)
    {
        o.WriteLine("scene " + Engine.ActiveScene);
        foreach (TMP_Text t in Engine.SceneObjects.SelectMany(g => g.components).OfType<TMP_Text>())
        {
            Vector2 p = Camera.main.WorldToScreenPoint(t.transform.position);
            Vector3 scale = t.transform.lossyScale;
            if (!t.isActiveAndEnabled || t.text.Trim() == "" || t.color.a < 0.05f || Math.Abs(scale.x * scale.y) < 1e-4f || !OnScreen(p)) continue;
            // A button's label goes by the button's name, the one that `press` takes.
            string name = t.transform.parent?.GetComponent<s_Button>() != null ? t.transform.parent.name : t.name;
            o.WriteLine($"{name} \"{t.text.Replace("\n", " ")}\" {Math.Round(p.x)} {Math.Round(p.y)}");
        }
    }

    // Screen points given as "X Y" pairs or object names.
    static Vector2[] Points(string[] w)
    {
        var points = new System.Collections.Generic.List<Vector2>();
        for (int i = 0; i < w.Length; i++)
            points.Add(float.TryParse(w[i], out float x) ? new Vector2(x, float.Parse(w[++i])) : At(w[i]));
        return points.ToArray();
    }

    public static void Command(string line, TextWriter o)
    {
        string[] w = line.Trim().Split(' ', 2);
        string rest = w.Length > 1 ? w[1] : "";
        switch (w[0])
        {
            case "": break;
            case "click":
                string[] xy = rest.Split(' ');
                Click(float.Parse(xy[0]), float.Parse(xy[1]));
                break;
            case "drag":
                Drag(Points(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
                break;
            case "press": Press(rest); break;
            case "key":
                string[] k = rest.Split(' ', 2);
                if (k.Length > 1) Input.mousePosition = Points(k[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))[0];
                Key(k[0]);
                break;
            case "type": Type(rest.Replace("\\b", "\b")); break;
            case "wait": Wait(float.Parse(rest)); break;
            case "show": Show(o); break;
            case "quit": Engine.QuitRequested = true; break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }
}
