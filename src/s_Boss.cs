/*
 * Runs one grid boss in a turn-based level: it keeps the boss's cell (pX, pY), health and kind,
 * and after each player move ActionAfterPlayerMove picks the boss's reaction by kind. Many public
 * parameterless methods are hooks that Animator clips can call at set frames (sounds, StartBullet,
 * FinishJumpAnim, DoBossAnimTrigger), so the clips set the order of many steps. Movement runs in
 * coroutines that step one cell at a time. After each step they update pX or pY and clear whatever
 * lies under the boss. Most actions set isMoving and turn game input off at the start, then give
 * input back through CheckInputTurnOn when they end. Health starts at the level task value and
 * sets the crop of the GUI health bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class s_Boss : MonoBehaviour
{
    /// <summary>
    /// Chooses the behaviour branch everywhere; it is compared both with the literals 0 and 1 and
    /// with BossKind constants.
    /// </summary>
    public int kind;//0, 1, 2, 3, 4
    /// <summary>
    /// Variant switch read in FinishJumpAnim (what spawns around the landing cell), CreateFirecrabs
    /// (armor) and IFlyToPoint (robot armor).
    /// </summary>
    public int stage;

    /// <summary>
    /// Grid cell used as level.Map[pX, pY]; in the move code a change in X plays the down or up
    /// clip and a change in Y plays left or right. FinishDeathAnim sets both to -1.
    /// </summary>
    public int pX;
    public int pY;

    public SortingGroup sortingGroup;
    /// <summary>
    /// Eases the flight in IFlyToPoint by mapping linear progress t in 0..1 to the lerp factor.
    /// </summary>
    public AnimationCurve curve;
    public Animator anim;

    public s_spritesChangeColor changeColor;
    /// <summary>
    /// Cloud-boss state: it picks sorting order 8000 in UpdateSortingGroup and decides whether
    /// ActionAfterPlayerMove attacks or flies (true) or first lifts off (false).
    /// </summary>
    public bool inAir;

    /// <summary>
    /// The inspector value is replaced in Initialize by the level task value.
    /// </summary>
    public int hp = 999;
    
    public GameObject pExplosion;

    /// <summary>
    /// Spawn anchors: CandleAttack fires one candle per anchor, and StartBullet uses only index 0,
    /// so it needs at least one entry.
    /// </summary>
    public Transform[] dummyCoords_0;

    public GameObject pCandleAttack;
    public GameObject pCandleStart;

    public GameObject pBullet;
    public GameObject pBulletStart;

    /// <summary>
    /// Set by DoBossAnimTrigger from a clip event; IMoveAtPoint clears it and then polls it each
    /// frame to wait for that event.
    /// </summary>
    [HideInInspector]
    public bool bossAnimTrigger;

    private TAnimStatus animStatus;

    /// <summary>
    /// True while a boss action is running; other code reads it through the static IsMoving.
    /// </summary>
    [HideInInspector]
    public bool isMoving;

    [HideInInspector]
    public bool isKillAnimation;

    [HideInInspector]
    public int previousAnimIndex = -1;

    #region PROPERTIES
    /// <summary>
    /// Returns false when the level has no boss, so callers need no null check of their own.
    /// </summary>
    public static bool IsMoving()
    {
        s_Level level = s_Level.GetInstance();
        return (level.sBoss != null) && (level.sBoss.isMoving);
    }

    public TAnimStatus AnimStatus
    {
        get { return animStatus; }

        // A clip plays only when the status really changes and the object is active; statuses
        // other than Idle and Fear are stored with no clip change. The IsName check keeps a clip
        // that is already playing from restarting.
        set
        {
            if (animStatus != value)
            {
                animStatus = value;

                if (gameObject.activeSelf)
                {
                    switch (animStatus)
                    {
                        case TAnimStatus.Idle:
                            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("idle_0"))
                            {
                                anim.Play("idle_0");
                            }
                            break;
                        case TAnimStatus.Fear:

                            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("fear_0"))
                            {
                                anim.Play("fear_0");
                            }
                            break;
                    }
                }
            }
        }
    }
    #endregion

    #region UNITY
    void Awake()
    {
        Initialize();
    }
    #endregion

    /// <summary>
    /// hp and the maximum used in DoDamage both come from lData.task.value, so the bar is reset to
    /// a full crop of (1, 1) to match.
    /// </summary>
    public void Initialize()
    {
        hp = s_Level.GetInstance().lData.task.value;

        s_Level level = s_Level.GetInstance();
        s_GUI_game guiGame = s_GUI_game.GetInstance();

        guiGame.hpIndicator.Crop(new Vector2(1f, 1f));
    }

    public void ActionStartLevel()
    {
        // The candle boss opens the level with input blocked and the tentacle clip; input stays
        // off until a later step such as the end of IMoveSide calls CheckInputTurnOn.
        if (kind == BossKind.Candle)
        {
            s_Game.GetInstance().sInputGame.doInput = false;
            anim.CrossFade("createTentacles_0", 0.03f);
        }
    }

    /// <summary>
    /// Returns true in every path for the Mech and Cloud kinds, isMoving for kinds 0 and 1, and
    /// false for Candle, for an inactive boss and for any other kind.
    /// </summary>
    public bool ActionAfterPlayerMove()
    {
        s_Level level = s_Level.GetInstance();

        if (gameObject.activeSelf)
        {
            switch (kind)
            {
                case 0: //SkullBoss
                    return isMoving;
                case 1://GhostBoss
                    return isMoving;
                case BossKind.Candle://CandleBoss
                    // Shoot only starts the attack clip; the bullet and the later sideways move
                    // come from StartBullet and FinishShooting.
                    Shoot();
                    return false;
                case BossKind.Mech://Angry Skull
                    // Up to 4 cells when the boss is lined up with the cat; MoveTowardsCat drops
                    // this to 2 for a diagonal approach.
                    MoveTowardsCat(4, 0.1f);
                    return true;
                // Three cases: while a move runs, nothing is done; on the ground, the boss lifts
                // off this turn; in the air, it either attacks the cat or flies to a new cell.
                case BossKind.Cloud://CLOUD_BOSS

                    if (!isMoving)
                    {
                        if (inAir)
                        {
                            // No attack or flight while magnet bullets are still flying.
                            if (level.flyingMagnetBullets <= 0)
                            {
                                int px = level.sPlayer.pX;
                                int py = level.sPlayer.pY;

                                // The cat's own cell is covered by the boss, so it strikes
                                // straight down and blocks input until FinishBelowAttackEvent.
                                if (level.BossIsOnThisBlock(px, py, false))
                                {
                                    s_Game.GetInstance().sInputGame.doInput = false;

                                    anim.Play("attackBelow");

                                    return true;
                                }
                                else if (level.BossIsOnThisBlock(px - 1, py, false))
                                {
                                    s_Game.GetInstance().sInputGame.doInput = false;

                                    if (pY == py + 1)
                                    {
                                        anim.Play("attackBottom_left");
                                    }
                                    else if (pY == py - 1)
                                    {
                                        anim.Play("attackBottom_right");
                                    }
                                    else
                                    {
                                        anim.Play("attackBottom_center");
                                    }

                                    return true;
                                }

                                // Neither attack applies, so the boss flies away; FlyToRandomPoint
                                // turns input off itself once it finds a cell.
                                FlyToRandomPoint(0.1f);

                                return true;
                            }
                        }
                        else
                        {
                            // Lift-off turn: inAir is set before UpdateSortingGroup so the boss
                            // moves to the fixed air order 8000.
                            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss4_up);

                            anim.CrossFade("idle_0", 0.3f);

                            inAir = true;

                            UpdateSortingGroup();
                        }
                    }

                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// hp never drops below 0, yet score and the bar update on every call. Example: task value 10
    /// and hp going from 8 to 7 crops the bar to 0.7; maxHp is a float so this is not integer
    /// division.
    /// </summary>
    public void DoDamage()
    {
        if (hp > 0)
        {
            hp--;
        }

        s_Level level = s_Level.GetInstance();
        s_GUI_game guiGame = s_GUI_game.GetInstance();

        level.sPlayer.AddScore(s_Const.bossHit_score);

        float maxHp = level.lData.task.value;

        float hpPercentage = hp / maxHp;
        guiGame.hpIndicator.Crop(new Vector2(hpPercentage, 1f));

        // Kinds 0 and 1 play the damage clip even at hp 0; DamageAnimationMiddle later checks hp
        // to choose jump or idle. The Mech kind has no branch, so for it only hp, score and the
        // bar change.
        if (kind == 0)
        {
            DoColorDamage(1f);

            anim.Play("damage_0");

            s_Game.GetInstance().sShake.DoShake(0.5f, 60f, 10f, 100f, 2f);

            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss0_Damage);
        }
        else if (kind == 1)
        {
            DoColorDamage(1f);

            anim.Play("damage_0");

            s_Game.GetInstance().sShake.DoShake(0.5f, 60f, 10f, 100f, 2f);

            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss1_Damage, s_Audio.instance.clips.boss1_damage);
        }
        else if (kind == BossKind.Candle)
        {
            if (hp > 0)
            {
                DoColorDamage(1f);

                anim.Play("damage_0");

                s_Game.GetInstance().sShake.DoShake(0.5f, 60f, 10f, 100f, 2f);

                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss2_Damage);
            }
            else
            {
                // At 0 hp the candle boss is hidden right away and replaced by an explosion; no
                // death clip plays.
                gameObject.SetActive(false);

                Instantiate(pExplosion, transform.position, Quaternion.identity);

            }
        }
        else if (kind == BossKind.Cloud)
        {
            if (hp > 0)
            {
                DoColorDamage(1f);

                anim.Play("damage_0");

                s_Game.GetInstance().sShake.DoShake(0.5f, 60f, 10f, 100f, 2f);

                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss4_damage);
            }
            else
            {
                // The sound starts before SetActive(false). The explosion gets the boss's X so
                // s_bossExplosion can work from that cell.
                level.sBoss.PlayDeathSound();

                gameObject.SetActive(false);

                GameObject go = Instantiate(pExplosion, transform.position, Quaternion.identity);
                s_bossExplosion bossExplosion = go.GetComponent<s_bossExplosion>();

                if (bossExplosion != null)
                {
                    bossExplosion.DoExplosion(pX);
                }
            }
        }
    }

    /// <summary>
    /// The clip name is built from the stage number, so deathStage 2 plays "death_2"; the Animator
    /// needs a state for each stage passed in.
    /// </summary>
    public void DoDeath(int deathStage)
    {
        s_Level level = s_Level.GetInstance();
        s_GUI_game guiGame = s_GUI_game.GetInstance();

        DoColorDamage(1f);

        anim.Play(string.Format("death_{0}", deathStage));

        s_Game.GetInstance().sShake.DoShake(0.5f, 60f, 10f, 100f, 2f);
    }

    /// <summary>
    /// Only Mech and Cloud have their own death sound; every other kind uses the boss0 sound.
    /// </summary>
    public void PlayDeathSound()
    {
        switch (kind)
        {
            case BossKind.Mech: s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss3_death); break;
            case BossKind.Cloud: s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss4_death); break;
            default: s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss0_Death); break;
        }
    }

    /// <summary>
    /// Single-purpose sound hooks with no parameters, shaped to be called as clip events.
    /// </summary>
    public void PlayBoss0RootsSound()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss0_Roots);
    }

    public void PlayBoss1LaughSound()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss1_Laugh, s_Audio.instance.clips.boss1_laugh);
    }

    public void PlayBoss2CrySound()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss2_Cry);
    }

    public void PlayBoss3MoveSound()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss3_move, s_Audio.instance.clips.boss3_move);
    }

    public void PlayBoss3AttackSound()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss3_attack);
    }

    public void PlayBoss3SpamSound()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss3_spam);
    }

    public void PlayBoss4AttackSound()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss4_attack);
    }

    public void PlayBoss4DownSound()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss4_down);
    }

    /// <summary>
    /// Parameterless wrapper so MoveCatAside can be hooked from a clip; no generation follows the
    /// push.
    /// </summary>
    public void Boss2MoveCatAside()
    {
        MoveCatAside(false);
    }

    /// <summary>
    /// Clears the cell to (-1, -1) before hiding the boss at the end of its death clip.
    /// </summary>
    public void FinishDeathAnim()
    {
        pX = -1;
        pY = -1;

        gameObject.SetActive(false);
    }

    public void DoColorDamage(float iSpeed)
    {
        StartCoroutine(IColorDamage(iSpeed));
    }
    /// <summary>
    /// Red tint fading to white: t climbs from 0 to 1 at iSpeed per second and the colour is (1, t,
    /// t). At speed 1 this takes about one second; the last line forces pure white.
    /// </summary>
    private IEnumerator IColorDamage(float iSpeed)
    {
        float t = 0;

        while (t < 1)
        {
            t += Time.deltaTime * iSpeed;
            if (t > 1) t = 1;

            changeColor.SetColor(new Color(1, t, t, 1));

            yield return new WaitForEndOfFrame();
        }

        changeColor.SetColor(new Color(1, 1, 1, 1));
    }

    public void DoRedColor(float duration)
    {
        StartCoroutine(IRedColorChange(duration));
    }

    /// <summary>
    /// The opposite of IColorDamage: the colour goes from white to red over duration seconds, then
    /// snaps back to white. With duration 2 at t 0.5, tA is 0.75. A duration of 0 skips the loop
    /// and only sets white.
    /// </summary>
    private IEnumerator IRedColorChange(float duration)
    {
        float t = 0;

        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration) t = duration;

            float tA = 1 - t / duration;

            changeColor.SetColor(new Color(1, tA, tA, 1));

            yield return new WaitForEndOfFrame();
        }

        changeColor.SetColor(new Color(1, 1, 1, 1));
    }

    /// <summary>
    /// isMoving set here for kinds 0 and 1 is cleared in FinishJumpAnim, so the jump clip needs to
    /// reach that event.
    /// </summary>
    public void DamageAnimationMiddle()
    {
        if (kind == 0 || kind == 1)//Skull and Jelly boss
        {
            isMoving = true;
            
            if (hp > 0)
            {
                anim.CrossFade("jump_0", 0.5f);
            }
            else
            {
                anim.CrossFade("idle_0", 0.5f);
            }
        }
        else if (kind == BossKind.Candle) //Candle boss
        {
            anim.CrossFade("createTentacles_0", 0.03f);
        }
    }

    public void PlayJumpSound()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss0_Jump);
    }

    /// <summary>
    /// Mid-jump the boss snaps to a new cell from GetMassiveCoord; if that returns null, pX and pY
    /// stay put and the boss lands where it was.
    /// </summary>
    public void MiddleJumpAnim()
    {
        s_Level level = s_Level.GetInstance();

        GenerateNewPositionForBoss();

        transform.position = level.Map[pX, pY].transform.position;

        UpdateSortingGroup();
    }

    /// <summary>
    /// Kind 0 spawns boxes around the landing cell at stage 2 and kind-2 enemies with armor 1
    /// otherwise, then gives input back. Kind 1 spawns dishes (armor 1 from stage 1 on) and does
    /// not call CheckInputTurnOn here.
    /// </summary>
    public void FinishJumpAnim()
    {
        switch (kind)
        {
            case 0:

                isMoving = false;

                if (stage == 2)
                {
                    GenerateNewObjectsAt(pX, pY, (int)TObjectKind.Box, 0);
                }
                else
                {
                    GenerateNewEnemiesAt(pX, pY, 2, 1);
                }

                s_Game.GetInstance().CheckInputTurnOn();

                break;

            case 1:

                isMoving = false;
                
                if (stage == 0)
                {
                    GenerateNewObjectsAt(pX, pY, (int)TObjectKind.Dish, 0);
                }
                else
                {
                    GenerateNewObjectsAt(pX, pY, (int)TObjectKind.Dish, 1);
                }

                break;
        }
    }

    /// <summary>
    /// Clears the landing cell and all eight cells around it.
    /// </summary>
    public void KillEnemiesAfterJump()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss0_Down);

        s_Level level = s_Level.GetInstance();

        level.KillAtPoint(pX, pY, true, true, false, false);
        level.KillBesidePoint(TDirSize.Dir8, pX, pY, true, true, false);
    }

    /// <summary>
    /// Clears a block of 3 X rows by 4 Y columns, from pX-1..pX+1 and pY-1..pY+2, so 12 cells.
    /// </summary>
    public void KillEnemiesAfterJumpForBoss3()
    {
        s_Level level = s_Level.GetInstance();

        for (int x = pX - 1; x <= pX + 1; x++)
        {
            for (int y = pY - 1; y <= pY + 2; y++)
            {
                level.KillAtPoint(x, y, true, true, false, false);
            }
        }

        s_Game.GetInstance().sShake.DoShake(2f, 60f, 10f, 100f, 2f);
    }

    /// <summary>
    /// Footprint per kind: candle takes 3 cells along Y (pY-1..pY+1), mech 2 (pY and pY+1), cloud a
    /// 3x3 square, and every other kind just its own cell.
    /// </summary>
    public void KillEnemiesAndObjectsUnderBoss()
    {
        s_Level level = s_Level.GetInstance();

        switch (kind)
        {
            case BossKind.Candle: //Kill small
                level.KillAtPoint(pX, pY - 1, true, true, false, false);
                level.KillAtPoint(pX, pY, true, true, false, false);
                level.KillAtPoint(pX, pY + 1, true, true, false, false);
                break;

            case BossKind.Mech:
                level.KillAtPoint(pX, pY, true, true, false, false);
                level.KillAtPoint(pX, pY + 1, true, true, false, false);
                break;

            case BossKind.Cloud:
                for (int x = pX - 1; x <= pX + 1; x++)
                {
                    for (int y = pY - 1; y <= pY + 1; y++)
                    {
                        level.KillAtPoint(x, y, true, true, false, false);
                    }
                }
                break;

            default:
                level.KillAtPoint(pX, pY, true, true, false, false);
                break;
        }
    }

    public void HitCatEvent()
    {
        s_Level level = s_Level.GetInstance();

        level.sPlayer.DoHit(1, true);
    }

    public void FinishBelowAttackEvent()
    {
        s_Game.GetInstance().CheckInputTurnOn();
    }

    /// <summary>
    /// Builds a straight path along the boss's X row from the boss's Y toward the nearer edge.
    /// Example: pY 3 and height 10 give Y 3..8; pY 7 gives 7 down to 1. The path is walked as a
    /// PathKill move, and the Coroutine is returned so a caller can wait for it.
    /// </summary>
    public Coroutine MoveCatAside(bool generationAfterMove)
    {
        s_Level level = s_Level.GetInstance();

        List<TPoint> path = new List<TPoint>();

        if (pY <= 5)
        {
            for (int y = pY; y < level.height - 1; y++) //Move cat outside border
            {
                path.Add(new TPoint(pX, y));
            }
        }
        else
        {
            for (int y = pY; y > 0; y--) //Move cat outside border
            {
                path.Add(new TPoint(pX, y));
            }
        }

        level.sPlayer.isMoving = false;
        return level.sPlayer.StartMoving(path, TMoveKind.PathKill, generationAfterMove, false, false);
    }

    /// <summary>
    /// With no explosion prefab set, nothing happens, not even the shake or sound.
    /// </summary>
    public void CreateExplosion()
    {
        if (pExplosion != null)
        {
            Instantiate(pExplosion, transform.position, Quaternion.identity);
            s_Game.GetInstance().sShake.DoShake(0.5f, 60f, 10f, 100f, 2f);

            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_explosion_0);
        }
    }

    public void CompleteLevel()
    {
        s_Level level = s_Level.GetInstance();
        level.sPlayer.CheckLevelComplete(true);
    }

    /// <summary>
    /// Free cells are shuffled and paired by index with the anchors; the batch is the smaller of
    /// anchor count and free-cell count. A null anchor is skipped but still uses up its index. If
    /// nothing fired, input is given back here at once.
    /// </summary>
    public void CandleAttack()
    {
        s_Level level = s_Level.GetInstance();

        List<TPoint> coords = level.GetAvailableMapCoords(TGenerateKind.Objects, true);
        F.Shuffle(ref coords);

        int freeCoordsCount = coords.Count;
        int batchCount = dummyCoords_0.Length;

        if (batchCount > freeCoordsCount)
        {
            batchCount = freeCoordsCount;
        }

        bool attacked = false;

        for (int i = 0; i < batchCount; i++)
        {
            if (dummyCoords_0[i] != null)
            {
                attacked = true;

                Instantiate(pCandleStart, dummyCoords_0[i].position, Quaternion.identity);

                GameObject go = Instantiate(pCandleAttack, dummyCoords_0[i].position, Quaternion.identity);

                s_candleAttack candleAttack = go.GetComponent<s_candleAttack>();

                if (candleAttack != null)
                {
                    candleAttack.StartFlying(dummyCoords_0[i].position, coords[i].X, coords[i].Y);
                }
            }
        }

        if (attacked)
        {
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_fireworks_exp);
        }
        else
        {
            s_Game.GetInstance().CheckInputTurnOn();
        }
    }

    /// <summary>
    /// Start of the candle shot: the attack clip is expected to call StartBullet and then
    /// FinishShooting.
    /// </summary>
    public void Shoot()
    {
        isMoving = true;
        s_Game.GetInstance().sInputGame.doInput = false;

        anim.Play("attack_0");
    }

    /// <summary>
    /// The muzzle flash sits 0.2 above anchor 0, and the bullet is handed the boss's cell plus a
    /// start point offset by (0.1, 0.4).
    /// </summary>
    public void StartBullet()
    {
        s_Game.GetInstance().sInputGame.doInput = false;
        Instantiate(pBulletStart, (dummyCoords_0[0].position + new Vector3(0, 0.2f, 0)), Quaternion.identity);

        GameObject go = Instantiate(pBullet, dummyCoords_0[0].position, Quaternion.identity);

        s_bossBullet bullet = go.GetComponent<s_bossBullet>();

        if (bullet != null)
        {
            bullet.StartFlying(pX, pY, dummyCoords_0[0].position + new Vector3(0.1f, 0.4f, 0));
        }

        s_Game.GetInstance().sShake.DoShake(0.5f, 60f, 10f, 100f, 2f);
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss2_Shoot);
    }

    /// <summary>
    /// isMoving is cleared here, and the IMoveSide coroutine started by MoveSide sets it again if
    /// both cells are visible.
    /// </summary>
    public void FinishShooting()
    {
        isMoving = false;
        MoveSide(0.5f);
    }

    public void FinishCreatingTentacles()
    {
        MoveSide(0.1f);
    }

    /// <summary>
    /// X starts at 1, so row 0 is never checked. Active trapdoors of kind 1 or 2 are rebuilt as
    /// kind 0 and the cell is cleared.
    /// </summary>
    public void NewTentaclesFromTrapdoors()
    {
        s_Level level = s_Level.GetInstance();

        int w = level.width;
        int h = level.height;

        for (int x = 1; x < w; x++)
        {
            for (int y = 0; y < h; y++)
            {
                if (level.Map[x, y].gameObject.activeSelf) //Created block
                {
                    if (level.Map[x, y].blockKind == TBlockKind.Trapdoor) //Trapdoor
                    {
                        if (level.Map[x, y].kind == 1 || level.Map[x, y].kind == 2) //Floor 1 and 2
                        {
                            level.RecreateBlock(x, y, TBlockKind.Trapdoor, 0);
                            level.KillAtPoint(x, y, true, true, false, false);
                        }
                    }
                }
            }
        }

        s_Game.GetInstance().sShake.DoShake(2f, 60f, 10f, 100f, 2f);

        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_tentaclesCreate);
    }

    /// <summary>
    /// Creates the smaller of free-cell count and FirecrabsCreateCount. Example: 1 firecrab on the
    /// board and 5 free cells give 2 new ones. Each is set Small so GrowUpAllEnemiesAndObjects
    /// grows it in; stage 1 adds armor 1.
    /// </summary>
    public void CreateFirecrabs()
    {
        s_Level level = s_Level.GetInstance();

        int createCount = FirecrabsCreateCount();

        s_Prefabs_game pGame = s_Prefabs_game.GetInstance();

        List<TPoint> coords = new List<TPoint>();

        coords = level.GetAvailableMapCoords(TGenerateKind.Objects, false);
        F.Shuffle(ref coords);

        int freeCoordsCount = coords.Count;

        if ((freeCoordsCount > 0) && (createCount > 0))
        {
            DoColorDamage(1f);

            if (freeCoordsCount > createCount)
            {
                freeCoordsCount = createCount;
            }

            int armor = 0;
            if (stage == 1)
            {
                armor = 1;
            }

            for (int i = 0; i < freeCoordsCount; i++)
            {
                level.RecreateObject(coords[i].X, coords[i].Y, (int)TObjectKind.Firecrab, armor);

                if (level.Objects[coords[i].X, coords[i].Y] != null)
                {
                    level.Objects[coords[i].X, coords[i].Y].sizeStatus = TSizeStatus.Small;
                }
            }

            level.GrowUpAllEnemiesAndObjects();
        }
    }
    #region BossLogic
    /// <summary>
    /// With 3 or more firecrabs already present this returns 0, so CreateFirecrabs does nothing.
    /// </summary>
    int FirecrabsCreateCount()
    {
        int max = 3; //Max 3 firecrabs on the board
        int count = s_Level.GetInstance().GetObjectsCount(TObjectKind.Firecrab);
        int val = max - count;
        if (val < 0) val = 0;

        return val;
    }

    void GenerateNewPositionForBoss()
    {
        s_Level level = s_Level.GetInstance();

        TPoint coord = level.GetMassiveCoord(pX, pY, false);

        if (coord != null)
        {
            pX = coord.X;
            pY = coord.Y;
        }
    }

    /// <summary>
    /// Neighbours come from F.dir8 around the boss cell (pX, pY). An iKind of -1 rolls a new random
    /// colour for each of the eight cells.
    /// </summary>
    void GenerateNewEnemiesAt(int iX, int iY, int iKind, int iArmor)
    {
        s_Level level = s_Level.GetInstance();

        int cKind = iKind;

        for (int i = 0; i < 8; i++)
        {
            if (iKind == -1)
            {
                cKind = level.GetEnemyRandomColor();
            }

            int cX = pX + F.dir8[i].X;
            int cY = pY + F.dir8[i].Y;

            CreateEnemyAt(cX, cY, cKind, iArmor);
        }
    }

    /// <summary>
    /// Same as the enemy version, but only on the four cells from F.dir.
    /// </summary>
    void GenerateNewObjectsAt(int iX, int iY, int iKind, int iArmor)
    {
        s_Level level = s_Level.GetInstance();

        for (int i = 0; i < 4; i++)
        {
            int cX = pX + F.dir[i].X;
            int cY = pY + F.dir[i].Y;

            CreateObjectAt(cX, cY, iKind, iArmor);
        }
    }

    /// <summary>
    /// Skips X or Y equal to 0, cells out of range, inactive blocks and occupied blocks. Anything
    /// placed starts Small and grows in.
    /// </summary>
    void CreateEnemyAt(int iX, int iY, int iKind, int iArmor)
    {
        s_Level level = s_Level.GetInstance();

        if ((iX > 0) && (iX < level.width) && (iY > 0) && (iY < level.height) && (level.Map[iX, iY].gameObject.activeSelf) && (level.BlockIsEmpty(new TPoint(iX, iY))))
        {
            level.RecreateEnemy(iX, iY, iKind, iArmor);
            level.Enemies[iX, iY].sizeStatus = TSizeStatus.Small;
            level.Enemies[iX, iY].GrowUp();
        }
    }

    void CreateObjectAt(int iX, int iY, int iKind, int iArmor)
    {
        s_Level level = s_Level.GetInstance();

        if ((iX > 0) && (iX < level.width) && (iY > 0) && (iY < level.height) && (level.Map[iX, iY].gameObject.activeSelf) && (level.BlockIsEmpty(new TPoint(iX, iY))))
        {
            level.RecreateObject(iX, iY, iKind, iArmor);
            level.Objects[iX, iY].sizeStatus = TSizeStatus.Small;
            level.Objects[iX, iY].GrowUp();
        }
    }
    #endregion


    /// <summary>
    /// Candle always draws at 9900 and an airborne cloud at 8000. Mech and a grounded cloud draw at
    /// block order + sortingDefaultValue + 9, and other kinds at + 3, so they sort with the row
    /// they stand on.
    /// </summary>
    public void UpdateSortingGroup()
    {
        s_Level level = s_Level.GetInstance();

        switch (kind)
        {
            case BossKind.Candle: //Candle on top
                sortingGroup.sortingOrder = 9900;
                break;

            case BossKind.Mech: //Angry skull 
                sortingGroup.sortingOrder = level.Map[pX, pY].sortingGroup.sortingOrder + s_Level.sortingDefaultValue + 9;
                break;

            case BossKind.Cloud: //CloudBoss
                if (inAir)
                {
                    sortingGroup.sortingOrder = 8000;
                }
                else
                {
                    sortingGroup.sortingOrder = level.Map[pX, pY].sortingGroup.sortingOrder + s_Level.sortingDefaultValue + 9;
                }
                break;

            default:
                sortingGroup.sortingOrder = level.Map[pX, pY].sortingGroup.sortingOrder + s_Level.sortingDefaultValue + 3;
                break;
        }
    }
    #region MOVE_SERIES_01
    /// <summary>
    /// The target is always X 1 with a new Y. Unity's integer Random.Range excludes its max, so
    /// Range(2, 3) is always 2, and pY 5 gives 5 plus 2 times F.GetRandomSign(). Above 5, Y comes
    /// from 2..pY-3; for example pY 8 gives 2 to 5.
    /// </summary>
    public void MoveSide(float crossDuration)
    {
        s_Game.GetInstance().sInputGame.doInput = false;

        TPoint iA = new TPoint(pX, pY);

        int iB_Y = UnityEngine.Random.Range(2, 8);

        if (pY == 5)
        {
            iB_Y = pY + UnityEngine.Random.Range(2, 3) * F.GetRandomSign();
        }
        else if (pY < 5)
        {
            iB_Y = UnityEngine.Random.Range(8, pY + 2);
        }
        else
        {
            iB_Y = UnityEngine.Random.Range(2, pY - 2);
        }

        TPoint iB = new TPoint(1, iB_Y);

        StartCoroutine(IMoveSide(iA, iB, crossDuration));
    }

    /// <summary>
    /// The steps run along Y using the current pX, one cell each quarter second (speed 4), clearing
    /// the footprint after each. Whether or not the cells were visible, the cell is then set to iB,
    /// isMoving cleared and input given back.
    /// </summary>
    IEnumerator IMoveSide(TPoint iA, TPoint iB, float crossDuration)
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss2_Move);

        s_Level level = s_Level.GetInstance();

        if (level.BlockCreatedAndVisible(iA.X, iA.Y) && level.BlockCreatedAndVisible(iB.X, iB.Y))
        {
            isMoving = true;

            Transform tr = transform;

            float speed = 4;
            anim.speed = 3;

            if (iB.Y < iA.Y)
            {
                anim.CrossFade("moveLeft", crossDuration);

                for (int y = iA.Y - 1; y >= iB.Y; y--)
                {
                    Vector3 vA = level.Map[pX, pY].transform.localPosition;
                    Vector3 vB = level.Map[pX, y].transform.localPosition;

                    float t = 0;
                    while (t < 1)
                    {
                        t += Time.deltaTime * speed;
                        if (t > 1) t = 1;

                        tr.localPosition = Vector3.Lerp(vA, vB, t);

                        yield return new WaitForEndOfFrame();
                    }

                    pY = y;

                    KillEnemiesAndObjectsUnderBoss();
                }
            }
            else
            {
                anim.CrossFade("moveRight", crossDuration);

                for (int y = iA.Y + 1; y <= iB.Y; y++)
                {
                    Vector3 vB = level.Map[pX, pY].transform.localPosition;
                    Vector3 vA = level.Map[pX, y].transform.localPosition;

                    float t = 0;
                    while (t < 1)
                    {
                        t += Time.deltaTime * speed;
                        if (t > 1) t = 1;

                        tr.localPosition = Vector3.Lerp(vB, vA, t);

                        yield return new WaitForEndOfFrame();
                    }

                    pY = y;

                    KillEnemiesAndObjectsUnderBoss();
                }
            }

            s_Audio.instance.StopSfx(s_Audio.instance.sfx.sfx_boss2_Move);

            anim.CrossFade("idle_0", 0.3f);
            anim.speed = 1;
        }

        pX = iB.X;
        pY = iB.Y;

        isMoving = false;

        s_Game.GetInstance().CheckInputTurnOn();

        yield return new WaitForEndOfFrame();
    }
    #endregion

    #region MOVE SERIES_02
    /// <summary>
    /// Looks 2 to 4 cells out in each of four directions and stops a direction at its first bad
    /// cell. A good cell and the one at Y+1 must be visible, its X must differ from the cat's, and
    /// neither Y nor Y+1 may equal the cat's Y.
    /// </summary>
    public void MoveAtRandomPoint(float crossDuration)
    {
        s_Level level = s_Level.GetInstance();

        s_Game.GetInstance().sInputGame.doInput = false;

        int a = 2;
        int b = 4;

        TPoint A = new TPoint(pX, pY);

        List<TPoint> coords = new List<TPoint>();
        
        for (int i = 0; i < 4; i++)
        {
            for (int dist = a; dist <= b; dist++)
            {
                int iX = pX + F.dir[i].X * dist;
                int iY = pY + F.dir[i].Y * dist;

                if (level.BlockCreatedAndVisible(iX, iY) && level.BlockCreatedAndVisible(iX, iY + 1) && (iX != level.sPlayer.pX) && (iY != level.sPlayer.pY) && ((iY + 1) != level.sPlayer.pY))
                {
                    coords.Add(new TPoint(iX, iY));
                }
                else
                {
                    break;
                }
            }
        }

        if (coords.Count > 0)
        {
            F.Shuffle(ref coords);

            TPoint B = coords[0];

            float absX = Mathf.Abs(A.X - B.X);
            float absY = Mathf.Abs(A.Y - B.Y);
            // Longer jumps run faster: a 3-cell target gives 1.3 + 0.3 = 1.6. Since candidates are
            // at most 4 cells away, a cap of 777 never applies.
            float val = (absX + absY) * 0.1f;

            float speed = 1.3f + val;

            StartCoroutine(IMoveAtPoint(A, B, crossDuration, speed, 777));
        }
        else
        {
            // With no candidate the boss stays put and only input is given back.
            s_Game.GetInstance().CheckInputTurnOn();
        }
    }

    public void MoveTowardsCat(int maxSteps, float crossDuration)
    {
        s_Level level = s_Level.GetInstance();

        TPoint pCat = new TPoint(level.sPlayer.pX, level.sPlayer.pY);
        TPoint bCoord = new TPoint(pX, pY);

        TPoint boundCoord = null;

        // Same X: when the cat is at a larger Y the target is one Y short of it, so the boss's
        // second footprint cell (pY+1) lands on the cat; otherwise the target is the cat's own
        // cell.
        if (pCat.X == pX)
        {
            if (pCat.Y > pY)
            {
                boundCoord = new TPoint(pCat.X, pCat.Y - 1);
            }
            else
            {
                boundCoord = new TPoint(pCat.X, pCat.Y);
            }
        }
        else if ((pCat.Y == pY) || (pCat.Y == pY + 1))
        {
            boundCoord = new TPoint(pCat.X, pY);
        }
        else
        {
            // Diagonal: the boss goes along the axis with the larger gap, for at most 2 cells.
            // Example: boss (3,3), cat (7,5) gives target (7,3), and the cap stops it at (5,3).
            int absX = Mathf.Abs(pX - pCat.X);
            int absY = Mathf.Abs(pY - pCat.Y);

            if (absX >= absY)
            {
                boundCoord = new TPoint(pCat.X, pY);
            }
            else
            {
                boundCoord = new TPoint(pX, pCat.Y);
            }

            maxSteps = 2;
        }

        if (boundCoord != null)
        {
            s_Game.GetInstance().sInputGame.doInput = false;

            // Speed is 1.3 plus 0.1 per cell of gap; in the example above, 1.3 + 0.4 = 1.7.
            float absX = Mathf.Abs(bCoord.X - boundCoord.X) * 0.1f;
            float absY = Mathf.Abs(bCoord.Y - boundCoord.Y) * 0.1f;
            float val = 1.3f + absX + absY;

            StartCoroutine(IMoveAtPoint(bCoord, boundCoord, crossDuration, val, maxSteps));
        }
    }

    /// <summary>
    /// Moves along X if X differs, otherwise along Y, never both. The step cap changes iB itself,
    /// so the final pX/pY use the capped cell. Speed starts at 0 and ramps up (3 per second on X, 4
    /// on Y) to maxSpeed. Speed is kept between cells, so only the early cells accelerate.
    /// </summary>
    IEnumerator IMoveAtPoint(TPoint iA, TPoint iB, float crossDuration, float iSpeed, int maxSteps)
    {
        s_Level level = s_Level.GetInstance();

        if (level.BlockCreatedAndVisible(iA.X, iA.Y) && level.BlockCreatedAndVisible(iB.X, iB.Y))
        {
            isMoving = true;

            Transform tr = transform;
            
            float speed = 0;
            float maxSpeed = iSpeed;

            float t = 0;

            if (iB.X > iA.X) //Go down
            {
                //Max vector
                if (iB.X - iA.X > maxSteps)
                {
                    iB.X = iA.X + maxSteps;
                }

                maxSpeed = iSpeed * 1f;
                anim.speed = maxSpeed * 0.7f;
                anim.CrossFade("moveDown", crossDuration);

                for (int x = iA.X + 1; x <= iB.X; x++)
                {
                    // Sorting is updated from the cell the boss is leaving before each step, so it
                    // layers correctly while crossing rows.
                    sortingGroup.sortingOrder = level.Map[pX, pY].sortingGroup.sortingOrder + s_Level.sortingDefaultValue + 9;
                    Vector3 vA = level.Map[pX, pY].transform.localPosition;
                    Vector3 vB = level.Map[x, pY].transform.localPosition;

                    t = 0;
                    while (t < 1)
                    {
                        if (speed < maxSpeed) speed += Time.deltaTime * 3;
                        if (speed > maxSpeed) speed = maxSpeed;

                        t += Time.deltaTime * speed;
                        if (t > 1) t = 1;

                        tr.localPosition = Vector3.Lerp(vA, vB, t);

                        yield return new WaitForEndOfFrame();
                    }

                    pX = x;

                    KillEnemiesAndObjectsUnderBoss();
                }
            }
            else if (iB.X < iA.X) //Go up
            {
                //Max vector
                if (iA.X - iB.X > maxSteps)
                {
                    iB.X = iA.X - maxSteps;
                }

                maxSpeed = iSpeed * 1f;
                anim.speed = maxSpeed;
                anim.CrossFade("moveUp", crossDuration);

                for (int x = iA.X - 1; x >= iB.X; x--)
                {
                    sortingGroup.sortingOrder = level.Map[pX, pY].sortingGroup.sortingOrder + s_Level.sortingDefaultValue + 9;
                    Vector3 vB = level.Map[pX, pY].transform.localPosition;
                    Vector3 vA = level.Map[x, pY].transform.localPosition;

                    t = 0;
                    while (t < 1)
                    {
                        if (speed < maxSpeed) speed += Time.deltaTime * 3;
                        if (speed > maxSpeed) speed = maxSpeed;

                        t += Time.deltaTime * speed;
                        if (t > 1) t = 1;

                        tr.localPosition = Vector3.Lerp(vB, vA, t);

                        yield return new WaitForEndOfFrame();
                    }

                    pX = x;

                    KillEnemiesAndObjectsUnderBoss();
                }
            }
            else if (iB.Y < iA.Y)//Go left
            {
                //Max vector
                if (iA.Y - iB.Y > maxSteps)
                {
                    iB.Y = iA.Y - maxSteps;
                }

                // Moves along Y run 1.5 times faster than moves along X.
                maxSpeed = iSpeed * 1.5f;
                anim.speed = maxSpeed;
                anim.CrossFade("moveLeft", crossDuration);

                for (int y = iA.Y - 1; y >= iB.Y; y--)
                {
                    sortingGroup.sortingOrder = level.Map[pX, pY].sortingGroup.sortingOrder + s_Level.sortingDefaultValue + 9;
                    Vector3 vA = level.Map[pX, pY].transform.localPosition;
                    Vector3 vB = level.Map[pX, y].transform.localPosition;

                    t = 0;
                    while (t < 1)
                    {
                        if (speed < maxSpeed) speed += Time.deltaTime * 4;
                        if (speed > maxSpeed) speed = maxSpeed;

                        t += Time.deltaTime * speed;
                        if (t > 1) t = 1;

                        tr.localPosition = Vector3.Lerp(vA, vB, t);

                        yield return new WaitForEndOfFrame();
                    }

                    pY = y;

                    KillEnemiesAndObjectsUnderBoss();
                }
            }
            else //Go right
            {
                //Max vector
                if (iB.Y - iA.Y > maxSteps)
                {
                    iB.Y = iA.Y + maxSteps;
                }

                maxSpeed = iSpeed * 1.5f;
                anim.speed = maxSpeed;
                anim.CrossFade("moveRight", crossDuration);

                for (int y = iA.Y + 1; y <= iB.Y; y++)
                {
                    sortingGroup.sortingOrder = level.Map[pX, pY].sortingGroup.sortingOrder + s_Level.sortingDefaultValue + 9;
                    Vector3 vB = level.Map[pX, pY].transform.localPosition;
                    Vector3 vA = level.Map[pX, y].transform.localPosition;

                    t = 0;
                    while (t < 1)
                    {
                        if (speed < maxSpeed) speed += Time.deltaTime * 4;
                        if (speed > maxSpeed) speed = maxSpeed;

                        t += Time.deltaTime * speed;
                        if (t > 1) t = 1;

                        tr.localPosition = Vector3.Lerp(vB, vA, t);

                        yield return new WaitForEndOfFrame();
                    }

                    pY = y;

                    KillEnemiesAndObjectsUnderBoss();
                }
            }

            // The cell is set from the capped target before the attack check, so BossIsOnThisBlock
            // sees the boss's final position.
            pX = iB.X;
            pY = iB.Y;
            anim.speed = 1;

            if (level.BossIsOnThisBlock(level.sPlayer.pX, level.sPlayer.pY, true))
            {
                // The attack clip depends on whether the cat shares the boss's first Y column.
                if (pY == level.sPlayer.pY)
                {
                    anim.CrossFade("lAttack_0", 0.3f);
                }
                else
                {
                    anim.CrossFade("rAttack_0", 0.3f);
                }

                //Wait for animation
                bossAnimTrigger = false;
                // Waits until a clip event calls DoBossAnimTrigger; the hit lands only after that,
                // and a cat that survives is pushed aside.
                while ((anim != null) && (!bossAnimTrigger))
                {
                    yield return null;
                }

                yield return StartCoroutine(level.sPlayer.IHit(1, false));

                if(level.sPlayer.health > 0)
                    MoveCatAside(false);
            }
            else
            {
                bossAnimTrigger = false;

                // No cat under the boss, so it plays the firecrab clip and waits for its trigger
                // in the same way.
                anim.CrossFade("createFirecrabs_0", 0.15f);

                //Wait for animation
                while ((anim != null) && (!bossAnimTrigger))
                {
                    yield return null;
                }
            }
        }

        // The final pX/pY assignment repeats the one above. The actions the player's move deferred
        // are then run.
        UpdateSortingGroup();

        pX = iB.X;
        pY = iB.Y;

        isMoving = false;

        s_Game.GetInstance().CheckInputTurnOn();
        level.sPlayer.ActionsAfterPlayerMove(true, true);

        yield return new WaitForEndOfFrame();
    }
    #endregion

    public void DoBossAnimTrigger()
    {
        bossAnimTrigger = true;
    }

    #region BOSS 4 - FLY TO RANDOM POINT
    /// <summary>
    /// Clip-event version of lifting off.
    /// </summary>
    public void InAirOn()
    {
        inAir = true;
        UpdateSortingGroup();
    }

    /// <summary>
    /// Boss 4 picks a landing cell.
    /// </summary>
    public void FlyToRandomPoint(float iCrossfade)
    {
        // Candidates lie within a margin of the board (X 2..width-2, Y 2..height-3), not on the
        // current cell, on active blocks, and not on the cat's current or target cell or one Y
        // either side of it.
        s_Level level = s_Level.GetInstance();

        List<TPoint> coords = new List<TPoint>();
        List<int> counts = new List<int>();

        for (int x = 2; x < level.width - 1; x++)
        {
            for (int y = 2; y < level.height - 2; y++)
            {
                if ((pX == x) && (pY == y))
                    continue;

                if (level.Map[x, y].gameObject.activeSelf)
                {
                    if ((x != level.sPlayer.pX) || ((y != level.sPlayer.pY) && (y - 1 != level.sPlayer.pY) && (y + 1 != level.sPlayer.pY)))
                    {
                        if ((x != level.sPlayer.targetX) || ((y != level.sPlayer.targetY) && (y - 1 != level.sPlayer.targetY) && (y + 1 != level.sPlayer.targetY)))
                        {
                            counts.Add(level.EnemiesCountAtPoint(x, y));
                            coords.Add(F.Point(x, y));
                        }
                    }
                }
            }
        }

        // Coords and enemy counts are shuffled together so each cell keeps its count, then F.Sort
        // orders them by count and the last entry is chosen. With no candidate nothing starts and
        // input is left as it was.
        F.Shuffle(ref coords, ref counts);
        F.Sort(ref coords, counts);

        int count = coords.Count;

        if (count > 0)
        {
            s_Game.GetInstance().sInputGame.doInput = false;

            StartCoroutine(IFlyToPoint(coords[count - 1], 0.5f, iCrossfade));
        }
    }

    /// <summary>
    /// Flies in 1/iSpeed seconds (2 s at 0.5) along the curve, then idles for 0.25 s before taking
    /// the new cell. inAir stays true after landing.
    /// </summary>
    IEnumerator IFlyToPoint(TPoint iB, float iSpeed, float iCrossfade)
    {
        s_Level level = s_Level.GetInstance();

        isMoving = true;

        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss4_fly);

        inAir = true;
        UpdateSortingGroup();
        anim.CrossFade("flying_0", iCrossfade);

        Vector3 vA = transform.localPosition;
        Vector3 vB = level.Map[iB.X, iB.Y].transform.localPosition;

        float t = 0;

        while (t < 1)
        {
            t += Time.deltaTime * iSpeed;
            if (t > 1) t = 1;

            float eval = curve.Evaluate(t);

            transform.localPosition = Vector3.Lerp(vA, vB, eval);

            yield return new WaitForEndOfFrame();
        }

        anim.CrossFade("idle_0", 0.3f);

        t = 0;
        while (t < 0.25f)
        {
            t += Time.deltaTime * 1f;

            yield return new WaitForEndOfFrame();
        }

        pX = iB.X;
        pY = iB.Y;

        // The 3x3 footprint is cleared, then up to three robots are placed at Y-1, X+1 and Y+1,
        // skipping any cell next to the player. Stage 1 gives the X+1 robot armor 1.
        KillEnemiesAndObjectsUnderBoss();

        yield return new WaitForEndOfFrame();

        if (stage == 1)
        {
            if (!level.PlayerBesideThisPoint(pX, pY - 1))
            {
                CreateObjectAt(pX, pY - 1, (int)TObjectKind.Robot, 0);
            }

            if (!level.PlayerBesideThisPoint(pX + 1, pY))
            {
                CreateObjectAt(pX + 1, pY, (int)TObjectKind.Robot, 1);
            }

            if (!level.PlayerBesideThisPoint(pX, pY + 1))
            {
                CreateObjectAt(pX, pY + 1, (int)TObjectKind.Robot, 0);
            }
        }
        else
        {
            if (!level.PlayerBesideThisPoint(pX, pY - 1))
            {
                CreateObjectAt(pX, pY - 1, (int)TObjectKind.Robot, 0);
            }

            if (!level.PlayerBesideThisPoint(pX + 1, pY))
            {
                CreateObjectAt(pX + 1, pY, (int)TObjectKind.Robot, 0);
            }

            if (!level.PlayerBesideThisPoint(pX, pY + 1))
            {
                CreateObjectAt(pX, pY + 1, (int)TObjectKind.Robot, 0);
            }
        }

        s_Game.GetInstance().sShake.DoShake(0.5f, 40f, 5f, 75f, 1.5f);

        s_Game.GetInstance().CheckInputTurnOn();

        isMoving = false;

        s_Game.GetInstance().CheckInputTurnOn();

        level.sPlayer.ActionsAfterPlayerMove(true, true);
    }

    /// <summary>
    /// Magnet hit on the cloud boss: it stays busy for 2 seconds and then comes down to the ground.
    /// </summary>
    public void LayDown()
    {
        isMoving = true;
        s_Game.GetInstance().sInputGame.doInput = false;

        StartCoroutine(ILaydown());
    }

    IEnumerator ILaydown()
    {
        s_Level level = s_Level.GetInstance();

        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boss4_damage);
        anim.Play("magnetDamage_0");

        float t = 0;

        // The footprint is cleared at the start of the fall, before the 2-second wait.
        KillEnemiesAndObjectsUnderBoss();

        while (t < 2f)
        {
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // inAir is cleared before UpdateSortingGroup so the grounded boss goes back to its
        // block-based order.
        inAir = false;
        isMoving = false;

        level.sPlayer.ActionsAfterPlayerMove(true, false);
        UpdateSortingGroup();

        s_Game.GetInstance().CheckInputTurnOn();
    }
    #endregion
}
