/*
 * Runs the game from launch through real frames and checks what the player sees: the scene order
 * up to the menu, splash logos that skip on clicks, and a caption replaced by a user's text file.
 * Each test puts any user files in its fresh home before StartGame, runs frames until a named
 * scene loads, then reads components or the printed screen.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheGameStartsThroughItsScenesToTheMenuWithTheFirstPlayerDialogsOpen()
    {
        List<string> scenes = new List<string>();
        // The list's Add records every scene load in order, and the finally removes it even if
        // waiting fails.
        Engine.SceneLoaded += scenes.Add;
        try
        {
            StartGame();
            WaitForScene("Menu_standalone");
            // The extra seconds let the first player dialogs open before the screen is read.
            Player.Wait(2);
        }
        finally { Engine.SceneLoaded -= scenes.Add; }

        Assert.Equal(new[] { "Startup", "SplashScreen", "Loading_standalone", "Menu_standalone" }, scenes);
        string shown = Shown();
        Assert.Contains("buttonPlay \"Играть\"", shown);
        Assert.Contains("buttonExit \"Выход\"", shown);
        Assert.Contains("text \"Привет, Игрок!\"", shown);
        Assert.Contains("\"Выберите игрока\"", shown);
        Assert.Contains("edit \"Игрок\"", shown);
        Assert.Empty(Engine.Errors);
    }

    static byte[] Png()
    {
        // A 1 x 1 red PNG.
        return System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");
    }

    [Fact]
    public void AUsersLogoShowsFirstAndAClickSkipsToItsNextStage()
    {
        // The file must exist before StartGame, since the splash screen looks for Logos/ beside
        // the data folder.
        File.WriteAllBytes(Home("Logos/logo_0.png"), Png());
        StartGame();
        WaitForScene("SplashScreen");
        Player.Wait(0.5f);

        s_SplashScreen splash = Find<s_SplashScreen>();
        Assert.True(splash.logoObj.activeSelf);
        // A width of 1 shows the sprite came from the user's file.
        Assert.Equal(1f, splash.logoSprRend.sprite.rect.width);
        Animation anim = splash.sLogo.anim;
        Assert.True(anim.IsPlaying("logo"));
        Player.Click(10, 10);
        Assert.True(anim.IsPlaying("logo_middle"));
        Player.Click(10, 10);
        Assert.True(anim.IsPlaying("logo_fadeout"));
    }

    [Fact]
    public void TheStudioLogoSkipsToItsMiddleOnceItsAnimationAllowsIt()
    {
        StartGame();
        WaitForScene("SplashScreen");
        s_SplashScreen splash = Find<s_SplashScreen>();
        Animation anim = splash.sCydatec.anim;
        // A click this early leaves the first stage playing; only after 1.2 seconds does it jump
        // to the middle and stop the sound.
        Player.Click(10, 10);
        Assert.True(anim.IsPlaying("cydatec_logo_0"));

        Player.Wait(1.2f);
        Player.Click(10, 10);
        Assert.True(anim.IsPlaying("cydatec_logo_middle"));
        Assert.False(splash.sCydatec.sfx.isPlaying);
    }

    [Fact]
    public void ATextFileBesideTheDataFolderOverridesACaption()
    {
        // The MainMenu element's mm_buttonPlay attribute gives the Play button its caption.
        File.WriteAllText(Home("Localization/text.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><T><!-- menu --><MainMenu mm_buttonPlay=\"Go!\"/></T>");
        StartGame();
        WaitForScene("Menu_standalone");
        Player.Wait(1);

        Assert.Contains("buttonPlay \"Go!\"", Shown());
    }
}
