// The level scenes' dialog prefabs. A dialog is a row of stages (s_dialogObject) at the bottom of
// the screen, each a talking character and a line; a tutorial stage also shows its step
// (s_tutorialObject): a panel with the step's text and a hand along the path or on the button that
// the step forces.
using System;
using UnityEngine;
using static Build;

static partial class Location
{
    static s_Dialog[] Dialogs() => new[]
    {
        Dialog("dialog_start", null, ("master", null), ("cat", null), ("master", null)),
        Dialog("dialog_finish", d => { d.checkLevelCompleteAfterDialog = true; d.startMusicOnFinish = false; }, ("master", null), ("cat", null)),
        Dialog("dialog_tutorial", d => d.showResultsAfterDialog = true,
            ("master", Tutorial(0, TTutorialForceButton.None, new[] { new TPoint(4, 4), new TPoint(4, 5), new TPoint(4, 6) })),
            ("master", Tutorial(1, TTutorialForceButton.None, new[] { new TPoint(4, 6), new TPoint(4, 7), new TPoint(4, 8) },
                new TTutorialEnemy { kind = 2, x = 3, y = 8 }, new TTutorialEnemy { kind = 2, x = 2, y = 8 })),
            ("master", Tutorial(2, TTutorialForceButton.BoosterBerserk, new TPoint[0])),
            ("cat", null)),
    };

    static s_Dialog Dialog(string name, Action<s_Dialog> set, params (string who, s_tutorialObject tutorial)[] stages)
    {
        GameObject root = Go("pDialog_" + name);
        foreach ((string who, s_tutorialObject tutorial) in stages)
        {
            GameObject stage = Go("stage", root.transform);
            Transform panel = Go("panel", stage.transform, 0, 0.5f).transform;
            Add<s_dialogObject>(stage, d =>
            {
                d.objTr = panel;
                d.sAlpha = Add<s_Alpha>(stage);
                d.txt = Text(panel, "dialogText");
                d.characterAnimator = Character(panel, who);
                d.mainCharacterAnimation = who + "_talk";
                d.headCharacterAnimation = who + "_head";
                d.pTutorialObj = tutorial;
            }, "independentObjects");
        }
        s_Dialog dialog = Add<s_Dialog>(root, d => { d.name = name; set?.Invoke(d); });
        Prefab(root);
        return dialog;
    }

    /// <summary>A dialog character: it talks on the base layer, and now and then its behaviour turns
    /// its head on the head layer.</summary>
    static Animator Character(Transform parent, string who)
    {
        GameObject g = Go("character", parent, -6f);
        Add<SpriteRenderer>(g, r => r.sprite = Blank);
        return Add<Animator>(g, a =>
        {
            a.layerNames = new[] { "Base Layer", "Head" };
            a.defaultState = who + "_talk";
            a.transitions.Add((1, who + "_head", "turn", who + "_head_turn"));
            a.transitions.Add((1, who + "_head_turn", null, who + "_head"));
            a.behaviours.Add((who == "master" ? new masterAnimBehavior { headAnimations = new[] { "turn" } } : new playerDialogAnimBehavior { headAnimations = new[] { "turn" } }, 0, null));
        });
    }

    static s_tutorialObject Tutorial(int step, TTutorialForceButton button, TPoint[] path, params TTutorialEnemy[] enemies)
    {
        GameObject root = Go("pTutorial_" + step);
        s_tutorialObject tutorial = Add<s_tutorialObject>(root, t =>
        {
            t.name = "tutorial_0";
            t.tutorialStage = step;
            t.forcedButton = button;
            t.path = path;
            t.enemies = enemies;
            t.handTr = Add<SpriteRenderer>(Go("hand", root.transform), r => r.sprite = Blank).transform;
            t.panelTr = Go("panel", root.transform, 0, 3.8f).transform;
            t.txt = Text(t.panelTr, "tutorialText");
        });
        Prefab(root);
        return tutorial;
    }
}
