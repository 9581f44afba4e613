// The world map scene: one level mark for each level of the game's list along a landscape that
// scrolls, the player and last-level markers, and the map's buttons.
using UnityEngine;
using UnityEngine.Rendering;
using static Build;

static class Map
{
    /// <summary>
    /// The first level mark is at x = 2 and each next one is 1.24 further on. The landscape is cut
    /// into parts 20 apart.
    /// </summary>
    public const float FirstX = 2f, Step = 1.24f, PartStep = 20f;

    public static void Make()
    {
        Common.Make();
        Menu.Music();
        GameObject root = Go("Map");
        Transform landscape = Go("landscape", root.transform).transform;
        Add<s_Map>(root, m =>
        {
            m.landscapeTr = landscape;
            m.skyTr = Go("sky", root.transform).transform;
            // Step / PartStep is multiplied by the count first and FirstX added after. For 50
            // levels: 50 × 1.24 / 20 = 3.1, plus 2 gives 5.1, truncated to 5, plus 1 gives 6
            // parts.
            int parts = (int)(FirstX + Levels.Count * Step / PartStep) + 1;
            m.landscapeParts = new Transform[parts];
            m.landscapeRanges = new TLineF[parts];
            for (int i = 0; i < parts; i++)
            {
                m.landscapeParts[i] = Go("part_" + i, landscape, i * PartStep).transform;
                // Each range is the negated part position with 15 on either side. Part 1 at x = 20
                // gets (-5, -35).
                m.landscapeRanges[i] = new TLineF(-i * PartStep + 15f, -i * PartStep - 15f);
            }
            // Level marks and markers go under the landscape, so they scroll with it.
            for (int i = 0; i < Levels.Count; i++) Level(landscape, i);
            m.player = Go("player", landscape);
            m.lastLevelObj = Go("lastLevel", landscape, active: false);
            // The fade keeps a fixed 20×12 scale, goes from clear to black and stays active when
            // done. Its finish calls OpenLevel on the map.
            m.sFadeOut = Child<s_Fade>(root.transform, "fadeOut", set: f =>
            {
                f.fadeObj = Add<SpriteRenderer>(Go("fade", f.transform), r => r.sprite = Blank).gameObject;
                f.speed = 1f;
                f.startScale = f.targetScale = new Vector3(20, 12, 1);
                f.startColor = Color.clear;
                f.targetColor = Color.black;
                f.disableOnFinish = false;
                f.onFinish = new UnityEngine.Events.UnityEvent().Add(m, "OpenLevel");
            });
            // The options panel is built under the map root, and its Open method is what the
            // button calls.
            m.buttonOptions = Button(root.transform, "buttonOptions", -6f, -4.6f, root, Menu.Options(root.transform), "Open");
            m.buttonPlay = Button(root.transform, "buttonPlay", 0f, -4.6f, root, m, "PlayButtonClick");
            m.buttonExit = Button(root.transform, "buttonExit", 6f, -4.6f, root, m, "ExitButtonClick");
            m.buttonCheat_openLevels = Button(root.transform, "buttonCheat", 0f, 4.6f, root, m, "OpenLevelsCheat");
            // The left and right arrows are 1×1 at the screen edges and have no field on s_Map.
            Button(root.transform, "buttonLeft", -8.8f, 0f, root, m, "LeftButtonClick", 1f, 1f);
            Button(root.transform, "buttonRight", 8.8f, 0f, root, m, "RightButtonClick", 1f, 1f);
        });
    }

    // A level mark: a stage object for each status (not available, available, completed, heart),
    // with its light, and the level's number.
    static void Level(Transform landscape, int i)
    {
        // Marks are numbered from 1 and alternate below and above the line. i = 2 becomes level_3
        // at (4.48, -0.6).
        Child<s_mapLevel>(landscape, "level_" + (i + 1), FirstX + i * Step, i % 2 == 0 ? -0.6f : 0.6f, l =>
        {
            l.objTr = Go("obj", l.transform).transform;
            // The four statuses come from casting 0..3 to TLevelStatus and take its names. Each
            // status object and its light start inactive.
            for (int s = 0; s < 4; s++)
            {
                l.stageObjs[s] = Go(((TLevelStatus)s).ToString(), l.objTr, active: false);
                l.lightSprites[s] = Add<SpriteRenderer>(Go("light", l.stageObjs[s].transform, active: false), r => r.sprite = Blank);
            }
            l.caption = Text(l.objTr, "level_" + (i + 1));
            l.sortGroup = Add<SortingGroup>(l.gameObject);
        });
    }
}
