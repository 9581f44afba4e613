/*
 * Drives levels that each show one family of elements (objects, blocks, enemies and boosters) and
 * checks their effects on the board, on the player's counters and on the HP and task texts that
 * are shown. Each test starts a level by its index, then walks or drags a path. It waits with
 * Settle or WaitForResults before asserting, because the effects play out over frames after the
 * move. ElementTest supplies shared shortcuts for cells and for the texts that Shown() reports as
 * a name and a quoted value.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level elements in play, each family in the levels made for it (map levels 4 to 9).</summary>
public abstract class ElementTest : LevelTest
{
    protected static bool Obj(int x, int y) => Level.ObjectCreatedAndVisible(x, y);
    protected static bool En(int x, int y) => Level.EnemyCreatedAndVisible(x, y);
    protected static s_Block Block(int x, int y) => Level.Map[x, y];
    /// <summary>Waits for input to come back and the shaken board to rest, as a player would.</summary>
    protected static void Settle()
    {
        WaitUntil(() => s_Game.instance.sInputGame.doInput);
        Player.Wait(1);
    }
    /// <summary>
    /// Results can take up to 15 seconds of play to appear after the last move.
    /// </summary>
    protected static void WaitForResults() => WaitUntil(() => s_GUI_game.instance.sResults.gameObject.activeSelf, 15);
    /// <summary>
    /// Matches the HP text as Shown() reports it; for example, hp 4 looks for hpValue "4".
    /// </summary>
    protected static void ShowsHp(int hp) => Assert.Contains("hpValue \"" + hp + "\"", Shown());
    protected static void ShowsTask(string progress) => Assert.Contains("taskProgress \"" + progress + "\"", Shown());
}

public class ObjectTests : ElementTest
{
    /// <summary>
    /// Level indices passed to StartLevel, one board for each group of object tests.
    /// </summary>
    const int Reach = 3, Pass = 4, Act = 5;

    [Fact]
    public void ABoxAtThePathsEndIsBrokenAndCountsForTheBoxesTask()
    {
        StartLevel(Reach);
        Walk((4, 5), (4, 6));
        Assert.Equal((4, 6), (Cat.pX, Cat.pY));
        Assert.False(Obj(4, 6));
        Assert.Equal(1, Cat.destroyedBoxes);
        // The score equals the score for one box, so the move scored nothing else.
        Assert.Equal(s_Const.killBox_score, Cat.levelScore);
        WaitForResults();
        Player.Wait(2);
        ShowsTask("1/1");
        Assert.Contains("resultsTitle \"" + s_TextData.results_complete.text + "\"", Shown());
    }

    [Fact]
    public void AMagnetAndABoilerAtThePathsEndAreBrokenTheBoilerCounts()
    {
        StartLevel(Reach);
        Walk((3, 4));
        Settle();
        Assert.Equal((3, 4), (Cat.pX, Cat.pY));
        Assert.False(Obj(3, 4));
        // Breaking the magnet angers the boiler at (6,4) before the player reaches it.
        Assert.True(Level.Objects[6, 4].Angry);

        Walk((4, 4), (5, 4), (6, 4));
        Settle();
        Assert.Equal((6, 4), (Cat.pX, Cat.pY));
        Assert.False(Obj(6, 4));
        Assert.Equal(1, Cat.destroyedBoilers);
        Assert.True(Obj(5, 5) && Obj(4, 6));
    }

    [Fact]
    public void ADynamitePickedOnTheWayFliesUpItsColumnToTheTentaclesAndBlowsThemUp()
    {
        StartLevel(Reach);
        Walk((4, 3), (4, 2));
        Assert.False(Obj(4, 3));
        Assert.Equal(1, Level.flyingDynamites);
        // Input is held back while the dynamite flies and comes back only after Settle.
        Assert.False(s_Game.instance.sInputGame.doInput);
        Settle();
        // The tentacles from (2,1) to (2,3) are blown up, which leaves kind-1 blocks there, with
        // (2,2) a trapdoor.
        Assert.Equal(new[] { 1, 1, 1 }, Enumerable.Range(1, 3).Select(y => Block(2, y).kind));
        Assert.Equal(TBlockKind.Trapdoor, Block(2, 2).blockKind);
        Assert.Equal(3, Cat.killedTentacles);
        Assert.False(En(1, 3));
    }

    [Fact]
    public void ACandleOnThePathExplodesHurtingThePlayerAndTheEnemiesAround()
    {
        StartLevel(Reach);
        int hp = Cat.health;
        Walk((5, 4), (5, 5));
        Settle();
        Assert.False(Obj(5, 5));
        Assert.False(En(6, 6));
        Assert.True(Obj(4, 6));
        // The explosion costs exactly one HP and spares the object at (4,6).
        ShowsHp(hp - 1);
    }

    [Fact]
    public void ATeleportAtThePathsEndTakesThePlayerIntoTheCrowdWhichItClears()
    {
        StartLevel(Reach);
        Walk((4, 5), (3, 5));
        Settle();
        // The teleport at (3,5) moves the player to (2,7), and the player's transform must sit on
        // that cell too, not only its coordinates.
        Assert.Equal((2, 7), (Cat.pX, Cat.pY));
        Assert.Equal(Block(2, 7).transform.position, Cat.transform.position);
        // The landing cell and its four neighbours are cleared of enemies.
        Assert.False(En(2, 7) || En(1, 7) || En(3, 7) || En(2, 6) || En(2, 8));
        Assert.True(Obj(3, 5));
        Assert.Equal(1, Cat.teleportsVisited);
    }

    [Fact]
    public void PassingBesideActiniaDishRobotAndFirecrabsBreaksThemAnArmoredOneTakesTwo()
    {
        StartLevel(Pass);
        Walk((4, 5), (4, 6), (4, 7), (4, 8));
        Settle();
        Assert.False(Obj(3, 5) || Obj(5, 6) || Obj(3, 6) || Obj(5, 7));
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Cat.killedActinies, Cat.destroyedDishes, Cat.killedRobots, Cat.killedFirecrabs });
        Assert.True(En(5, 6));
        Assert.True(Obj(3, 8));
        // The first pass only strips the armor from the object at (3,8); the second pass, from
        // (3,7), breaks it and completes the task.
        Assert.Equal(0, Level.Objects[3, 8].armor);
        ShowsTask("1/2");

        Walk((4, 7), (3, 7));
        WaitForResults();
        Assert.False(Obj(3, 8));
        ShowsTask("2/2");
    }

    [Fact]
    public void ObjectsActOnTheirCountersPoisonFireWalkingFirecrabsExplodingCandlesAndLightning()
    {
        StartLevel(Act);
        int hp = Cat.health;
        Walk((5, 4));
        Settle();
        s_Object actinia = Level.Objects[3, 5];
        Assert.True(actinia.Angry && actinia.poisonCloud.activeSelf);
        Assert.True(Level.Objects[2, 7].Angry);
        ShowsHp(hp);

        Walk((4, 4));
        Settle();
        ShowsHp(hp - 1);
        // Exactly one of the four cells beside (2,7) has been set burning.
        Assert.Single(new[] { (1, 7), (3, 7), (2, 6), (2, 8) }, c => Block(c.Item1, c.Item2).blockKind == TBlockKind.Fire);
        Assert.Equal(TBlockKind.Fire, Block(6, 7).blockKind);
        Assert.False(Obj(6, 7));
        // The firecrab at (6,7) has left fire on its old cell and walked to exactly one of its
        // neighbours.
        Assert.Single(new[] { (5, 7), (7, 7), (6, 6), (6, 8) }, c => Obj(c.Item1, c.Item2) && Level.Objects[c.Item1, c.Item2].objectKind == TObjectKind.Firecrab);
        Assert.True(Level.Objects[3, 3].Angry);

        Walk((5, 4));
        Settle();
        Assert.False(Obj(6, 3) || En(7, 3));
        ShowsHp(hp - 2);

        Walk((4, 4));
        Settle();
        // This turn costs two HP at once, after which the object at (3,3) is no longer angry.
        ShowsHp(hp - 4);
        Assert.False(Level.Objects[3, 3].Angry);
    }

    [Fact]
    public void APoisonWithNoAttackAndACandleWithNoExplosionStillGiveTheInputBack()
    {
        StartLevel(Act);
        Assert.Equal(TObjectKind.Candle, Level.Objects[6, 3].objectKind);
        // The poison gets a bare GameObject as its attack and the candle gets no explosion; the
        // turns must still end with expCoroutineObjects back at 0.
        Level.Objects[3, 5].attackObject = new GameObject("attack");
        Level.Objects[6, 3].pExplosion = null;
        Walk((5, 4));
        Settle();
        Walk((4, 4));
        Settle();
        Walk((5, 4));
        Settle();
        Assert.Equal(0, Level.expCoroutineObjects);
    }
}

public class BlockTests : ElementTest
{
    const int Blocks = 6;

    [Fact]
    public void GroundIsChessSortedAndObstaclesAndTentaclesStopThePathWhereTrapdoorFloorDoesNot()
    {
        StartLevel(Blocks);
        // Inner cells with x from 1 to 7 and y from 1 to 8 that are plain ground; requiring more
        // than 40 keeps the chess check from being vacuous.
        var ground = Enumerable.Range(1, 7).SelectMany(x => Enumerable.Range(1, 8).Select(y => (x, y))).Where(c => Block(c.x, c.y).blockKind == TBlockKind.Default).ToList();
        Assert.True(ground.Count > 40);
        // Chess sorting makes kind equal to (x+y)%2, so (1,1) has kind 0 and (1,2) has kind 1.
        Assert.All(ground, c => Assert.Equal((c.x + c.y) % 2, Block(c.x, c.y).kind));

        Drag((3, 4));
        // A drag onto the obstacle at (3,4) leaves the player on (4,4).
        Assert.Equal((4, 4), (Cat.pX, Cat.pY));
        Walk((4, 3), (4, 2));
        // The path is cut before (4,2), so the player ends on (4,3).
        Assert.Equal((4, 3), (Cat.pX, Cat.pY));
    }

    [Fact]
    public void MutationGroundTakesTwoStepsBurningGroundHurtsAndGoesWithItsEnemyIceBreaks()
    {
        StartLevel(Blocks);
        int hp = Cat.health;
        Walk((5, 4), (6, 4));
        Settle();
        // One step leaves the mutation ground at (5,4) worn down to kind 0; the second step over
        // it, on the way back, destroys it and raises the count to 2.
        Assert.Equal((TBlockKind.Mutation, 0), (Block(5, 4).blockKind, Block(5, 4).kind));
        Assert.Equal(TBlockKind.Default, Block(6, 4).blockKind);
        Assert.Equal(1, Cat.destroyedMutationGrounds);

        Walk((5, 4), (4, 4), (4, 5), (4, 6));
        Settle();
        ShowsHp(hp - 1);
        Assert.Equal(2, Cat.destroyedMutationGrounds);
        Assert.Equal(TBlockKind.Fire, Block(4, 5).blockKind);
        // Killing the enemies beside (4,6) also clears the burning ground under (5,6), which
        // counts once.
        Assert.False(En(5, 6) || En(3, 6) || En(3, 7));
        Assert.Equal(TBlockKind.Default, Block(5, 6).blockKind);
        Assert.Equal(1, Cat.destroyedBurningGrounds);

        Walk((4, 5), (4, 4), (4, 3), (5, 3));
        // Crossing the ice at (5,3) breaks it into plain ground and completes the task.
        Assert.Equal(TBlockKind.Default, Block(5, 3).blockKind);
        Assert.Equal(1, Cat.destroyedIceGrounds);
        WaitForResults();
        ShowsTask("1/1");
    }
}

public class EnemyTests : ElementTest
{
    const int Night = 7;

    [Fact]
    public void AMatchTakesTheArmorOffEnemiesAndTheNextKillsThem()
    {
        StartLevel(Night);
        // An armored enemy shows its armor model in place of its idle one.
        Assert.True(Level.Enemies[3, 6].armorObject.activeSelf && !Level.Enemies[3, 6].idleObject.activeSelf);
        Walk((4, 5), (4, 6));
        Settle();
        Assert.True(En(3, 6) && En(3, 7));
        Assert.Equal(0, Level.Enemies[3, 6].Armor);
        Assert.True(Level.Enemies[3, 6].idleObject.activeSelf && !Level.Enemies[3, 6].armorObject.activeSelf);
        Assert.False(En(5, 6));
        // Two enemies of kind 0 lost their armor on this move.
        Assert.Equal(2, Cat.unarmoredEnemies[0]);
        ShowsTask("1/3");

        Walk((4, 5));
        Walk((4, 6));
        WaitForResults();
        Assert.False(En(3, 6) || En(3, 7));
        ShowsTask("3/3");
    }

    [Fact]
    public void TheEnemiesAPathWouldMatchFearItUntilItIsTakenBack()
    {
        // With the alternative control, the path is built with one press per cell and is left
        // pending, so the fear states can be seen before the path is played.
        StartLevel(Night, () => s_ProfileSystem.altControl = true);
        Player.Press(Cell(4, 5));
        Player.Press(Cell(4, 6));
        // Armored enemies that the path would match show fear with armor, the unarmored one at
        // (5,6) shows plain fear, and one off the path stays idle.
        Assert.True(Level.Enemies[3, 6].fearArmorObject.activeSelf && Level.Enemies[3, 7].fearArmorObject.activeSelf);
        Assert.True(Level.Enemies[5, 6].fearObject.activeSelf);
        Assert.True(Level.Enemies[6, 5].idleObject.activeSelf);

        // Pressing the last cell again takes it back, and the enemies return to their normal
        // looks.
        Player.Press(Cell(4, 6));
        Assert.True(Level.Enemies[3, 6].armorObject.activeSelf && Level.Enemies[5, 6].idleObject.activeSelf);
    }

    [Fact]
    public void ANightInTheMistLightsThePlayerAndTheCursorWhoseLightsFollowTheMouse()
    {
        StartLevel(Night);
        Assert.True(Cat.nightLight.activeSelf && Cat.mistLight.activeSelf);
        s_Cursor cursor = s_Cursor.instance;
        Assert.True(cursor.nightCursorTr.gameObject.activeSelf && cursor.mistCursorTr.gameObject.activeSelf);
        Player.Click(1800, 200);
        Vector3 light = new Vector3(6.5f + 0.22f, -3.4f - 0.78f, 0);
        // Both cursor lights must follow the click to this world point, to within 0.01.
        Assert.True((light - cursor.nightCursorTr.position).magnitude < 0.01f);
        Assert.True((light - cursor.mistCursorTr.position).magnitude < 0.01f);

        // With the mist light removed, a click logs no error and the night light still moves away.
        cursor.mistCursorTr = null;
        Engine.Errors.Clear();
        Player.Click(1700, 300);
        Assert.Empty(Engine.Errors);
        Assert.True((light - cursor.nightCursorTr.position).magnitude > 0.5f);
    }
}

public class BoosterTests : ElementTest
{
    const int Boosters = 8;

    /// <summary>
    /// Inventory slots are indexed by booster kind.
    /// </summary>
    static s_inventorySlot Slot(TBoosterKind kind) => s_GUI_game.instance.sInventory.slots[(int)kind];

    /// <summary>
    /// A spent booster has no mana left and its button is disabled.
    /// </summary>
    static void Spent(TBoosterKind kind)
    {
        Assert.Equal(0, Slot(kind).mana);
        Assert.True(Slot(kind).sButton.Disabled);
    }

    [Fact]
    public void SwordsSpendTheirManaAndBreakAllAroundThePlayer()
    {
        StartLevel(Boosters);
        Player.Press("booster_Swords");
        Spent(TBoosterKind.Swords);
        Assert.True(Cat.isMoving);
        WaitUntil(() => !Cat.isMoving);
        Assert.False(En(3, 3) || En(3, 5) || En(5, 3) || En(5, 5) || Obj(4, 5));
        // Kills by enemy kind are two, one and one, from the four diagonal enemies; the enemy at
        // (6,4) is out of reach.
        Assert.Equal(new[] { 2, 1, 1 }, Cat.killedEnemies);
        Assert.Equal(1, Cat.destroyedBoxes);
        Assert.True(En(6, 4));
        ShowsTask("1/6");
    }

    [Fact]
    public void CalmDownSpendsItsManaAndCalmsTheAngryEnemies()
    {
        StartLevel(Boosters);
        Walk((5, 4));
        Settle();
        Assert.True(Level.Enemies[3, 3].Angry && Level.Enemies[7, 8].Angry);
        Player.Press("booster_Calmdown");
        Spent(TBoosterKind.Calmdown);
        WaitUntil(() => !Cat.isMoving);
        // Cast flattens the two-dimensional enemy grid, in which empty cells hold null.
        Assert.DoesNotContain(Level.Enemies.Cast<s_Enemy>(), e => e != null && e.Angry);
    }

    [Fact]
    public void BerserkIsSwitchedOnAndOffThenSpendsItsManaOnTheNextMoveThroughEnemies()
    {
        StartLevel(Boosters);
        Player.Press("booster_Berserk");
        Assert.True(Cat.Berserk && Cat.boosterBerserkObject.activeSelf && Slot(TBoosterKind.Berserk).preActivated);
        Player.Press("booster_Berserk");
        // Switching berserk off again costs no mana.
        Assert.False(Cat.Berserk || Slot(TBoosterKind.Berserk).preActivated);
        Assert.Equal(1, Slot(TBoosterKind.Berserk).mana);

        Player.Press("booster_Berserk");
        // Berserk lets the path run through the enemies at (6,4) and (7,4).
        Walk((5, 4), (6, 4), (7, 4));
        Assert.Equal((7, 4), (Cat.pX, Cat.pY));
        Assert.False(En(6, 4) || En(7, 4));
        Spent(TBoosterKind.Berserk);
        Assert.False(Cat.Berserk);
    }

    [Fact]
    public void ChainLightningSpendsItsManaAndStrikesEveryEnemyOfTheMostCommonKind()
    {
        StartLevel(Boosters);
        Player.Press("booster_Lightning");
        Spent(TBoosterKind.Lightning);
        WaitForResults();
        Assert.DoesNotContain(Level.Enemies.Cast<s_Enemy>(), e => e != null && e.kind == 2);
        // Six enemies of kind 2, the most common kind here, fell, while the enemies of other kinds
        // still stand.
        Assert.Equal(new[] { 0, 0, 6 }, Cat.killedEnemies);
        Assert.True(En(3, 3) && En(3, 5) && En(6, 4));
        ShowsTask("6/6");
    }
}
