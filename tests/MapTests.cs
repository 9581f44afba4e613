/*
 * Checks the map scene. It covers level markers built from the profile's level statuses, scrolling
 * of the landscape by drag and by arrow buttons, and opening levels from it. StartAtMap takes the
 * level the view opens at, followed by statuses for the first levels. The scroll checks compare
 * against fixed landscape offsets, so they follow the scene's layout.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using S = TLevelStatus;

public class MapTests : MapTest
{
    [Fact]
    public void LevelsShowTheProfilesStatusesWithTheMarkersAndTheViewAtTheLastLevel()
    {
        // Level 3 is the last level, and levels 0 to 3 get the listed statuses.
        StartAtMap(3, S.Completed, S.Heart, S.Completed, S.Completed);

        Assert.Equal(Levels.Count, Map.levels.Length);
        // The level after the given ones becomes Avaliable and the one after it NotAvailable.
        Assert.Equal(new[] { S.Completed, S.Heart, S.Completed, S.Completed, S.Avaliable, S.NotAvailable },
            Map.levels.Take(6).Select(l => l.Status));
        Assert.True(Map.levels[1].stageObjs[(int)S.Heart].activeSelf);
        Assert.False(Map.levels[5].caption.gameObject.activeSelf);
        // The last-level marker sits on level 4, the first open level, while the player figure
        // stands on level 3. The view is centred so that level 3's x is 0 to one decimal.
        Assert.True(Map.lastLevelObj.activeSelf);
        Assert.Equal(Map.levels[4].transform.position, Map.lastLevelObj.transform.position);
        Assert.Equal(Map.levels[3].transform.position, Map.player.transform.position);
        Assert.Equal(0f, Map.levels[3].transform.position.x, 1);
    }

    [Fact]
    public void TheMapScrollsByDragAndArrowsWithinItsLimitsAndKeepsTheScroll()
    {
        StartAtMap(0);
        Transform landscape = Map.landscapeTr;
        // At start the landscape is shifted by minus level 0's local x, which centres level 0.
        Assert.Equal(-Map.levels[0].transform.localPosition.x, landscape.localPosition.x, 2);
        Player.Drag(new Vector2(500, 500), new Vector2(1500, 500));
        Player.Wait(2);
        // Dragging right stops at the left limit of -1.77.
        Assert.Equal(-1.77f, landscape.localPosition.x, 2);

        Player.Drag(new Vector2(1500, 500), new Vector2(500, 500));
        Player.Wait(2);
        float dragged = landscape.localPosition.x;
        // Dragging back leaves the landscape anywhere in this range, not at a fixed point.
        Assert.InRange(dragged, -14f, -9f);

        Press("buttonRight", 2);
        // The right arrow moves the landscape to the next landscape part.
        Assert.Equal(-Map.landscapeParts[1].localPosition.x, landscape.localPosition.x, 1);
        Press("buttonLeft", 2);
        Assert.Equal(-1.77f, landscape.localPosition.x, 2);

        // Ten more right presses stop at the right limit of -138.03. Exit then stores that scroll
        // in the profile.
        for (int i = 0; i < 10; i++) Press("buttonRight", 2);
        Assert.Equal(-138.03f, landscape.localPosition.x, 2);
        Press("buttonExit", 0.1f);
        Assert.Equal(-138.03f, Profile.scroll, 2);
        WaitForScene("Menu_standalone");
    }

    [Fact]
    public void AClickOnAnOpenLevelOpensItsLocationThroughLoadingAndAClosedOneDoesNot()
    {
        StartAtMap(0, S.Completed, S.Completed);
        Vector2 closed = ScreenOf(Map.levels[3]);
        Player.Click(closed.x, closed.y);
        Player.Wait(1);
        // With only two levels completed, level 3 is closed, so clicking it leaves loadLevel at
        // -1.
        Assert.Equal(-1, s_Game.loadLevel);

        Press("buttonRight", 0.35f);
        // The button named level_2 loads level index 1.
        Press("level_2", 0.1f);
        Assert.Equal(1, s_Game.loadLevel);
        // Map input is turned off while the level loads through the loading scene into location 0.
        Assert.False(Map.updateInput);
        WaitForScene("Loading_standalone");
        Assert.Equal(0, s_Game.loadLocation);
        Assert.Equal(1, s_ProfileSystem.LoadProfileData(s_ProfileSystem.lastProfile, false).lastLevel);
        Assert.Equal("Location_0_standalone", s_Loading.newScene);
        WaitForScene("Location_0_standalone");
    }

    [Fact]
    public void PlayOpensTheLastLevelAndTheCheatButtonShowsOnlyWithCheats()
    {
        StartAtMap(0, S.Completed, S.Completed, S.Completed);
        Assert.False(Map.buttonCheat_openLevels.gameObject.activeSelf);
        Press("buttonPlay", 0.1f);
        // With three levels completed, Play loads level 3 and records it as lastLevel.
        Assert.Equal(3, s_Game.loadLevel);
        Assert.Equal(3, Profile.lastLevel);

        // Turns cheats on and reloads the map, so the cheat button appears. Pressing it marks
        // levels as completed, up to at least index 50.
        s_Common.cheats = true;
        s_Loading.ChangeScene("Map_standalone", false);
        WaitForScene("Map_standalone");
        Player.Wait(2.5f);
        Press("buttonCheat", 0.1f);
        WaitForScene("Map_standalone");
        Player.Wait(0.5f);
        Assert.Equal(S.Completed, Map.levels[50].Status);
    }
}
