// The main menu scene: the menu's buttons (clicked through its s_Input) and every panel it opens.
using System;
using TMPro;
using UnityEngine;
using static Build;

static class Menu
{
    public static void Make()
    {
        Common.Make();
        Music();
        GameObject root = Go("MainMenu");
        GameObject input = Go("Input", root.transform);
        Add<s_MainMenu>(root, m =>
        {
            // Every menu button is owned by the Input object, which carries the s_Input that
            // clicks pass through.
            m.sInput = Add<s_Input>(input);
            m.welcomeCaption_0 = Child<s_Caption>(root.transform, "welcome", 0, 4.2f, c => c.textObj = Text(c.transform, "text"), leaveEmpty: "shadowObj");
            m.welcomeCaption_1 = Text(root.transform, "welcomeHint", 0, 3.5f);
            // This invisible 6×0.8 button lies over the welcome caption at the same spot, so
            // clicking the caption opens player choice.
            Button(root.transform, "playerName", 0, 4.2f, input, m, "ChoosePlayerClick", 6f, 0.8f).invisible = true;
            // The main buttons stack one unit apart, from 1.5 down to -2.5.
            m.buttonPlay = Button(root.transform, "buttonPlay", 0, 1.5f, input, m, "StartButtonClick");
            m.buttonOptions = Button(root.transform, "buttonOptions", 0, 0.5f, input, m, "OptionsButtonClick");
            m.buttonAwards = Button(root.transform, "buttonAwards", 0, -0.5f, input, m, "AwardsButtonClick");
            m.buttonCredits = Button(root.transform, "buttonCredits", 0, -1.5f, input, m, "CreditsButtonClick");
            m.buttonExit = Button(root.transform, "buttonExit", 0, -2.5f, input, m, "ExitButtonClick");
            m.sChoosePlayer = ChoosePlayer(root.transform);
            m.sEnterName = EnterName(root.transform);
            m.sChooseDifficulty = ChooseDifficulty(root.transform);
            m.sChooseControl = ChooseControl(root.transform);
            m.sAwards = Awards(root.transform);
            m.sOptions = Options(root.transform);
            m.sCredits = Credits(root.transform);
        });
    }

    /// <summary>Music that fades in, found by s_Loading when the scene changes.</summary>
    public static void Music()
    {
        GameObject music = Go("Music");
        music.AddComponent<s_Music>();
        // The theme loops, and s_FadeAudio is the one that plays it.
        Child<s_FadeAudio>(music.transform, "theme", set: f => f.sound = Add<AudioSource>(f.gameObject, a => { a.clip = Sound("theme", 60); a.loop = true; }));
    }

    /// <summary>A modal panel: inactive until opened, its content under objTr, a screen shadow,
    /// and a background button (owned by the panel) so that clicks on the panel don't close it.</summary>
    static T Panel<T>(Transform parent, string name, Action<T, Transform> content) where T : Component, new()
    {
        // The panel root starts inactive, so each panel shows only once opened.
        GameObject root = Go(name, parent, active: false);
        root.transform.localPosition = new Vector3(0, 0, -2);
        Transform obj = Go("panel", root.transform).transform;
        s_Button back = Button(obj, "background", 0, 0, root, w: 12f, h: 9f);
        // The background sits at z 1 under the content, behind the panel's buttons, and covers
        // 12×9.
        back.transform.localPosition = new Vector3(0, 0, 1);
        back.invisible = true;
        // The background makes no sound, animation or break, so a click on it does nothing
        // visible.
        back.doSound = back.doAnimate = back.doBreak = false;
        return Add<T>(root, p =>
        {
            // GetField finds only public fields. A panel type without objTr, shadowRend or sAlpha
            // gets null, and the ?. skips the assignment.
            typeof(T).GetField("objTr")?.SetValue(p, obj);
            typeof(T).GetField("shadowRend")?.SetValue(p, Add<SpriteRenderer>(Go("shadow", root.transform), r => { r.sprite = Blank; r.color = new Color(0, 0, 0, 0.6f); }));
            typeof(T).GetField("sAlpha")?.SetValue(p, Add<s_Alpha>(root));
            // Content runs after those fields are set, so it can use p.sAlpha; ChooseDifficulty
            // and ChooseControl rely on this.
            content(p, obj);
        });
    }

    /// <summary>The fade of a panel that makes its s_Alpha capture its targets again on each
    /// opening, after the last closing faded them out: it sets their alpha, keeping their colour.</summary>
    static void AbsoluteAlpha(s_Alpha a) => a.spritesAbsoluteAlpha = a.txtsAbsoluteAlpha = true;

    static s_ChoosePlayer ChoosePlayer(Transform parent) => Panel<s_ChoosePlayer>(parent, "ChoosePlayer", (p, obj) =>
    {
        GameObject root = p.gameObject;
        root.tag = "ChoosePlayer";
        p.rect = new Rect(-3f, -2.5f, 3f, 3f);
        Box(root, 6f, 5.5f).offset = new Vector2(0, 0.25f);
        p.titleCaption = Text(obj, "title", 0, 3.7f);
        // The name rows are sized by p.count, which s_ChoosePlayer supplies itself.
        p.namesText = new TextMeshPro[p.count];
        // Rows step 0.5 down from a half-step below 3: name_0 at 2.75, name_1 at 2.25.
        for (int i = 0; i < p.count; i++) p.namesText[i] = Text(obj, "name_" + i, 0, 3f - 0.5f * (i + 0.5f));
        p.defaultColor = new Color(1, 1, 1, 1);
        p.lightedColor = new Color(1, 1, 0.6f, 1);
        p.chosenColor = new Color(1, 0.8f, 0.2f, 1);
        p.lightObj = Go("light", obj, active: false);
        p.lightTr = p.lightObj.transform;
        p.sBtn_choose = Button(obj, "buttonChoose", -3.9f, -3.4f, root, p, "ChooseButtonClick");
        p.sBtn_create = Button(obj, "buttonCreate", -1.3f, -3.4f, root, p, "CreateNew");
        p.sBtn_delete = Button(obj, "buttonDelete", 1.3f, -3.4f, root, p, "DeleteCurrent");
        p.sBtn_close = Button(obj, "buttonClose", 3.9f, -3.4f, root, p, "Close");
        p.scrollButton = Button(obj, "scrollButton", 3.7f, 2.6f, root, w: 0.5f, h: 0.5f);
        // The trackbar points back to the panel through sCP and has its own tagged 0.6×4.2 box.
        p.sVertTb = Child<s_VerticalTrackBar>(obj, "trackbar", 3.7f, 0, t =>
        {
            t.gameObject.tag = "Trackbar";
            Box(t.gameObject, 0.6f, 4.2f);
            t.sCP = p;
        }, leaveEmpty: "sScroll");
    });

    static s_EnterName EnterName(Transform parent) => Panel<s_EnterName>(parent, "EnterName", (p, obj) =>
    {
        GameObject root = p.gameObject;
        p.titleCaption = Text(obj, "title", 0, 1.5f);
        p.txtEdit = Text(obj, "edit", 0, 0.3f);
        p.inputFld = Add<UnityEngine.UI.InputField>(Go("input", obj));
        // Each edit of the hidden input field calls ValueChanged on the panel.
        p.inputFld.onValueChanged.Add(p, "ValueChanged");
        // The caret is a child of the edit text, so it moves with the text.
        p.blinkTr = Go("caret", p.txtEdit.transform).transform;
        p.buttonOk = Button(obj, "buttonOk", -1.5f, -1.2f, root, p, "Apply");
        p.buttonCancel = Button(obj, "buttonCancel", 1.5f, -1.2f, root, p, "Close");
    });

    static s_ChooseDifficulty ChooseDifficulty(Transform parent) => Panel<s_ChooseDifficulty>(parent, "ChooseDifficulty", (p, obj) =>
    {
        GameObject root = p.gameObject;
        // This needs the sAlpha that Panel assigned before running this callback.
        AbsoluteAlpha(p.sAlpha);
        p.titleCaption = Text(obj, "title", 0, 2.5f);
        // The check boxes sit at x -3 on rows 1, 0 and -1, with their captions on the same rows at
        // x 0.
        p.difficultyObjs = new[]
        {
            CheckBox(obj, "checkEasy", -3f, 1f, root, p, "Easy"),
            CheckBox(obj, "checkNormal", -3f, 0f, root, p, "Normal"),
            CheckBox(obj, "checkHard", -3f, -1f, root, p, "Hard"),
        };
        p.easyCaption = Text(obj, "easy", 0, 1f);
        p.normalCaption = Text(obj, "normal", 0, 0f);
        p.hardCaption = Text(obj, "hard", 0, -1f);
        p.hintCaption = Text(obj, "hint", 0, -2f);
        p.buttonNext = Button(obj, "buttonNext", 0, -3f, root, p, "Next");
    });

    static s_ChooseControl ChooseControl(Transform parent) => Panel<s_ChooseControl>(parent, "ChooseControl", (p, obj) =>
    {
        GameObject root = p.gameObject;
        AbsoluteAlpha(p.sAlpha);
        p.titleCaption = Text(obj, "title", 0, 2.5f);
        p.controlObjs = new[] { CheckBox(obj, "checkClassic", -3f, 1f, root, p, "Classic"), CheckBox(obj, "checkModern", -3f, 0f, root, p, "Modern") };
        p.classicCaption = Text(obj, "classic", 0, 1f);
        p.modernCaption = Text(obj, "modern", 0, 0f);
        p.hintCaption = Text(obj, "hint", 0, -1.5f);
        p.buttonPlay = Button(obj, "buttonPlay", 0, -3f, root, p, "Play");
    });

    /// <summary>The settings panel of the menu, the map and the pause: a check box for each option,
    /// clicked through s_CheckBox, and its label.</summary>
    public static s_Options Options(Transform parent) => Panel<s_Options>(parent, "Options", (p, obj) =>
    {
        GameObject root = p.gameObject;
        // These check boxes get no target. The shared CheckBoxClick gets the TCheckBoxName that
        // tells them apart.
        p.checkFullscreen = CheckBox(obj, "checkFullscreen", -3f, 1f, root, null, "CheckBoxClick", TCheckBoxName.Fullscreen);
        p.checkCursor = CheckBox(obj, "checkCursor", -3f, 0f, root, null, "CheckBoxClick", TCheckBoxName.Cursor);
        p.checkControl = CheckBox(obj, "checkControl", -3f, -1f, root, null, "CheckBoxClick", TCheckBoxName.Control);
        p.fullscreenCaption = Text(obj, "fullscreen", 0, 1f);
        p.cursorCaption = Text(obj, "cursor", 0, 0f);
        p.controlCaption = Text(obj, "control", 0, -1f);
        p.buttonApply = Button(obj, "buttonApply", 0, -3f, root, p, "Apply");
    });

    static s_Awards Awards(Transform parent) => Panel<s_Awards>(parent, "Awards", (p, obj) =>
    {
        GameObject root = p.gameObject;
        // Ten slots in two columns of five: i < 5 on the left at x -4.5, the rest at 4.5, with y =
        // 3 - 1.4 × (i % 5). award_7 lands at (4.5, 0.2).
        for (int i = 0; i < 10; i++)
        {
            s_awardSlot slot = Child<s_awardSlot>(obj, "award_" + i, i < 5 ? -4.5f : 4.5f, 3f - 1.4f * (i % 5), s =>
            {
                s.awardIndex = i;
                s.medalsTr = new[] { Go("medal_0", s.transform).transform, Go("medal_1", s.transform).transform, Go("medal_2", s.transform).transform };
                s.pIconsUnderlays = new[] { Blank, Blank, Blank, Blank };
                s.titleColors = s.textColors = new[] { new Color(1, 1, 1, 1), new Color(1, 1, 1, 1), new Color(1, 1, 1, 1), new Color(1, 1, 1, 1) };
                s.titleText = Text(s.transform, "name", 0, 0.3f);
                s.descriptionText = Text(s.transform, "description", 0, -0.1f);
                s.valueText = Text(s.transform, "value", 2.5f, 0.3f);
            });
            // The panel keeps each slot's title and description, by the slot's index.
            p.awardsNames[i] = slot.titleText;
            p.awardsDescriptions[i] = slot.descriptionText;
        }
        p.backButton = Button(obj, "buttonBack", 0, -4f, root, p, "Close");
    });

    static s_Credits Credits(Transform parent) => Panel<s_Credits>(parent, "Credits", (p, obj) =>
    {
        // The lines start at y 0 and are kept between -3 and 3.5.
        p.startY = 0;
        p.minY = -3f;
        p.maxY = 3.5f;
        p.sTr = Go("lines", obj).transform;
        // The title and name text objects have no parent and are turned into prefabs of their own.
        p.pTitle = Prefab(Text(null, "pTitle").gameObject);
        p.pName = Prefab(Text(null, "pName").gameObject);
        p.buttonClose = Button(obj, "buttonClose", 0, -4f, p.gameObject, p, "Close");
    });
}
