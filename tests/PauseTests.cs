/*
 * Checks the pause panel during a level: freezing a move in progress, leaving for the map after a
 * confirmation, and options opened over the pause. The tests act through the LevelTest helpers and
 * read Cat, s_Common.Paused, Time.timeScale and PlayerPrefs to see what each button did.
 */
using UnityEngine;
using Xunit;

public class PauseTests : LevelTest
{
    [Fact]
    public void PauseFreezesAMoveUnderItsPanelAndContinueResumesIt()
    {
        StartLevel(0);
        Drag((4, 5), (4, 6));
        // Five frames let the move start before pausing.
        Player.Frames(5);
        Press("buttonPause");
        Vector3 at = Cat.transform.position;
        Assert.Contains("pauseContinue \"Продолжить\"", Shown());
        // Two seconds pass under the pause, yet the player keeps its position and stays marked as
        // moving.
        Player.Wait(2);
        Assert.True(Cat.isMoving);
        Assert.Equal(at, Cat.transform.position);

        Press("pauseContinue");
        Assert.DoesNotContain("pauseContinue", Shown());
        WaitUntil(() => !Cat.isMoving);
        Assert.Equal((4, 6), (Cat.pX, Cat.pY));
        // After Continue, the move finishes with the same kills as an unpaused one.
        Assert.Equal(new[] { 3, 2, 0 }, Cat.killedEnemies);
    }

    [Fact]
    public void MapAsksFirstNoKeepsThePauseAndYesLeavesForTheMapUnpaused()
    {
        StartLevel(0);
        Press("buttonPause");
        Press("pauseMap");
        Assert.Contains("Выйти на карту?", Shown());
        // Answering no keeps the game paused with the panel shown.
        Press("button1");
        Assert.True(s_Common.Paused);
        Assert.Contains("pauseMap", Shown());

        Press("pauseMap");
        Press("button0", 0.1f);
        WaitForScene("Map_standalone");
        // Leaving for the map clears the pause and restores a time scale of 1.
        Assert.False(s_Common.Paused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void OptionsOverThePauseShowTheStartButtonAtOnceStoreOnApplyAndGiveThePauseItsInputBack()
    {
        StartLevel(0);
        GameObject start = s_GUI_game.GetInstance().buttonStart.gameObject;
        Press("buttonPause");
        Assert.Contains("pauseOptions \"Настройки\"", Shown());
        Press("pauseOptions");
        s_Options options = Find<s_Options>();
        Assert.Contains("control \"" + s_TextData.options_control.text + "\"", Shown());
        Assert.False(options.checkControl.checkedObj.activeSelf);
        // Each toggle shows or hides the start button at once, before anything is applied.
        Press("checkControl", 0.3f);
        Assert.True(start.activeSelf);
        Press("checkControl", 0.3f);
        Assert.False(start.activeSelf);

        // A third toggle followed by Apply stores altControl as 1.
        Press("checkControl", 0.3f);
        Press("buttonApply");
        Assert.Equal(1, PlayerPrefs.GetInt("altControl", 0));
        Press("pauseOptions");
        Assert.True(options.checkControl.checkedObj.activeSelf);
        // Cancel closes the options and gives the pause panel back. A click at (100,100) also
        // closes them.
        Player.Key("Cancel");
        Player.Wait(1);
        Assert.Contains("pauseContinue", Shown());
        Press("pauseOptions");
        Player.Click(100, 100);
        Player.Wait(1);
        Assert.False(options.gameObject.activeSelf);
        Press("pauseMap");
        Assert.Contains("Выйти на карту?", Shown());
        Press("button1");
        Press("pauseContinue");
        Assert.False(s_Common.Paused);
    }
}
