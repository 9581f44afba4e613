// The animation clips whose length or events the game's flow waits on, by state name: length in
// seconds, whether it loops, and its events (normalized time, method sent to the animated object).
// A clip named "controller/state" belongs to the animators of that controller alone.
using UnityEngine;

static partial class ClipTable
{
    static void Clip(string name, float length, params (float, string, object)[] events) => Clips.Declare(name, length, false, events);
    static void Loop(string name, float length) => Clips.Declare(name, length, true);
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

        // Levels: the player's states; the game waits on their ends and hit frames.
        Loop("player_idle_0", 1f);
        Clip("player_start_0", 1f);
        Loop("player_move", 0.4f);
        Clip("player_attack", 0.5f, At(0.1f, "PlayAttackSound"), At(0.2f, "PlayShoutSound"), At(0.5f, "Hit"));
        Clip("player_hitBox", 0.5f, At(0.2f, "PlayAttackSound"), At(0.5f, "Hit"));
        Clip("player_damage_0", 0.5f, At(0.1f, "PlayPainSound"), At(0.3f, "Damage"));
        Clip("player_damage_1", 0.5f, At(0.1f, "PlayPainSound"), At(0.3f, "Damage"));
        Clip("player_death", 1f, At(1, "FinishDeathAnimation"));
        Loop("player_fear", 1f);
        Loop("player_win", 1f);
        Loop("player_berserk", 1f);
        Clip("player_teleport", 0.5f);
        // Enemies: an angry one's attack hits, then ends.
        Loop("enemy_idle", 1f);
        Loop("enemy_fear", 1f);
        Loop("enemy_angry", 1f);
        Clip("enemy_attack", 0.6f, At(0.5f, "Hit"), At(1, "FinishAttack"));
        Clip("angry_0", 0.4f);
        Clip("armorKick_0", 0.4f);
        // The hp display; its damage_0 is its own, not the bosses'.
        Loop("hp_idle", 1f);
        Clip("hp/damage_0", 1f);

        Elements();
        Bosses();
        Dialogs();
        Pause();
        Editor();
    }

    // The clips of the level elements, the bosses, the dialogs, the pause and the editor, in the
    // files of their builders.
    static partial void Elements();
    static partial void Bosses();
    static partial void Dialogs();
    static partial void Pause();
    static partial void Editor();
}
