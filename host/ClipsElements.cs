// The clips of the level elements: objects' states and attacks, explosions, the player's boosters
// and their effects.
static partial class ClipTable
{
    static partial void Elements()
    {
        // Objects: an actinia's or a robot's attack hits, then ends; a teleport opens; firecrabs
        // and robots walk to their next cell; a boiler throws.
        Loop("object_idle", 1f);
        Loop("object_fear", 1f);
        Loop("object_angry", 1f);
        Clip("object_attack", 0.6f, At(0.5f, "Hit"), At(1, "FinishAttack"));
        Clip("teleport_action_0", 0.5f);
        Loop("move", 0.5f);
        Clip("boiler/attack_0", 1f);
        // Explosions hit halfway (candles and dynamites break what is around then).
        Clip("explosion", 0.6f, At(0.5f, "Hit"));
        // The player's boosters: the effect starts in the swing, the player stands idle at the end.
        Clip("player_boosterSwords", 0.5f, At(0.5f, "StartSwordsFx"));
        Clip("player_boosterCalmdown", 1f, At(0.4f, "StartCalmdownFx"), At(1, "FinishCalmdownAnimation"));
        Clip("player_boosterLightning", 1f, At(0.4f, "StartLightningFx"), At(1, "FinishLightningAnimation"));
        Loop("chainLightning", 0.3f);
        Clip("chainLightning_fadeout", 0.3f, At(1, "KillEvent"));
    }
}
