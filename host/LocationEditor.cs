// The level editor of the level scenes, built only when the host starts with --editor (an enabled
// s_editor switches the whole game into editor mode): the editor with its level caption, choice
// frame and SaveAs/Load buttons, its palette of blocks, enemies, objects, the boss and the player,
// and the editor's input, which owns those buttons.
using System;
using System.Linq;
using UnityEngine;
using static Build;

static partial class Location
{
    /// <summary>Whether the level scenes carry the editor (the host's --editor option).</summary>
    public static bool Editing;

    static partial void Editor(GameObject game)
    {
        if (!Editing) return;
        GameObject input = Go("EditorInput");
        Add<s_input_editor>(input);
        GameObject root = Go("Editor");
        s_editor editor = Add<s_editor>(root, e =>
        {
            e.lastLevel = s_Game.loadLevel % Levels.PerLocation;
            e.levelCaption = Text(root.transform, "levelCaption", -3.5f, 4.6f);
            e.choosedPanel = Add<SpriteRenderer>(Go("choosed", root.transform, active: false), r => r.sprite = Blank).transform;
        });
        Button(root.transform, "buttonSaveAs", -7.5f, -4.4f, input, editor, "SaveAs").txt.text = "SaveAs";
        Button(root.transform, "buttonLoad", -4.9f, -4.4f, input, editor, "Load").txt.text = "Load";

        // The palette: three columns right of the board.
        int n = 0;
        void Entry(string name, TEditorObjectKind kind, Action<s_editorObject> set = null)
        {
            s_Button b = Button(root.transform, name, 5f + 1.6f * (n % 3), 3.8f - 0.72f * (n / 3), input, w: 1.5f, h: 0.6f);
            b.txt.text = name;
            b.onClick.Add(Add<s_editorObject>(b.gameObject, o => { o.editorObjectKind = kind; set?.Invoke(o); }), "OnClick");
            n++;
        }
        Entry("ground", TEditorObjectKind.Block, o => o.blockData = new TBlockSave { blockKind = TBlockKind.Ground, kind = -1 });
        foreach ((string name, TBlockKind kind, int count) in new[] { ("ground", TBlockKind.Default, 2), ("trapdoor", TBlockKind.Trapdoor, 3),
            ("obstacle", TBlockKind.Obstacle, 1), ("burning", TBlockKind.Fire, 2), ("mutation", TBlockKind.Mutation, 2), ("ice", TBlockKind.Ice, 1) })
            for (int k = 0; k < count; k++)
                Entry(name + "_" + k, TEditorObjectKind.Block, o => o.blockData = new TBlockSave { blockKind = kind, kind = k });
        for (int k = 0; k < 3; k++)
        {
            Entry("enemy_" + k, TEditorObjectKind.Enemy, o => o.enemyData = new TEnemySave { enabled = true, kind = k });
            Entry("enemy_" + k + "_armored", TEditorObjectKind.Enemy, o => o.enemyData = new TEnemySave { enabled = true, kind = k, armor = 1 });
        }
        foreach (TObjectKind kind in Enum.GetValues<TObjectKind>().Where(k => k != TObjectKind.None))
            Entry("object_" + kind, TEditorObjectKind.Object, o => o.objectData = new TObjectSave { enabled = true, objectKind = kind, kind = (int)kind });
        Entry("boss", TEditorObjectKind.Boss);
        Entry("player", TEditorObjectKind.Player);
    }
}
