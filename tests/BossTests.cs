using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : LevelTest
{
    static s_Boss Boss => Level.sBoss;
    static float HpBar => s_GUI_game.instance.hpIndicator.filled.x;
    static bool Idle => s_Game.instance.sInputGame.doInput && !Boss.isMoving && !Cat.isMoving;

    static void WaitForCompleteResults()
    {
        WaitUntil(() => s_GUI_game.instance.sResults.gameObject.activeSelf, 15);
        Player.Wait(2);
        Assert.Contains("resultsTitle \"" + s_TextData.results_complete.text + "\"", Shown());
        Assert.False(Boss.gameObject.activeSelf);
    }

    /// <summary>The shortest path from the player over free cells (over candles too when there is
    /// no other way) to the nearest goal cell, which may hold anything; the player's cell left out.</summary>
    static (int x, int y)[] PathTo(System.Func<int, int, bool> goal) =>
        Search(goal, false) ?? Search(goal, true) ?? throw new Xunit.Sdk.XunitException("no path\n" + Board());

    static (int x, int y)[] Search(System.Func<int, int, bool> goal, bool overCandles)
    {
        var start = (Cat.pX, Cat.pY);
        var from = new Dictionary<(int, int), (int, int)> { [start] = start };
        var queue = new Queue<(int x, int y)>(new[] { start });
        while (queue.Count > 0)
        {
            var c = queue.Dequeue();
            if (c != start && goal(c.x, c.y))
            {
                var path = new List<(int, int)>();
                for (; c != start; c = from[c]) path.Insert(0, c);
                return path.ToArray();
            }
            if (c != start && !Free(c.x, c.y) && !(overCandles && Is(c.x, c.y, TObjectKind.Candle)))
                continue;
            foreach (TPoint d in F.dir)
            {
                var n = (x: c.x + d.X, y: c.y + d.Y);
                if (!from.ContainsKey(n) && Level.BlockCreatedAndVisible(n.x, n.y) && Level.Map[n.x, n.y].CanMoveThere())
                {
                    from[n] = c;
                    queue.Enqueue(n);
                }
            }
        }
        return null;
    }

    static bool Free(int x, int y) => Level.BlockIsEmpty(new TPoint(x, y)) && !Level.ObjectCreatedAndVisible(x, y) && !Level.BossIsOnThisBlock(x, y, true);

    static bool Is(int x, int y, TObjectKind kind) => Level.ObjectCreatedAndVisible(x, y) && Level.Objects[x, y].objectKind == kind;

    /// <summary>The board as rows of cells: C player, B boss, # closed, digit object kind, s small
    /// object, e enemy, . free.</summary>
    static string Board() => string.Join("\n", Enumerable.Range(0, 9).Select(x => string.Concat(Enumerable.Range(0, 10).Select(y =>
        !Level.Map[x, y].gameObject.activeSelf ? ' ' : (Cat.pX, Cat.pY) == (x, y) ? 'C' : Level.BossIsOnThisBlock(x, y, true) ? 'B'
        : !Level.Map[x, y].CanMoveThere() ? '#' : Level.ObjectCreatedAndVisible(x, y) ? (Level.Objects[x, y].sizeStatus == TSizeStatus.Small ? 's' : (char)('0' + (int)Level.Objects[x, y].objectKind))
        : Level.EnemyCreatedAndVisible(x, y) ? 'e' : '.'))));

    static (int x, int y)[] PathTo(int x, int y) => PathTo((a, b) => (a, b) == (x, y));

    /// <summary>The first hit on the skull or the jelly: it jumps onto the ringed cell (2,2),
    /// crushing the ring, and what it grows round itself is checked.</summary>
    static void HitAndWatchTheJump()
    {
        Assert.True(s_GUI_game.instance.hpIndicator.gameObject.activeSelf);
        Assert.DoesNotContain("taskProgress", Shown());
        Walk((4, 5), (4, 6));
        Assert.Equal(0.5f, HpBar);
        WaitUntil(() => Boss.pX == 2 && Idle);
        Assert.Equal((2, 2), (Boss.pX, Boss.pY));
    }

    /// <summary>A berserk path cuts through what grew round it to the finishing blows.</summary>
    static void FinishItOff()
    {
        Player.Press("booster_Berserk");
        Walk((3, 6), (2, 6), (2, 5), (2, 4), (2, 3), (2, 2));
        Assert.Equal(0f, HpBar);
        WaitForCompleteResults();
    }

    [Fact]
    public void TheSkullJumpsAwayWhenHitAndGrowsArmoredRootsThenDiesUnderTheFinishingBlows()
    {
        StartLevel(20);
        HitAndWatchTheJump();
        Assert.All(F.dir8, d => Assert.Equal(1, Level.Enemies[2 + d.X, 2 + d.Y].Armor));
        FinishItOff();
    }

    [Fact]
    public void TheJellyJumpsAwayWhenHitAndSetsDishesRoundItThenDiesUnderTheFinishingBlows()
    {
        StartLevel(42);
        HitAndWatchTheJump();
        Assert.All(F.dir, d => Assert.Equal(TObjectKind.Dish, Level.Objects[2 + d.X, 2 + d.Y].objectKind));
        Assert.All(F.dir8.Except(F.dir), d => Assert.False(Level.EnemyCreatedAndVisible(2 + d.X, 2 + d.Y)));
        FinishItOff();
    }

    [Fact]
    public void TheCandleRaisesTentaclesShootsDownItsColumnAndFallsToTwoDynamites()
    {
        StartLevel(64);
        System.Func<bool> idle = () => Idle && Level.flyingCandles == 0 && Level.flyingDynamites == 0 && Object.FindObjectOfType<s_bossBullet>() == null;
        WaitUntil(idle);
        Assert.Equal(0, Level.Map[7, 1].kind);
        Assert.Equal(0, Level.Map[7, 8].kind);
        Assert.InRange(Level.GetObjectsCount(TObjectKind.Candle), 1, 3);

        // A move into its column draws its shot.
        int health = Cat.health;
        Walk(PathTo((x, y) => y == Boss.pY && x > 4 && Free(x, y)));
        WaitUntil(idle);
        Assert.Equal(health - 1, Cat.health);

        // A dynamite thrown up at it from below hits it, twice.
        for (int hp = 1; hp >= 0; hp--)
        {
            Walk(PathTo((x, y) => Is(x, y, TObjectKind.Dynamite) && Level.BossIsOnThisBlock(1, y, true)));
            WaitUntil(() => hp > 0 ? idle() : !Boss.gameObject.activeSelf);
            Assert.Equal(hp / 2f, HpBar);
        }
        WaitForCompleteResults();
        Assert.Equal(2, Cat.killedTentacles);
    }

    [Fact]
    public void TheMechStrikesThePlayerItReachesAndFallsToTwoFirecrabsKilledBesideIt()
    {
        StartLevel(86);
        int health = Cat.health;
        Walk((4, 3));
        Assert.Equal(0.5f, HpBar);
        WaitUntil(() => Idle);
        Assert.Equal(health - 1, Cat.health);
        Assert.Equal((4, 8), (Cat.pX, Cat.pY));

        // Out of its reach it makes firecrabs; one killed beside the player finishes it.
        Walk((5, 8));
        WaitUntil(() => Idle && Level.GetObjectsCount(TObjectKind.Firecrab) == 3 && Enumerable.Range(0, 9)
            .All(x => Enumerable.Range(0, 10).All(y => !Level.ObjectCreatedAndVisible(x, y) || Level.Objects[x, y].sizeStatus == TSizeStatus.Big)));
        Walk(PathTo((x, y) => Free(x, y) && F.dir.Any(d => Is(x + d.X, y + d.Y, TObjectKind.Firecrab))));
        Assert.Equal(0f, HpBar);

        // Its explosion's leftward wave only ever comes nearer its end.
        s_bossExplosion explosion = null;
        WaitUntil(() => (explosion = Object.FindObjectOfType<s_bossExplosion>()) != null && explosion.waveTr_1.gameObject.activeSelf);
        Vector3 end = Level.Map[1, 5].transform.position;
        for (float last = float.MaxValue, d, i = 0; (d = (explosion.waveTr_1.position - end).magnitude) > 0.01f && i < 600; last = d, i++)
        {
            Assert.True(d <= last + 1e-4f);
            Engine.Frame();
        }
        WaitForCompleteResults();
    }

    [Fact]
    public void TheCloudStrikesThePlayerBelowAndFallsToMagnetsToBeHitTwice()
    {
        StartLevel(108);
        int health = Cat.health;
        Walk((5, 5), (4, 5), (3, 5));
        Assert.True(Boss.inAir);
        WaitUntil(() => Idle);
        Assert.Equal(health - 1, Cat.health);

        // A magnet the player breaks flies at it and brings it down to be hit; then it goes up.
        (int x, int y)[] magnets = { (5, 2), (5, 8) };
        for (int hp = 1; hp >= 0; hp--)
        {
            Walk(PathTo(magnets[hp].x, magnets[hp].y));
            WaitUntil(() => Idle && !Boss.inAir);
            Walk(PathTo((x, y) => Level.BossIsOnThisBlock(x, y, true)));
            Assert.Equal(hp / 2f, HpBar);
            WaitUntil(() => hp == 0 || Idle && Boss.inAir);
        }
        WaitForCompleteResults();
    }
}
