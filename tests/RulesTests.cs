/*
 * Tests profile storage, text loading and two board algorithms directly, without driving a scene.
 * Profiles are written and listed through s_ProfileSystem. Texts come from two XML strings, one of
 * values and one of layout. FindPath and Match run on the small board built by Enemies, after that
 * board's level has been made s_Level.instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    /// <summary>Another type, written where saves are kept: it marks whether a load built it.</summary>
    [System.Serializable]
    public class NotASave
    {
        public static bool built;
        /// <summary>
        /// Runs when BinaryFormatter rebuilds an instance, so built stays false only if no NotASave
        /// was deserialized.
        /// </summary>
        [OnDeserialized] void Built(StreamingContext c) => built = true;
    }

    [Fact]
    public void CreatedProfileIsListedAndLoadsBackWithItsNameAndAnotherTypeIsNeither()
    {
        s_ProfileSystem.CreateNewProfile("Ann");
        NotASave.built = false;
        // Writes an object of another type into the Saves folder as other.sav.
        using (FileStream f = File.Create(s_ProfileSystem.GetCrossPlatformAppDataPath() + "/Saves/other.sav")) new BinaryFormatter().Serialize(f, new NotASave());
        s_ProfileSystem.LoadProfilesList();
        // Listing the profiles did not deserialize the foreign file into its type.
        Assert.False(NotASave.built);

        // Only Ann's profile is listed, and its file becomes lastProfile.
        TProfile p = Assert.Single(s_ProfileSystem.profiles);
        Assert.Equal("Ann", p.name);
        Assert.Equal("Ann", s_ProfileSystem.LoadProfileData(0).playerName);
        Assert.Equal(p.file, s_ProfileSystem.lastProfile);
    }

    [Fact]
    public void LoadTextsFromFillsTheMenuTextsAndTheirLayout()
    {
        // The first XML gives each key's text. The second gives per-key template, fontSize,
        // textScale and alignment.
        s_TextData.LoadTextsFrom(
            "<?xml version=\"1.0\"?><T><MainMenu mm_buttonPlay=\"Play\" choosePlayer_title=\"Who\"/></T>",
            "<?xml version=\"1.0\"?><P><MainMenu><mm_buttonPlay template=\"7\" fontSize=\"5\"><textScale X=\"1\" Y=\"2\" Z=\"1\"/></mm_buttonPlay>" +
            "<choosePlayer_title alignmentX=\"0\"/></MainMenu></P>");

        Assert.Equal("Play", s_TextData.mm_buttonPlay.text);
        Assert.Equal(7, s_TextData.mm_buttonPlay.template);
        Assert.Equal(5f, s_TextData.mm_buttonPlay.fontSize);
        Assert.Equal(2f, s_TextData.mm_buttonPlay.textScale.y);
        Assert.Equal("Who", s_TextData.choosePlayer_title.text);
        Assert.Equal(0, s_TextData.choosePlayer_title.alignmentX);
    }

    // A 6 x 6 board (the outer ring is wall): enemies of kind 0 at (2,1) and (2,2), of kind 1 at
    // (2,3); the column is open at (2,4).
    static s_Enemy[,] Enemies()
    {
        s_Level level = Make<s_Level>();
        level.width = 6;
        level.height = 6;
        s_Level.instance = level;
        s_Enemy[,] enemies = new s_Enemy[6, 6];
        foreach ((int x, int y, int kind) in new[] { (2, 1, 0), (2, 2, 0), (2, 3, 1) })
        {
            s_Enemy e = Make<s_Enemy>();
            e.kind = kind;
            // All three enemies are Big.
            e.sizeStatus = TSizeStatus.Big;
            enemies[x, y] = e;
        }
        return enemies;
    }

    [Fact]
    public void FindPathGoesAroundEnemies()
    {
        s_Enemy[,] enemies = Enemies();

        // Column x = 2 is blocked from y = 1 to 3, so the path from (1,2) to (3,2) goes down
        // around it through (2,4). The path has seven cells, both ends included.
        TAlgResult result = s_Algorithms.FindPath(new s_Block[6, 6], enemies, new TPoint(1, 2), new TPoint(3, 2));

        Assert.True(result.PathWasFound);
        Assert.Equal(new[] { new TPoint(1, 2), new TPoint(1, 3), new TPoint(1, 4), new TPoint(2, 4), new TPoint(3, 4), new TPoint(3, 3), new TPoint(3, 2) },
            result.Path);
        // Filling (2,4) blocks the column from y = 1 to 4, and no path is found.
        enemies[2, 4] = Make<s_Enemy>();
        enemies[2, 4].sizeStatus = TSizeStatus.Big;
        Assert.False(s_Algorithms.FindPath(new s_Block[6, 6], enemies, new TPoint(1, 2), new TPoint(3, 2)).PathWasFound);
    }

    [Fact]
    public void MatchJoinsTwoEnemiesOfAKindWithThePlayerCell()
    {
        s_Enemy[,] enemies = Enemies();

        // From (1,2), the two kind-0 enemies at (2,1) and (2,2) join with the player cell into one
        // group. The kind-1 enemy at (2,3) stays out.
        TMatchResult match = s_Algorithms.Match(new TPoint(1, 2), new s_Block[6, 6], enemies);

        Assert.True(match.matchWasDone);
        TEnemiesMatchedGroups group = Assert.Single(match.enemiesGroups);
        // Coordinates are sorted, so the order of the group does not matter.
        Assert.Equal(new[] { (1, 2), (2, 1), (2, 2) }, group.group.ConvertAll(e => (e.pX, e.pY)).OrderBy(p => p));
        // From (3,3), the only neighbour is (2,3), a lone kind-1 enemy, so no match is made.
        Assert.False(s_Algorithms.Match(new TPoint(3, 3), new s_Block[6, 6], enemies).matchWasDone);
    }
}
