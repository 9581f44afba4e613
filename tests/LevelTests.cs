/*
 * Drives level scenes through simulated input and checks the board, the player piece, kill counts,
 * task texts, results and saved profile data against fixed values. Each test starts from a
 * base-class helper (StartAtMap or StartLevel), acts through Player presses, clicks, waits and
 * walks, then reads the live objects Level, Cat and s_Game.instance. The board is scanned as a 9
 * by 10 grid of cells. Many asserts depend on the waits before them, because the intro, the moves
 * and the results panel are timed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : LevelTest
{
    [Fact]
    public void ALevelBuildsItsBoardThenShowsTheTaskAfterTheIntro()
    {
        // Starts on the map at index 0 and opens the first level through its map button.
        StartAtMap(0);
        Player.Press("level_1");
        WaitForScene("Location_0_standalone");
        // After only 0.1 s the intro is still running, so the board checks below see the level
        // mid-intro.
        Player.Wait(0.1f);
        Assert.True(s_Game.instance.isAnimating);
        // The built board has some cells switched off, such as (0,4) and (4,9), while the player's
        // cell (4,4) is active.
        Assert.False(Level.Map[0, 4].gameObject.activeSelf);
        Assert.False(Level.Map[4, 9].gameObject.activeSelf);
        Assert.True(Level.Map[4, 4].gameObject.activeSelf);
        // SelectMany runs x in the outer loop and y in the inner one, so the expected triples must
        // be in x-then-y order. For example, (2,2,2) comes before (3,6,0). Each triple holds the
        // cell and the enemy's kind.
        Assert.Equal(new[] { (2, 2, 2), (3, 6, 0), (3, 7, 0), (5, 5, 1), (5, 6, 0), (6, 5, 1) },
            Enumerable.Range(0, 9).SelectMany(x => Enumerable.Range(0, 10).Select(y => (x, y)))
                .Where(p => Level.EnemyCreatedAndVisible(p.x, p.y)).Select(p => (p.x, p.y, Level.Enemies[p.x, p.y].kind)));
        // The player starts on cell (4,4) and stands at that cell's world position.
        Assert.Equal((4, 4), (Cat.pX, Cat.pY));
        Assert.Equal(Level.Map[4, 4].transform.position, Cat.transform.position);

        // Another 3.5 s, 3.6 s in all, lets the intro finish before the task panel is read.
        Player.Wait(3.5f);
        Assert.False(s_Game.instance.isAnimating);
        string shown = Shown();
        Assert.Contains("taskLevel \"Уровень 1\"", shown);
        Assert.Contains("taskMain \"Победить: помидорки — 3\"", shown);
        // Input stays off while the task panel is shown. A click, then one second, hands input
        // back.
        Assert.False(s_Game.instance.sInputGame.doInput);
        Player.Click(960, 540);
        Player.Wait(1);
        Assert.True(s_Game.instance.sInputGame.doInput);
    }

    [Fact]
    public void APathDraggedFromThePlayerMovesItAndMatchesGroupsWhichDieAndScore()
    {
        StartLevel(0);
        // Walks two steps down the column from the start cell (4,4).
        Walk((4, 5), (4, 6));

        Assert.Equal((4, 6), (Cat.pX, Cat.pY));
        // Kills are counted per kind. Kind 0 has 3, from (3,6), (3,7) and (5,6). Kind 1 has 2,
        // from (5,5) and (6,5). Kind 2 has 0, because the enemy at (2,2) is left standing.
        Assert.Equal(new[] { 3, 2, 0 }, Cat.killedEnemies);
        Assert.False(Level.EnemyCreatedAndVisible(5, 5));
        Assert.True(Level.EnemyCreatedAndVisible(2, 2));
        // The level score is the five kills times the per-kill constant.
        Assert.Equal(5 * s_Const.killEnemy_score, Cat.levelScore);
        Assert.Contains("taskProgress \"3/3\"", Shown());
    }
}

public class LevelFlowTests : LevelTest
{
    /// <summary>
    /// Counts visible enemies of one size that are not growing, so an enemy still growing is
    /// counted under no size.
    /// </summary>
    static int EnemiesCount(TSizeStatus size) => Enumerable.Range(0, 9).SelectMany(x => Enumerable.Range(0, 10).Select(y => (x, y)))
        .Count(p => Level.EnemyCreatedAndVisible(p.x, p.y) && Level.Enemies[p.x, p.y].sizeStatus == size && !Level.Enemies[p.x, p.y].isGrowing);

    [Fact]
    public void NewEnemiesAppearAndGrowAfterEachMoveAndInputReturnsWhenAllHasStopped()
    {
        // At the start of level index 2, more than five enemies are small and none are big or
        // None.
        StartLevel(2);
        int small = EnemiesCount(TSizeStatus.Small);
        Assert.True(small > 5);
        Assert.Equal(0, EnemiesCount(TSizeStatus.Big) + EnemiesCount(TSizeStatus.None));

        // Takes the step to (4,5) unless an enemy stands there, and to (4,3) otherwise.
        TPoint to = Level.EnemyCreatedAndVisible(4, 5) ? new TPoint(4, 3) : new TPoint(4, 5);
        Walk((to.X, to.Y));
        // Waits for input to come back, then one more second, so that appearing and growing have
        // settled.
        WaitUntil(() => s_Game.instance.sInputGame.doInput);
        Player.Wait(1);
        // Nearly all of the first small enemies are now big. One fewer is tolerated.
        Assert.True(EnemiesCount(TSizeStatus.Big) >= small - 1);
        // New small enemies have appeared alongside them.
        Assert.True(EnemiesCount(TSizeStatus.Small) > 0);
    }

    [Fact]
    public void WithTheAlternativeControlTapsBuildThePathATapOnItsLastCellTakesItBackAndStartMoves()
    {
        // The callback turns on the alternative control before the level starts, so the start
        // button is already shown.
        StartLevel(0, () => s_ProfileSystem.altControl = true);
        Assert.True(s_GUI_game.instance.buttonStart.gameObject.activeSelf);
        Player.Press(Cell(4, 5));
        Player.Press(Cell(4, 6));
        // The built path includes the player's start cell (4,4), followed by the two tapped cells.
        Assert.Equal(new[] { new TPoint(4, 4), new TPoint(4, 5), new TPoint(4, 6) }, s_Game.instance.movePath.Path);
        // Tapping the path's last cell again removes it, so three cells become two.
        Player.Press(Cell(4, 6));
        Assert.Equal(2, s_Game.instance.movePath.Path.Count);
        // Tapping (4,6) once more adds it back, which enables the start button.
        Player.Press(Cell(4, 6));
        Assert.False(s_GUI_game.instance.buttonStart.Disabled);
        Player.Press("buttonStart");
        // One frame lets the move begin. Without it, the wait below could find isMoving still
        // false and pass at once.
        Player.Frames(1);
        WaitUntil(() => !Cat.isMoving);
        Assert.Equal((4, 6), (Cat.pX, Cat.pY));
        Assert.Equal(3, Cat.killedEnemies[0]);
    }

    [Fact]
    public void ACompletedTaskEndsInTheResultsAndTheProfileWithTheNextLevelReplayAndMap()
    {
        StartLevel(0, () =>
        {
            // Marks levels 1 to 14 as Heart in the profile before the level loads.
            for (int i = 1; i <= 14; i++) Profile.levels[i] = (int)TLevelStatus.Heart;
        });
        Walk((4, 5), (4, 6));
        // Waits up to 15 for the results panel, then 2 s for its texts to fill in.
        WaitUntil(() => s_GUI_game.instance.sResults.gameObject.activeSelf, 15);
        Player.Wait(2);

        string shown = Shown();
        Assert.Contains("resultsTitle \"" + s_TextData.results_complete.text + "\"", shown);
        Assert.Contains("score \"125\"", shown);
        Assert.Contains("kills \"5\"", shown);
        // Reads the saved profile file back instead of the in-memory Profile, so the checks below
        // prove the data was written.
        SaveData saved = s_ProfileSystem.LoadProfileData(s_ProfileSystem.lastProfile, false);
        Assert.Equal((int)TLevelStatus.Heart, saved.levels[0]);
        Assert.Equal(5, saved.killedEnemies[0]);
        Assert.Equal(1, saved.awards[0]);
        // A NewAward object is in the scene, and the pause button is disabled while the results
        // are shown.
        Assert.NotNull(Engine.SceneObjects.FirstOrDefault(g => g.name == "NewAward"));
        Assert.True(s_Pause.instance.btnPause.Disabled);

        Player.Wait(3);
        Player.Press("buttonReplay");
        WaitForScene("Location_0_standalone");
        Assert.Equal(0, s_Game.loadLevel);
        // Waits out the replayed intro and dismisses the task panel with a click, as in the first
        // test, before walking again.
        Player.Wait(4.5f);
        Player.Click(960, 540);
        Player.Wait(1);
        Walk((4, 5), (4, 6));
        WaitUntil(() => s_GUI_game.instance.sResults.gameObject.activeSelf, 15);
        Player.Wait(2);
        Player.Press("buttonNext");
        WaitForScene("Location_0_standalone");
        Assert.Equal(1, s_Game.loadLevel);
        // Next loads level index 1 and also stores it as the saved lastLevel.
        Assert.Equal(1, s_ProfileSystem.LoadProfileData(s_ProfileSystem.lastProfile, false).lastLevel);
    }

    [Fact]
    public void TheResultsMapButtonReturnsToTheMap()
    {
        StartLevel(0);
        Walk((4, 5), (4, 6));
        WaitUntil(() => s_GUI_game.instance.sResults.gameObject.activeSelf, 15);
        Player.Wait(2);
        Player.Press("buttonMap");
        WaitForScene("Map_standalone");
    }

    [Fact]
    public void OnTheFinalLevelNextGoesOnceToTheCreditsInTheMenu()
    {
        // Takes the last level index, whose scene is Location_4_standalone.
        int last = Levels.Count - 1;
        StartLevel(last);
        Assert.Equal("Location_4_standalone", Engine.ActiveScene);
        Walk((4, 5), (4, 6));
        WaitUntil(() => s_GUI_game.instance.sResults.gameObject.activeSelf, 15);
        Player.Wait(2);
        // On the last level, Next carries the final caption and the Map button is hidden.
        Assert.Contains("buttonNext \"" + s_TextData.results_buttonFinal.text + "\"", Shown());
        Assert.False(s_GUI_game.instance.sResults.btnMap.gameObject.activeSelf);
        Player.Press("buttonNext");
        // Next leads to the menu with the credits open and sets exitToCreditsWasMade in the saved
        // profile.
        WaitForScene("Menu_standalone");
        Player.Wait(1);
        Assert.True(s_MainMenu.instance.sCredits.gameObject.activeSelf);
        Assert.True(s_ProfileSystem.LoadProfileData(s_ProfileSystem.lastProfile, false).exitToCreditsWasMade);
    }

    [Fact]
    public void AngryEnemiesAttackThePlayerUntilItDiesAndTheResultsShowTheFailure()
    {
        // Sets difficulty 2 before level index 1 starts, and the player begins with 3 health.
        StartLevel(1, () => Profile.difficulty = 2);
        Assert.Equal(3, Cat.health);
        Walk((4, 3), (4, 2));
        WaitUntil(() => s_Game.instance.sInputGame.doInput);
        // After the first walk, the enemies at (3,6), (5,7) and (3,8) are angry.
        Assert.True(Level.Enemies[3, 6].Angry && Level.Enemies[5, 7].Angry && Level.Enemies[3, 8].Angry);

        // Drags a path down the column past the angry enemies, and the player's health reaches 0.
        Drag((4, 3), (4, 4), (4, 5), (4, 6), (4, 7), (4, 8));
        WaitUntil(() => s_GUI_game.instance.sResults.gameObject.activeSelf, 15);
        Player.Wait(2);
        Assert.Equal(0, Cat.health);
        Assert.Contains("resultsTitle \"" + s_TextData.results_fail.text + "\"", Shown());
        Assert.Contains("hpValue \"0\"", Shown());
        // On a failure the Play button is hidden in the results.
        Assert.False(s_GUI_game.instance.sResults.btnPlay.gameObject.activeSelf);
        SaveData saved = s_ProfileSystem.LoadProfileData(s_ProfileSystem.lastProfile, false);
        Assert.Equal(1, saved.catWasKilled);
        // The saved profile records one death and leaves level 1's status at 0.
        Assert.Equal(0, saved.levels[1]);
    }
}
