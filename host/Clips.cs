// The animation clips whose length or events the game's flow waits on, by state name: length in
// seconds, whether it loops, and its events (normalized time, method sent to the animated object).
using UnityEngine;

static class ClipTable
{
    static void Clip(string name, float length, params (float, string, object)[] events) => Clips.Declare(name, length, false, events);
    static (float, string, object) At(float time, string method, object arg = null) => (time, method, arg);

    public static void Declare()
    {
        // Splash: the publisher's logos, then the studio logo; a click skips to the next stage.
        Clip("logo", 3f, At(0, "StartEvent"), At(0.4f, "MiddleEvent"), At(0.8f, "StartFadeOutEvent"), At(1, "FinishEvent"));
        Clip("logo_middle", 1.8f, At(0, "MiddleEvent"), At(0.67f, "StartFadeOutEvent"), At(1, "FinishEvent"));
        Clip("logo_fadeout", 0.6f, At(0, "StartFadeOutEvent"), At(1, "FinishEvent"));
        Clip("cydatec_logo_0", 4f, At(0.05f, "PlaySoundEvent"), At(0.25f, "CanSkipEvent"), At(0.5f, "MiddleEvent"), At(0.8f, "PreFinishEvent"), At(1, "FinishEvent"));
        Clip("cydatec_logo_middle", 2f, At(0, "MiddleEvent"), At(0.6f, "PreFinishEvent"), At(1, "FinishEvent"));
        Clip("cydatec_logo_prefinish", 0.8f, At(0, "PreFinishEvent"), At(1, "FinishEvent"));
        // Loading: the screen fades in, then the next scene starts loading.
        Clip("loading_fadein", 0.5f, At(1, "DoLoadNewScene"));
        // Buttons.
        Clip("button_click_0", 0.3f, At(0.5f, "OnAnimationMiddle"), At(1, "OnAnimationFinished"));
        // A new award pops up, then the next one is checked.
        Clip("award_new", 3f, At(1, "FinishEvent"));
    }
}
