/*
 * Plays the dialog and tutorial levels from the level map as a player would, by clicking through
 * dialog lines and drawing paths, and checks what the screen shows after each step. Shown()
 * reports each visible text as its name followed by its quoted text, so Line and Step rebuild
 * exactly the string that a dialog or tutorial element should produce. Each test opens its level
 * through OpenLevel, whose final wait leaves the start dialog on screen. Next then clicks the
 * screen to move the dialog on.
 */
using System.Linq;
using Xunit;

public class DialogTests : LevelTest
{
    /// <summary>Opens the level from the map and waits out the intro, up to its start dialog.</summary>
    void OpenLevel(int level, System.Action setup = null)
    {
        // Marks every level before this one Completed so that its map button is open; the buttons
        // count from one, so level 11 is reached by pressing level_12.
        StartAtMap(level, Enumerable.Repeat(TLevelStatus.Completed, level).ToArray(), setup);
        Player.Press("level_" + (level + 1));
        WaitForScene("Location_0_standalone");
        // Waits out the intro so that the start dialog is already showing when the test begins its
        // checks.
        Player.Wait(4.5f);
    }

    static string Line(string dialog, int i) => "dialogText \"" + s_TextData.dialogs[s_TextData.GetDialogByName(dialog)].elements[i].text + "\"";
    static string Step(int i) => "tutorialText \"" + s_TextData.GetTutorialByName("tutorial_0")[i].text + "\"";

    static void Next()
    {
        Player.Click(960, 540);
        Player.Wait(1);
    }

    static bool Results => s_GUI_game.instance.sResults.gameObject.activeSelf;

    [Fact]
    public void TheStartDialogTalksLineByLineThenHandsOnToTheTaskAndTheFinishDialogToTheResults()
    {
        OpenLevel(11);
        for (int i = 0; i < 3; i++)
        {
            string shown = Shown();
            Assert.Contains(Line("dialog_start", i), shown);
            Assert.DoesNotContain("taskMain", shown);
            // Game input stays off for as long as a start line is shown.
            Assert.False(s_Game.instance.sInputGame.doInput);
            Next();
        }
        Assert.Contains("taskMain \"Победить: помидорки — 3\"", Shown());
        Assert.DoesNotContain("dialogText", Shown());
        // This click dismisses the task text before the player walks.
        Next();
        Walk((4, 5), (4, 6));

        Player.Wait(1);
        Assert.Contains(Line("dialog_finish", 0), Shown());
        Next();
        Assert.Contains(Line("dialog_finish", 1), Shown());
        Assert.False(Results);
        Next();
        WaitUntil(() => Results, 15);
        Player.Wait(2);
        Assert.Contains("resultsTitle \"" + s_TextData.results_complete.text + "\"", Shown());
    }

    [Fact]
    public void TheTutorialForcesItsPathsAndItsButtonRefusesOtherInputAndEndsInTheResults()
    {
        OpenLevel(12);
        Player.Wait(1);
        string shown = Shown();
        Assert.Contains(Line("dialog_tutorial", 0), shown);
        Assert.Contains(Step(0), shown);
        Assert.Contains("taskProgress \"0/3\"", shown);
        Player.Press("booster_Berserk");
        Walk((4, 3));
        Walk((4, 5));
        // The tutorial refuses both the berserk press and the step to (4,3), so the player stays
        // on (4,4) and berserk stays off.
        Assert.Equal((4, 4), (Cat.pX, Cat.pY));
        Assert.False(Cat.Berserk);
        // Only this drag, along the path the tutorial forces, is accepted.
        Player.Drag(Player.At(Cell(4, 5)), Player.At(Cell(4, 6)));
        WaitUntil(() => !Cat.isMoving);
        // Kill counts by enemy kind after the forced drag.
        Assert.Equal(new[] { 3, 2, 0 }, Cat.killedEnemies);

        Player.Wait(1);
        shown = Shown();
        Assert.Contains(Line("dialog_tutorial", 1), shown);
        Assert.Contains(Step(1), shown);
        Assert.Contains("taskProgress \"1/3\"", shown);
        Assert.True(Level.EnemyCreatedAndVisible(3, 8) && Level.EnemyCreatedAndVisible(2, 8));
        Walk((4, 7), (4, 8));
        Assert.Equal(2, Cat.killedEnemies[2]);

        Player.Wait(1);
        Assert.Contains(Step(2), Shown());
        Walk((4, 7));
        Player.Press("booster_Swords");
        Player.Wait(1);
        Assert.Equal((4, 8), (Cat.pX, Cat.pY));
        Assert.Equal(1, s_GUI_game.instance.sInventory.slots[0].mana);
        Player.Press("booster_Berserk");
        Player.Wait(1);
        Assert.True(Cat.Berserk);
        shown = Shown();
        Assert.Contains(Line("dialog_tutorial", 3), shown);
        // Once the last step is done, the tutorial hint is gone and only the dialog line remains.
        Assert.DoesNotContain("tutorialText", shown);
        Assert.Contains("taskProgress \"3/3\"", shown);

        Next();
        WaitUntil(() => Results, 5);
        Assert.Contains("resultsTitle \"" + s_TextData.results_complete.text + "\"", Shown());
        // Finishing the tutorial saves the level's status in the last profile as Heart.
        Assert.Equal((int)TLevelStatus.Heart, s_ProfileSystem.LoadProfileData(s_ProfileSystem.lastProfile, false).levels[12]);
    }

    [Fact]
    public void WithTheProfilesTutorialOffTheTutorialLevelOnlyTalksThenEndsInTheResults()
    {
        // The setup runs before the map starts, so the level opens with the profile's tutorial
        // flag already off.
        OpenLevel(12, () => Profile.tutorial = false);
        for (int i = 0; i < 4; i++)
        {
            Player.Wait(0.5f);
            Assert.Contains(Line("dialog_tutorial", i), Shown());
            Assert.DoesNotContain("tutorialText", Shown());
            Next();
        }
        WaitUntil(() => Results, 5);
    }
}
