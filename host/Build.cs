// Scene building, as Unity's editor would have set the scenes and prefabs up: GameObjects with
// the game's own components, wired as the inspector would wire them, with blank art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

static class Build
{
    static Sprite blank;
    public static Sprite Blank => blank ??= Sprite.Create(new Texture2D(100, 100, TextureFormat.RGB24, false), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f);
    public static AudioClip Sound(string name, float length = 1f) => new AudioClip(name, length);

    public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        if (!active) g.SetActive(false);
        return g;
    }

    /// <summary>Adds a component, lets the caller set its values, then fills what is still unset.</summary>
    /// <summary>Adds a component, lets the caller set its values, then fills what is still unset
    /// but the optional fields named in leaveEmpty.</summary>
    public static T Add<T>(GameObject g, Action<T> set = null, params string[] leaveEmpty) where T : Component, new()
    {
        T c = g.AddComponent<T>();
        set?.Invoke(c);
        Fill(c, leaveEmpty);
        return c;
    }

    public static T Child<T>(Transform parent, string name, float x = 0, float y = 0, Action<T> set = null, bool active = true, params string[] leaveEmpty) where T : Component, new() =>
        Add(Go(name, parent, x, y, active), set, leaveEmpty);

    public static TextMeshPro Text(Transform parent, string name, float x = 0, float y = 0, string text = "") =>
        Child<TextMeshPro>(parent, name, x, y, t => { t.text = text; t.fontSize = 5; t.alignment = TextAlignmentOptions.Center; });

    public static BoxCollider2D Box(GameObject g, float w, float h) => Add<BoxCollider2D>(g, b => b.size = new Vector2(w, h));

    /// <summary>A button: tag Button, its box, sprite, light, label and click animation on one
    /// object; a click calls target's method (an inspector-wired onClick).</summary>
    public static s_Button Button(Transform parent, string name, float x, float y, GameObject owner, Component target = null, string method = null, float w = 2.4f, float h = 0.7f)
    {
        GameObject g = Go(name, parent, x, y);
        g.tag = "Button";
        SpriteRenderer sr = Add<SpriteRenderer>(g, r => r.sprite = Blank);
        Animator anim = Add<Animator>(g);
        s_Button b = g.AddComponent<s_Button>();
        b.owner = owner;
        b.template = 250;
        b.sprRend = sr;
        b.anim = anim;
        b.box2d = Box(g, w, h);
        b.txt = Text(g.transform, "txt");
        b.lightObj = Go("light", g.transform, active: false);
        b.lightSprRend = Add<SpriteRenderer>(b.lightObj, r => r.sprite = Blank);
        b.gsTxtColor = new Color(0.5f, 0.5f, 0.5f, 1);
        b.onClick = new UnityEvent();
        if (target != null) b.onClick.Add(target, method);
        Fill(b);
        return b;
    }

    /// <summary>A check box: a button with a check mark child; a click calls target's method (with
    /// no target, the check box's own). Only the settings' check boxes name their option.</summary>
    public static s_CheckBox CheckBox(Transform parent, string name, float x, float y, GameObject owner, Component target, string method, TCheckBoxName option = (TCheckBoxName)(-1))
    {
        GameObject g = Go(name, parent, x, y);
        g.tag = "Button";
        s_CheckBox b = g.AddComponent<s_CheckBox>();
        b.owner = owner;
        b.template = 250;
        b.checkBoxName = option;
        b.sprRend = Add<SpriteRenderer>(g, r => r.sprite = Blank);
        b.anim = Add<Animator>(g);
        b.box2d = Box(g, 0.8f, 0.8f);
        b.checkedObj = Go("checked", g.transform, active: false);
        b.lightObj = Go("light", g.transform, active: false);
        b.lightSprRend = Add<SpriteRenderer>(b.lightObj, r => r.sprite = Blank);
        b.onClick = new UnityEvent().Add(target ?? b, method);
        Fill(b);
        return b;
    }

    /// <summary>Makes a built hierarchy a prefab asset.</summary>
    public static GameObject Prefab(GameObject g) => Engine.MakeAsset(g);

    static readonly Assembly game = typeof(s_Common).Assembly;

    static bool Inspected(FieldInfo f) =>
        !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(HideInInspector));

    /// <summary>Fills what the inspector would never leave empty: curves, events, arrays, structs of
    /// references, art, engine components (on a new child) and the game's singletons (the scene's
    /// one instance). The game's other components are the builders' to wire.</summary>
    public static void Fill(Component c, params string[] leaveEmpty)
    {
        for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (Inspected(f) && !leaveEmpty.Contains(f.Name))
                {
                    object v = f.GetValue(c);
                    object n = FillValue(c, f.Name, f.FieldType, v);
                    if (!ReferenceEquals(n, v) || f.FieldType.IsValueType) f.SetValue(c, n);
                }
        if (c is s_Alpha a && a.targetsKind == TTargetsKind.Default) a.targetsKind = TTargetsKind.All;
    }

    static object FillValue(Component owner, string name, Type type, object v)
    {
        if (type == typeof(AnimationCurve)) return v ?? AnimationCurve.EaseInOut(0, 0, 1, 1);
        if (type == typeof(UnityEvent)) return v ?? new UnityEvent();
        if (type.IsArray) return v ?? (type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null);
        if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Assembly == game)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                f.SetValue(v, FillValue(owner, name + "." + f.Name, f.FieldType, f.GetValue(v)));
            return v;
        }
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || (UnityEngine.Object)v != null) return v;
        if (type == typeof(Sprite)) return Blank;
        if (type == typeof(AudioClip)) return Sound(name);
        if (type == typeof(UnityEngine.Audio.AudioMixer)) return new UnityEngine.Audio.AudioMixer();
        if (type == typeof(Material)) return new Material();
        if (type == typeof(Texture2D)) return new Texture2D(2, 2, TextureFormat.RGB24, false);
        if (type == typeof(GameObject)) return Go(name, owner.transform);
        if (type == typeof(Transform)) return Go(name, owner.transform).transform;
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return v;
        if (type.Assembly == game)
            return Engine.objects.Where(g => !g.destroyed).SelectMany(g => g.components)
                .FirstOrDefault(x => type.IsInstanceOfType(x) && !x.destroyed && type.GetField("instance", BindingFlags.Static | BindingFlags.Public) != null);
        GameObject child = Go(name, owner.transform);
        Component made = child.AddComponent(type);
        if (made is TMP_Text text) text.fontSize = 5;
        Fill(made);
        return made;
    }
}
