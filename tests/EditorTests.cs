using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests : LevelTest
{
    /// <summary>Starts as the host's --editor option does and waits out the level's intro.</summary>
    static void StartEditor(int location, int level)
    {
        Player.Edit(location, level);
        Player.Wait(4f);
    }

    /// <summary>Clicks a palette entry, then a cell with Fire1.</summary>
    static void Place(string entry, (int x, int y) cell)
    {
        Player.Press(entry);
        Player.Press(Cell(cell.x, cell.y));
    }

    static void Remove((int x, int y) cell)
    {
        Input.mousePosition = Player.At(Cell(cell.x, cell.y));
        Player.Key("Fire2");
    }

    [Fact]
    public void FireOnePlacesTheChosenPaletteEntryOnACellAndFireTwoRemovesWhatStandsThere()
    {
        StartEditor(0, 0);
        Assert.Contains("levelCaption \"Level: 0\"", Shown());

        Place("enemy_2_armored", (4, 6));
        Assert.Equal((2, 1), (Level.Enemies[4, 6].kind, Level.Enemies[4, 6].Armor));
        Remove((3, 6));
        Assert.False(Level.EnemyCreatedAndVisible(3, 6));
        Assert.True(Level.EnemyCreatedAndVisible(3, 7));

        // A block replaces only the block: the enemy on it stays.
        Place("trapdoor_1", (2, 2));
        Assert.Equal((TBlockKind.Trapdoor, 1), (Level.Map[2, 2].blockKind, Level.Map[2, 2].kind));
        Assert.True(Level.EnemyCreatedAndVisible(2, 2));

        Place("player", (6, 7));
        Assert.Equal((6, 7), (Cat.pX, Cat.pY));
        Assert.Equal(Level.Map[6, 7].transform.position, Cat.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SaveAsWritesTheLevelsOwnFileThatLoadAndThatLevelAloneReadBack()
    {
        // Level 5 of location 1 plays the shared plain board until the editor saves its own file in
        // the tests' output; the file is removed at the end.
        string levels = Path.Combine(System.AppContext.BaseDirectory, "Resources/Locations/");
        string file = levels + "Location_1_standalone/5.bytes";
        try
        {
            StartEditor(1, 5);
            Assert.Contains("levelCaption \"Level: 27\"", Shown());
            Place("enemy_1", (3, 3));
            Player.Press("buttonLoad");
            Assert.True(Level.EnemyCreatedAndVisible(3, 3));
            Place("ice_0", (5, 5));
            Place("player", (7, 2));
            Player.Press("buttonSaveAs");
            Remove((3, 3));
            Place("player", (2, 8));
            Assert.False(Level.EnemyCreatedAndVisible(3, 3));

            Player.Press("buttonLoad");
            Player.Wait(0.5f);
            Assert.Equal(1, Level.Enemies[3, 3].kind);
            Assert.Equal(TBlockKind.Ice, Level.Map[5, 5].blockKind);
            Assert.Equal((7, 2), (Cat.pX, Cat.pY));
            Assert.Single(Engine.SceneObjects, g => g.name == "Player");
            Assert.Single(Engine.SceneObjects, g => g.name == "block_5_5");

            // A new run plays the level: the saved board, with random ground where it was random.
            Assert.Empty(Engine.Errors);
            Engine.Reset();
            s_editor.active = false;
            StartLevel(27);
            Assert.Equal(1, Level.Enemies[3, 3].kind);
            Assert.Equal(TBlockKind.Ice, Level.Map[5, 5].blockKind);
            Assert.Equal((7, 2), (Cat.pX, Cat.pY));
            Assert.Equal(TBlockKind.Default, Level.Map[4, 4].blockKind);
            Assert.True(Level.Map[4, 4].kind >= 0);
            Assert.Equal(File.ReadAllBytes(levels + "Location_0_standalone/2.bytes"), s_Common.instance.levelsInfo.GetLevelAsset(26).bytes);
        }
        finally
        {
            File.Delete(file);
        }
    }
}
