using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : LevelTest
{
    static s_Boss Boss => Level.sBoss;
    static float HpBar => s_GUI_game.instance.hpIndicator.filled.x;

    static void WaitForCompleteResults()
    {
        WaitUntil(() => s_GUI_game.instance.sResults.gameObject.activeSelf, 15);
        Player.Wait(2);
        Assert.Contains("resultsTitle \"" + s_TextData.results_complete.text + "\"", Shown());
    }

    [Fact]
    public void TheSkullJumpsAwayWhenHitAndGrowsRootsThenDiesUnderTheFinishingBlowsIntoTheResults()
    {
        StartLevel(20);
        Assert.True(s_GUI_game.instance.hpIndicator.gameObject.activeSelf);
        Assert.DoesNotContain("taskProgress", Shown());
        Walk((4, 5), (4, 6));
        Assert.Equal(0.5f, HpBar);

        // It lands on the most crowded cell, crushes the ring there and grows armored roots.
        WaitUntil(() => Boss.pX == 2 && !Boss.isMoving);
        Assert.Equal((2, 2), (Boss.pX, Boss.pY));
        Assert.All(F.dir8, d => Assert.Equal(1, Level.Enemies[2 + d.X, 2 + d.Y].Armor));

        // A berserk path cuts through the roots to the second hit.
        WaitUntil(() => s_Game.instance.sInputGame.doInput);
        Player.Press("booster_Berserk");
        Walk((3, 6), (2, 6), (2, 5), (2, 4), (2, 3), (2, 2));
        Assert.Equal(0f, HpBar);
        WaitForCompleteResults();
        Assert.False(Boss.gameObject.activeSelf);
    }
}
