using UnityEngine;
using Xunit;

public class PauseTests : LevelTest
{
    [Fact]
    public void PauseFreezesAMoveUnderItsPanelAndContinueResumesIt()
    {
        StartLevel(0);
        Drag((4, 5), (4, 6));
        Player.Frames(5);
        Press("buttonPause");
        Vector3 at = Cat.transform.position;
        Assert.Contains("pauseContinue \"Продолжить\"", Shown());
        Player.Wait(2);
        Assert.True(Cat.isMoving);
        Assert.Equal(at, Cat.transform.position);

        Press("pauseContinue");
        Assert.DoesNotContain("pauseContinue", Shown());
        WaitUntil(() => !Cat.isMoving);
        Assert.Equal((4, 6), (Cat.pX, Cat.pY));
        Assert.Equal(new[] { 3, 2, 0 }, Cat.killedEnemies);
    }

    [Fact]
    public void MapAsksFirstNoKeepsThePauseAndYesLeavesForTheMapUnpaused()
    {
        StartLevel(0);
        Press("buttonPause");
        Press("pauseMap");
        Assert.Contains("Выйти на карту?", Shown());
        Press("button1");
        Assert.True(s_Common.Paused);
        Assert.Contains("pauseMap", Shown());

        Press("pauseMap");
        Press("button0", 0.1f);
        WaitForScene("Map_standalone");
        Assert.False(s_Common.Paused);
        Assert.Equal(1f, Time.timeScale);
    }
}
