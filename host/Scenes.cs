// The scenes of the start: the first scene of the build, the splash logos and the loading screen.
using TMPro;
using UnityEngine;
using static Build;

static class Scenes
{
    public const string First = "Startup";

    public static void Register()
    {
        // Player.Boot calls this after ClipTable.Declare and before Engine.Boot, so every scene
        // name here is registered before the first scene is loaded by name.
        Engine.RegisterScene(First, Startup);
        Engine.RegisterScene("SplashScreen", Splash);
        Engine.RegisterScene("Loading_standalone", Loading);
        Engine.RegisterScene("Menu_standalone", Menu.Make);
        Engine.RegisterScene("Map_standalone", Map.Make);
        Location.Register();
    }

    static void Startup()
    {
        Common.Make();
        Add<s_ChangeResolution>(Go("ChangeResolution"));
    }

    static void Splash()
    {
        Common.Camera();
        GameObject root = Go("SplashScreen");
        // Both logos are created inactive, and s_SplashScreen gets only references to them and to
        // the components built for them below.
        GameObject logo = Go("logo", root.transform, active: false);
        GameObject studio = Go("studioLogo", root.transform, active: false);
        Add<s_SplashScreen>(root, s =>
        {
            s.logoObj = logo;
            s.cydatecObj = studio;
            s.logoSprRend = Add<SpriteRenderer>(logo);
            s.sLogo = Add<s_Logo>(logo, l => l.anim = Add<Animation>(logo));
            s.sCydatec = Add<s_CYDATEC_Logo>(studio, c =>
            {
                c.anim = Add<Animation>(studio);
                // With playOnAwake off, the studio sound does not start when its object is
                // switched on; it waits for an explicit play.
                c.sfx = Add<AudioSource>(studio, a => { a.clip = Sound("studio_logo", 2f); a.playOnAwake = false; });
            });
        });
    }

    static void Loading()
    {
        Common.Make();
        GameObject root = Go("Loading");
        Add<s_Loading>(root, l =>
        {
            // The fade rectangle starts inactive with the Blank sprite, and s_Loading keeps only
            // its GameObject, not the renderer.
            l.fadeRect = Add<SpriteRenderer>(Go("fadeRect", root.transform, active: false), r => r.sprite = Blank).gameObject;
            l.versionCaption = Text(root.transform, "version");
            l.progressBar = Child<s_CropedTexture>(root.transform, "progressBar", 0, -4, p => p.horizontalCropType = TCropType.Normal, false);
        });
        // Find only succeeds because the Child call inside the Add<s_Loading> callback above has
        // already made "progressBar" under root, so this line must stay after it.
        Add<SpriteRenderer>(root.transform.Find("progressBar").gameObject, r => r.sprite = Blank);
        // The Animation stub's EngineEnable plays defaultClip when playAutomatically is set, so
        // the fade-in starts as soon as the loading root is enabled.
        Add<Animation>(root, a => a.defaultClip = "loading_fadein");
    }
}
