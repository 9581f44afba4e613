/*
 * Exercises the main menu. It covers creating, choosing, paging and deleting player profiles, the
 * difficulty and control choice before the first play, and the awards, options, credits and exit
 * panels. StartAtMenu takes the names of the profiles that exist beforehand. Profiles are checked
 * through Profile and also by reading the .sav files in the Saves folder with LoadProfileData.
 * Panel checks mostly look for s_TextData texts in what Shown() returns.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : MenuTest
{
    /// <summary>
    /// The Saves folder under the app data path, where the tests count and read .sav files.
    /// </summary>
    static string SavesDir => s_ProfileSystem.GetCrossPlatformAppDataPath() + "/Saves";

    [Fact]
    public void AFirstPlayerIsMadeFromTheTypedNameThroughTheEntrysFilter()
    {
        StartAtMenu();
        Assert.True(MainMenu.sEnterName.gameObject.activeSelf);
        Assert.True(MainMenu.sChoosePlayer.gameObject.activeSelf);

        // Ten backspaces clear any prefilled name. " An!n#a" is stored as "Anna", so the entry
        // drops the space, '!' and '#'.
        Player.Type(new string('\b', 10) + " An!n#a");
        Press("buttonOk");

        Assert.Equal("Anna", Profile.playerName);
        // Exactly one save file exists, and it holds the filtered name.
        Assert.Equal("Anna", s_ProfileSystem.LoadProfileData(Directory.GetFiles(SavesDir, "*.sav").Single(), false).playerName);
        Assert.Contains("text \"Привет, Anna!\"", Shown());
        Assert.False(MainMenu.sEnterName.gameObject.activeSelf);
        Assert.False(MainMenu.sChoosePlayer.gameObject.activeSelf);
    }

    [Fact]
    public void TheNameEntryRefusesAnEmptyOrUsedNameAndCancelLeavesTheChooser()
    {
        StartAtMenu("Ann");
        Press("playerName");
        Press("buttonCreate");
        Player.Type(new string('\b', 10));
        Press("buttonOk");
        // An empty name is refused with a message, and button0 closes that message.
        Assert.Contains("\"Имя не может быть пустым.\"", Shown());
        Press("button0");
        Assert.True(s_Message.instance == null);

        Player.Type("Ann");
        Press("buttonOk");
        // The typed name matches an existing profile, so it is refused.
        Assert.Contains("\"Игрок с таким именем уже есть. Введите другое имя.\"", Shown());
        Press("button0");

        // Cancel closes the name entry but leaves the chooser open, and no new save file is
        // written.
        Player.Key("Cancel");
        Player.Wait(1.5f);
        Assert.False(MainMenu.sEnterName.gameObject.activeSelf);
        Assert.True(MainMenu.sChoosePlayer.gameObject.activeSelf);
        Assert.Single(Directory.GetFiles(SavesDir, "*.sav"));
    }

    /// <summary>
    /// Converts a component's world position to screen pixels through the main camera, so it can be
    /// clicked.
    /// </summary>
    static Vector2 ScreenOf(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);

    [Fact]
    public void ChoosingAListedPlayerMakesItCurrentRememberedAndGreeted()
    {
        StartAtMenu("Ann", "Bob");
        // With Ann and Bob listed, Bob is the current player at start.
        Assert.Equal("Bob", Profile.playerName);
        Press("playerName");

        s_ChoosePlayer chooser = MainMenu.sChoosePlayer;
        TMPro.TextMeshPro ann = chooser.namesText.First(t => t.text == "Ann");
        Vector2 at = ScreenOf(ann);
        Player.Click(at.x, at.y);
        Press("buttonChoose");

        Assert.Equal("Ann", Profile.playerName);
        Assert.False(chooser.gameObject.activeSelf);
        Assert.Contains("Привет, Ann!", Shown());
        // lp.dan holds the current profile's file name.
        Assert.Equal(Profile.fileName, File.ReadAllText(s_ProfileSystem.GetCrossPlatformAppDataPath() + "/lp.dan"));
    }

    [Fact]
    public void MorePlayersThanLinesArePagedByTheWheelAndTheTrackBar()
    {
        // Creates thirteen profiles, more than the chooser shows at once.
        StartAtMenu(Enumerable.Range(0, 13).Select(i => "P" + i).ToArray());
        Press("playerName");
        s_ChoosePlayer chooser = MainMenu.sChoosePlayer;
        string first = chooser.namesText[0].text;

        // One wheel step scrolls the list by one line, and the opposite step scrolls it back.
        Player.Key("WheelDown");
        Assert.Equal(1, chooser.GetMinLine());
        Assert.Equal(chooser.names[1], chooser.namesText[0].text);
        Player.Key("WheelUp");
        Assert.Equal(first, chooser.namesText[0].text);

        // Shifts the track bar along z, then clicks 2 units below it.
        chooser.sVertTb.transform.localPosition += new Vector3(0, 0, 1f);
        Vector2 bottom = Camera.main.WorldToScreenPoint(chooser.sVertTb.transform.position + new Vector3(0, -2f, 0));
        Player.Click(bottom.x, bottom.y);
        Assert.Equal(2, chooser.GetMinLine());
        Assert.Equal(0f, chooser.sVertTb.drag.transform.localPosition.z);
        Assert.Equal(chooser.names[12], chooser.namesText[10].text);
    }

    [Fact]
    public void CreatingIsRefusedAtTheMostPlayers()
    {
        // At the most profiles, Create shows the count message and does not open the name entry.
        StartAtMenu(Enumerable.Range(0, s_ProfileSystem.max).Select(i => "P" + i).ToArray());
        Press("playerName");
        Press("buttonCreate");
        Assert.Contains("\"" + s_TextData.msg_profilescount.text + "\"", Shown());
        Assert.False(MainMenu.sEnterName.gameObject.activeSelf);
    }

    [Fact]
    public void DeletingAsksThenDeletesAndWithNoPlayerLeftTheChooserWontClose()
    {
        StartAtMenu("Ann", "Bob");
        Press("playerName");
        s_ChoosePlayer chooser = MainMenu.sChoosePlayer;
        Vector2 bob = ScreenOf(chooser.namesText.First(t => t.text == "Bob"));
        Player.Click(bob.x, bob.y);
        Press("buttonDelete");
        Assert.Contains("\"" + s_TextData.msg_ays.text + "\"", Shown());
        // button0 confirms the deletion.
        Press("button0");

        // Only Ann's save file remains, and Ann becomes the current player.
        Assert.Equal(new[] { "Ann" }, Directory.GetFiles(SavesDir, "*.sav").Select(f => s_ProfileSystem.LoadProfileData(f, false).playerName));
        Assert.Equal("Ann", Profile.playerName);

        Assert.Equal(0, chooser.chosenProfile);
        // Deletes the last profile as well, which leaves no save files.
        Press("buttonDelete");
        Press("button0");
        Assert.Empty(Directory.GetFiles(SavesDir, "*.sav"));
        Press("buttonClose");
        // With no profiles left, Close is refused with a message and the chooser stays open.
        Assert.Contains("\"" + s_TextData.msg_noprofiles.text + "\"", Shown());
        Assert.True(chooser.gameObject.activeSelf);
    }

    [Fact]
    public void PlayFirstAsksDifficultyAndControlThenGoesToTheMapAndAfterThatStraightThere()
    {
        StartAtMenu("Ann");
        Press("buttonPlay");
        Assert.True(MainMenu.sChooseDifficulty.gameObject.activeSelf);
        // The difficulty panel opens with the middle choice checked. Checking Hard leaves only the
        // third one checked.
        Assert.True(MainMenu.sChooseDifficulty.difficultyObjs[1].IsChecked);
        Press("checkHard", 0.3f);
        Assert.Equal(new[] { false, false, true }, MainMenu.sChooseDifficulty.difficultyObjs.Select(c => c.IsChecked));
        Press("buttonNext");
        Assert.True(MainMenu.sChooseControl.gameObject.activeSelf);
        // Menu input is off while the control panel is open.
        Assert.False(MainMenu.sInput.doInput);
        Press("checkClassic", 0.3f);
        Press("buttonPlay", 0.1f);

        WaitForScene("Map_standalone");
        // The classic check sets altControl, which is stored in PlayerPrefs as 1. The saved
        // profile holds difficulty 2 and the chosen flag.
        Assert.True(s_ProfileSystem.altControl);
        Assert.Equal(1, PlayerPrefs.GetInt("altControl", 0));
        SaveData saved = s_ProfileSystem.LoadProfileData(s_ProfileSystem.lastProfile, false);
        Assert.Equal(2, saved.difficulty);
        Assert.True(saved.difficultyWasChosen);

        s_Loading.ChangeScene("Menu_standalone", false);
        WaitForScene("Menu_standalone");
        Player.Wait(1);
        // Once the difficulty has been chosen, Play skips the panels and goes straight to the map.
        Press("buttonPlay", 0.1f);
        Assert.False(MainMenu.sChooseDifficulty.gameObject.activeSelf);
        WaitForScene("Map_standalone");
    }

    [Fact]
    public void TheDifficultyAndControlPanelsShowTheirTextsAgainWhenReopened()
    {
        StartAtMenu("Ann");
        // Runs twice to show that the panels fill their texts again after being closed with
        // Cancel.
        for (int i = 0; i < 2; i++)
        {
            Press("buttonPlay");
            Assert.Contains("\"" + s_TextData.difficulty_easy.text + "\"", Shown());
            Press("buttonNext");
            Assert.Contains("\"" + s_TextData.control_hint.text + "\"", Shown());
            Player.Key("Cancel");
            Player.Wait(1.5f);
        }
    }

    [Fact]
    public void AwardsShowEachAwardsNameDescriptionAndTheProfilesMedals()
    {
        StartAtMenu("Ann");
        // A combo of 7 should show as 7/8. An award value of 2 should show only the third medal.
        Profile.maxCombo = 7;
        Profile.awards[6] = 2;
        Press("buttonAwards");

        string shown = Shown();
        // Checks ten awards by name and description.
        for (int i = 0; i < 10; i++)
        {
            Assert.Contains("\"" + s_TextData.awardsNames[i].text + "\"", shown);
            Assert.Contains("\"" + s_TextData.awardsDescriptions[i].text + "\"", shown);
        }
        s_awardSlot combo = MainMenu.sAwards.GetComponentsInChildren<s_awardSlot>().Single(s => s.awardIndex == 6);
        Assert.Equal("7/8", combo.valueText.text);
        Assert.Equal(new[] { false, false, true }, combo.medalsTr.Select(m => m.gameObject.activeSelf));
        Player.Key("Cancel");
        Assert.False(MainMenu.sAwards.gameObject.activeSelf);
    }

    /// <summary>
    /// Returns the checked state of the fullscreen, cursor and control boxes, in that order.
    /// </summary>
    static bool[] Checked(s_Options o) => new[] { o.checkFullscreen, o.checkCursor, o.checkControl }.Select(c => c.checkedObj.activeSelf).ToArray();

    [Fact]
    public void OptionsShowTheSettingsInTheMenuAndOnTheMapAndOnlyApplyStoresTheClickedOnes()
    {
        StartAtMenu("Ann");
        // With the difficulty marked as chosen, the later Play goes straight to the map.
        Profile.difficultyWasChosen = true;
        Press("buttonOptions");
        s_Options options = MainMenu.sOptions;
        Assert.Contains("cursor \"" + s_TextData.options_cursor.text + "\"", Shown());
        Assert.Equal(new[] { true, false, false }, Checked(options));
        // Toggles cursor and control, then cancels. The cursor preference stays 0, so Cancel
        // stores nothing.
        Press("checkCursor", 0.3f);
        Press("checkControl", 0.3f);
        Player.Key("Cancel");
        Assert.False(options.gameObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("cursor", 0));

        Press("buttonOptions");
        // On reopening, the panel still shows both toggles checked even though they were not
        // stored.
        Assert.Equal(new[] { true, true, true }, Checked(options));
        Press("buttonApply");
        Assert.False(options.gameObject.activeSelf);
        // Apply stores both toggled settings as 1.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("cursor", 0), PlayerPrefs.GetInt("altControl", 0)));

        Press("buttonPlay", 0.1f);
        WaitForScene("Map_standalone");
        Player.Wait(2.5f);
        Press("buttonOptions");
        // The options panel on the map shows the same stored settings.
        Assert.Equal(new[] { true, true, true }, Checked(Find<s_Options>()));
    }

    [Fact]
    public void CreditsScrollAndCloseByTheirButtonAndByCancel()
    {
        StartAtMenu("Ann");
        Press("buttonCredits");
        s_Credits credits = MainMenu.sCredits;
        Assert.Contains("\"" + s_TextData.credits[0].title + "\"", Shown());
        float y = credits.sTr.localPosition.y;
        Player.Wait(1);
        // Within one second the credits scroll up by more than 0.5.
        Assert.True(credits.sTr.localPosition.y > y + 0.5f);

        Press("buttonClose");
        Assert.False(credits.gameObject.activeSelf);
        Press("buttonCredits");
        Player.Key("Cancel");
        Assert.False(credits.gameObject.activeSelf);
    }

    [Fact]
    public void ExitAsksAndNoClosesTheMessageWhileYesEndsTheGame()
    {
        StartAtMenu("Ann");
        Press("buttonExit");
        Assert.Contains("\"" + s_TextData.msg_exit.text + "\"", Shown());
        // button1 answers no: it closes the message and does not request quit. button0 below
        // answers yes.
        Press("button1");
        Assert.True(s_Message.instance == null);
        Assert.False(Engine.QuitRequested);

        Press("buttonExit");
        Press("button0");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void AnOpenPanelKeepsTheMenuFromClicksAndAClickOutsideClosesIt()
    {
        StartAtMenu("Ann");
        Press("buttonAwards");
        Vector2 credits = ScreenOf(MainMenu.buttonCredits);
        // The world point (9,5) is used as a spot outside the open panel.
        Vector2 outside = Camera.main.WorldToScreenPoint(new Vector3(9f, 5f, 0));

        // While the awards panel is open, a click on the credits button does nothing.
        Player.Click(credits.x, credits.y);
        Player.Wait(1);
        Assert.False(MainMenu.sCredits.gameObject.activeSelf);
        Assert.True(MainMenu.sAwards.gameObject.activeSelf);
        // A click outside closes the awards panel, and the next click on the credits button works.
        Player.Click(outside.x, outside.y);
        Assert.False(MainMenu.sAwards.gameObject.activeSelf);

        Player.Click(credits.x, credits.y);
        Player.Wait(1);
        Assert.True(MainMenu.sCredits.gameObject.activeSelf);
    }
}
