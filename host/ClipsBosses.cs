// The bosses' clips. The HUD's hp display and a boiler, which also play damage_0 and attack_0, have
// their own (hp/damage_0, boiler/attack_0).
static partial class ClipTable
{
    static partial void Bosses()
    {
        Loop("idle_0", 1f);
        Loop("fear_0", 1f);
        // A hit. Halfway, once the player's move has ended and given the input back, the skull and
        // the jelly jump or, with no hp left, wait for the player's finishing blows; the candle
        // calls its tentacles. The mech's firecrab hits (damage_0..2) wait for the trigger. The
        // cloud, which goes on to its end, is up in the air again and gives the input back.
        Clip("damage_0", 1f, At(0.5f, "DamageAnimationMiddle"), At(0.8f, "DoBossAnimTrigger"), At(1, "InAirOn"), At(1, "FinishBelowAttackEvent"));
        Clip("damage_1", 1f, At(0.8f, "DoBossAnimTrigger"));
        Clip("damage_2", 1f, At(0.8f, "DoBossAnimTrigger"));
        // Skull and jelly: off the board at the top of the jump, onto a crowded cell, crushing what
        // stands there and around, then roots or dishes grow round it.
        Clip("jump_0", 1.5f, At(0.05f, "PlayJumpSound"), At(0.4f, "MiddleJumpAnim"), At(0.7f, "KillEnemiesAfterJump"), At(1, "FinishJumpAnim"));
        // Their death under the player's three blows; the last ends in the explosion and the win.
        Clip("death_0", 1f);
        Clip("death_1", 1f);
        Clip("death_2", 1.5f, At(0.6f, "CreateExplosion"), At(1, "CompleteLevel"), At(1, "FinishDeathAnim"));
        // Candle: the shot down its column, then a slide along the first row; the tentacles rise
        // from the trapdoors and candles fly from it, then it slides.
        Clip("attack_0", 1f, At(0.4f, "StartBullet"), At(1, "FinishShooting"));
        Clip("createTentacles_0", 1.5f, At(0.1f, "PlayBoss2CrySound"), At(0.4f, "NewTentaclesFromTrapdoors"), At(0.6f, "CandleAttack"), At(1, "FinishCreatingTentacles"));
        Loop("moveLeft", 1f);
        Loop("moveRight", 1f);
        // Mech: walks, then strikes the player or makes firecrabs.
        Loop("moveUp", 1f);
        Loop("moveDown", 1f);
        Clip("lAttack_0", 1f, At(0.3f, "PlayBoss3AttackSound"), At(0.5f, "DoBossAnimTrigger"));
        Clip("rAttack_0", 1f, At(0.3f, "PlayBoss3AttackSound"), At(0.5f, "DoBossAnimTrigger"));
        Clip("createFirecrabs_0", 1f, At(0.2f, "PlayBoss3SpamSound"), At(0.5f, "CreateFirecrabs"), At(0.7f, "DoBossAnimTrigger"));
        // Cloud: strikes the player below it, flies, falls to a magnet and sits on the ground.
        Clip("attackBelow", 1f, At(0.2f, "PlayBoss4AttackSound"), At(0.5f, "HitCatEvent"), At(1, "FinishBelowAttackEvent"));
        Clip("attackBottom_left", 1f, At(0.2f, "PlayBoss4AttackSound"), At(0.5f, "HitCatEvent"), At(1, "FinishBelowAttackEvent"));
        Clip("attackBottom_right", 1f, At(0.2f, "PlayBoss4AttackSound"), At(0.5f, "HitCatEvent"), At(1, "FinishBelowAttackEvent"));
        Clip("attackBottom_center", 1f, At(0.2f, "PlayBoss4AttackSound"), At(0.5f, "HitCatEvent"), At(1, "FinishBelowAttackEvent"));
        Loop("flying_0", 1f);
        Clip("magnetDamage_0", 1f, At(0.3f, "PlayBoss4DownSound"));
        Loop("onGround_0", 1f);
    }
}
