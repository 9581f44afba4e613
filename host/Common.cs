// What every scene carries: the camera and the persistent Common object (settings, level list,
// shared prefabs, cursor, audio).
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using static Build;

static class Common
{
    public static void Camera(Transform parent = null)
    {
        GameObject cam = Go("Main Camera", parent);
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0, 0, -10);
        Add<Camera>(cam, c => c.orthographicSize = 5.4f);
        Add<s_Camera>(cam);
    }

    public static void Make(Transform cameraParent = null)
    {
        Camera(cameraParent);
        GameObject common = Go("Common");
        s_Common sc = common.AddComponent<s_Common>();
        sc.curves = new[]
        {
            new AnimationCurve(new Vector2(0, 0), new Vector2(0.5f, 0.15f), new Vector2(1, 0)),
            AnimationCurve.EaseInOut(0, 0, 1, 1),
            AnimationCurve.EaseInOut(0, 0, 1, 1),
            AnimationCurve.EaseInOut(0, 0, 1, 1),
            AnimationCurve.EaseInOut(0, 0, 1, 1),
            AnimationCurve.EaseInOut(0, 1, 1, 0),
            AnimationCurve.EaseInOut(0, 1, 1, 0),
        };
        sc.levelsInfo = Child<s_LevelsInfo>(common.transform, "Levels", set: l => l.locations = Levels.Locations());
        // The cursor's night and mist lights show only in a level that has them.
        sc.sCursor = Child<s_Cursor>(common.transform, "Cursor", set: c =>
        {
            c.nightCursorTr = Go("nightCursor", c.transform, active: false).transform;
            c.mistCursorTr = Go("mistCursor", c.transform, active: false).transform;
        });
        sc.sCommonPrefabs = Child<s_CommonPrefabs>(common.transform, "Prefabs", set: p =>
        {
            p.pButtonsDefault = new[] { Button(null, "button_250", 0, 0, null) };
            Prefab(p.pButtonsDefault[0].gameObject);
            p.messages = Messages();
            p.pNewAward = NewAward();
        });
        Audio(common.transform);
        Fill(sc);
    }

    static void Audio(Transform parent)
    {
        GameObject audio = Go("Audio", parent);
        Transform sfx = Go("Sfx", audio.transform).transform;
        object names = new TSfxNames();
        foreach (FieldInfo f in typeof(TSfxNames).GetFields())
            f.SetValue(names, Add<AudioSource>(Go(f.Name, sfx), s => s.clip = Sound(f.Name)));
        object clips = new TClips();
        foreach (FieldInfo f in typeof(TClips).GetFields())
            f.SetValue(clips, f.FieldType.IsArray ? new[] { Sound(f.Name) } : Sound(f.Name));
        Add<s_Audio>(audio, a => { a.sfx = (TSfxNames)names; a.clips = (TClips)clips; });
    }

    // A message prefab: the paper scroll with its text and one or two buttons calling the
    // s_Message handlers (the second one closes).
    static GameObject Message(string name, string handler0, bool two)
    {
        GameObject root = Go(name);
        s_Message m = root.AddComponent<s_Message>();
        m.txt = Text(root.transform, "txt", 0, 0.6f);
        m.button0 = Button(root.transform, "button0", two ? -1.5f : 0, -1.2f, root, m, handler0);
        if (two) m.button1 = Button(root.transform, "button1", 1.5f, -1.2f, root, m, "Close");
        Fill(m);
        return Prefab(root);
    }

    static TMessages Messages() => new TMessages
    {
        exitGame = Message("exitGame", "ExitGame", true),
        exitToMenu = Message("exitToMenu", "ExitToMenu", true),
        exitToMap = Message("exitToMap", "ExitToMap", true),
        replay = Message("replay", "Replay", true),
        profilesCount = Message("profilesCount", "Close", false),
        profileName = Message("profileName", "Close", false),
        profileEmpty = Message("profileEmpty", "Close", false),
        noProfiles = Message("noProfiles", "Close", false),
        deleteProfile = Message("deleteProfile", "DeleteProfile", true),
        badProfile = Message("badProfile", "BadProfile", false),
        profileNotFound = Message("profileNotFound", "Close", false),
        restartDifficulty = Message("restartDifficulty", "Close", true),
    };

    static GameObject NewAward()
    {
        GameObject root = Go("pNewAward");
        Add<s_awardNew>(root, a =>
        {
            a.pUnderlaySprites = new[] { Blank, Blank, Blank, Blank };
            a.iconsObjs = new GameObject[10];
            for (int i = 0; i < 10; i++) a.iconsObjs[i] = Go("icon_" + i, root.transform);
            a.anim = Add<Animator>(root, n => n.defaultState = "award_new");
            a.titleColors = a.textColors = new[] { new Color(1, 1, 1, 1), new Color(1, 1, 1, 1), new Color(1, 1, 1, 1), new Color(1, 1, 1, 1) };
        });
        return Prefab(root);
    }
}
