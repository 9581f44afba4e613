/*
 * Runs the player piece on the level grid: moving along a path, fighting, taking damage and
 * checking whether the level task is met. StartMoving checks a path and starts the IMove
 * coroutine, which lerps the sprite cell by cell and resolves enemies, objects, the boss and
 * blocks at each cell. Strikes and explosions are synchronised by polling hitWasMade flags that
 * animation components set. Animation state is switched by hiding the other child objects and
 * enabling one, with moveDirection caching the current walk pose. The isMoving flag is the shared
 * guard against overlapping moves, and ActionsAfterPlayerMove, usually run when IMove finishes,
 * drives generation, enemy mood and the level-complete check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class s_Player: MonoBehaviour {
    /// <summary>
    /// Grid cell of the player; changed only when a move ends (taken from the destination block's
    /// own pX/pY) or when a teleport relocates it, so during a walk it still holds the starting
    /// cell.
    /// </summary>
    public int pX,
    pY;
    /// <summary>
    /// Sorting order is kept at the entered cell's order plus 1004 while walking, and raised to
    /// 8500 while striking or finishing the boss.
    /// </summary>
    public SortingGroup sortingGroup;
    /// <summary>
    /// IMove copies the incoming points into this list, so adding or removing items in the caller's
    /// list after the start does not change the walk.
    /// </summary>
    private List < TPoint > path = new List < TPoint > ();
    /// <summary>
    /// -1 means no walk pose is shown; 0 to 3 index moveObjects. Every non-walk animation resets it
    /// to -1, so the next UpdateMovingDirection sees a change and enables a walk object again.
    /// </summary>
    private int moveDirection = -1;
    public Transform objectsParent;
    public GameObject idleObject;
    /// <summary>
    /// Indexed by moveDirection: 0 steps to lower X, 1 to lower Y, 2 to higher X, 3 to higher Y.
    /// </summary>
    public GameObject[] moveObjects;
    public GameObject[] attackBottomObjects;
    public GameObject[] attackBossObjects;
    public GameObject hitBoxObject;
    public GameObject damageObject;
    public GameObject fearObject;
    public GameObject deathObject;
    public GameObject winObject;
    public GameObject boosterCalmdownObject;
    public GameObject boosterSwordsObject;
    public GameObject boosterBerserkObject;
    public GameObject boosterLightningObject;
    public GameObject teleportObject;
    public GameObject moveShadow;
    /// <summary>
    /// Needs at least three entries: 0 for a normal walk, 1 for berserk, 2 for teleport.
    /// </summary>
    public GameObject[] moveFxs;
    public GameObject nightLight;
    public GameObject mistLight;
    public int health = 3;
    /// <summary>
    /// Indexed by the level task's kind in CheckLevelComplete, so that kind must be 0 to 2.
    /// </summary>
    public int[] killedEnemies = new int[3];
    public int[] unarmoredEnemies = new int[3];
    /// <summary>
    /// Index of the last random attack pose, passed back to F.GetNewRandomInt with the pose count
    /// on the next swing.
    /// </summary>
    private int prevAttackAnimIndex = -1;
    /// <summary>
    /// Last point of the current path, read after the walk loop to set pX/pY.
    /// </summary>
    private TPoint B;
    /// <summary>
    /// Start and end world positions of the segment being lerped.
    /// </summary>
    private Vector2 vA,
    vB;
    /// <summary>
    /// Lerp rate per second for one cell; also scales the walk animators' playback speed.
    /// </summary>
    private float speed = 0f;
    /// <summary>
    /// True from StartMoving until IMove finishes or teleports; StartMoving refuses new paths while
    /// it is set, and the booster methods also set it.
    /// </summary>
    public bool isMoving = false;
    [HideInInspector]
    public TObjectKind pickedObject = TObjectKind.None;
    /// <summary>
    /// -777 until the first accepted path, which sets these to that path's last point.
    /// </summary>
    [HideInInspector]
    public int targetX = -777,
    targetY = -777;
    public int destroyedBoxes = 0;
    public int destroyedDishes = 0;
    public int killedActinies = 0;
    public int destroyedBurningGrounds = 0;
    public int destroyedMutationGrounds = 0;
    public int destroyedBoilers = 0;
    public int killedFirecrabs = 0;
    public int killedRobots = 0;
    public int killedTentacles = 0;
    public int destroyedIceGrounds = 0;
    public int teleportsVisited = 0;
    public int levelScore = 0,
    hpLost = 0;
    /// <summary>
    /// Incremented once per IMove.
    /// </summary>
    [HideInInspector]
    public int
    move;     // for generate new enemy
    /// <summary>
    /// Counts strikes during the current turn; ActionsAfterPlayerMove resets it to 0 when the level
    /// is not complete.
    /// </summary>
    [HideInInspector]
    private int combo = 0;
    private bool berserk;
    public Coroutine moveCoroutine;
    /// <summary>
    /// Every set, including the reset to 0, raises the profile's maxCombo if exceeded and re-checks
    /// awards.
    /// </summary>
    public int Combo {
        get {
            return combo;
        }
        set {
            SaveData currentProfile = s_Common.instance.currentProfile;
            combo = value;
            if (combo > currentProfile.maxCombo) {
                currentProfile.maxCombo = combo;
            }

            s_Awards.CheckForNewAwards(null);
        }
    }

    /// <summary>
    /// Reacts only to a real change: turning on plays the berserk booster animation, turning off
    /// returns to idle. IMove turns it off at the end of each walk.
    /// </summary>
    public bool Berserk {
        get {
            return berserk;
        }
        set {
            if (berserk != value) {
                berserk = value;

                if (berserk) {
                    DoBerserk();
                } else {
                    DoIdleAnimation();
                }
            }
        }
    }

    /// <summary>
    /// Pushes the starting health to the GUI.
    /// </summary>
    void Start() {
        UpdateHealth();
    }

    // Use this for initialization after entering
    public void Initialize() {
        SaveData currentProfile = s_Common.instance.currentProfile;
        if (currentProfile != null) {
            health = s_Const.difficultyHealth[currentProfile.difficulty];
        }
    }

    /// <summary>
    /// Falls back to 1 as a neutral multiplier when no profile is loaded; GetDifficultyCommonRatio
    /// below does the same.
    /// </summary>
    public float GetDifficultyMovesRatio() {
        SaveData currentProfile = s_Common.instance.currentProfile;
        if (currentProfile != null) {
            return s_Const.difficultyMovesRatio[currentProfile.difficulty];
        } else {
            return 1;
        }
    }

    public float GetDifficultyCommonRatio() {
        SaveData currentProfile = s_Common.instance.currentProfile;
        if (currentProfile != null) {
            return s_Const.difficultyCommonRatio[currentProfile.difficulty];
        } else {
            return 1;
        }
    }

    public void SetNightLight(bool value) {
        if (nightLight != null) {
            nightLight.SetActive(value);
        }
    }

    public void SetMistLight(bool value) {
        if (mistLight != null) {
            mistLight.SetActive(value);
        }
    }

    /// <summary>
    /// Turns every trail effect off, then turns on exactly the one for this move kind, so effects
    /// from a previous kind never linger.
    /// </summary>
    private void SetMoveFx(TMoveKind iMoveKind) {
        int cnt = moveFxs.Length;
        for (int i = 0; i < cnt; i++) {
            moveFxs[i].SetActive(false);
        }

        if (iMoveKind == TMoveKind.Berserk) {
            moveFxs[1].SetActive(true);
        } else if (iMoveKind == TMoveKind.Teleport) {
            moveFxs[2].SetActive(true);
        } else {
            moveFxs[0].SetActive(true);
        }
    }

    /// <summary>
    /// Returns null without doing anything for paths under two points or while a move is in
    /// progress; otherwise returns the coroutine so callers can yield on it. A Berserk move spends
    /// one mana from inventory slot 2 before starting.
    /// </summary>
    public Coroutine StartMoving(List < TPoint > iPath, TMoveKind moveKind, bool generationAfterMove, bool checkLevelComplete, bool bossFinalAction) {
        // An empty list would also make iPath[iPath.Count - 1] below out of range.
        if (iPath.Count < 2) {
            return null; // very important to have more than 1 point!
        }

        if (isMoving) {
            return null;
        }

        // Stops any earlier move coroutine still referenced before its handle is replaced.
        if (moveCoroutine != null) {
            StopCoroutine(moveCoroutine);
            moveCoroutine = null;
        }

        targetX = iPath[iPath.Count - 1].X;
        targetY = iPath[iPath.Count - 1].Y;

        if (moveKind == TMoveKind.Berserk) {
            s_GUI_game gui = s_GUI_game.GetInstance();
            if (gui != null) {
                gui.sInventory.slots[2].Mana = (gui.sInventory.slots[2].Mana - 1);
                gui.sInventory.slots[2].SetFxEnabled(false);
            }
        }

        // Set here rather than inside IMove so the guard above holds from the moment the path is
        // accepted.
        isMoving = true;

        moveCoroutine = StartCoroutine(
            IMove(iPath, moveKind, generationAfterMove, checkLevelComplete, bossFinalAction)
        );
        return moveCoroutine;
    }

    /// <summary>
    /// Walks the path segment by segment; after each step it applies cell effects, at the last cell
    /// it strikes whatever stands there, lets angry neighbours hit on a Walk, and swings at
    /// matches. After the loop it settles position, waits for effects, and hands over to the boss
    /// action, dynamite throw or ActionsAfterPlayerMove.
    /// </summary>
    IEnumerator IMove(List < TPoint > iPath, TMoveKind moveKind, bool generationAfterMove, bool checkLevelComplete, bool bossFinalAction) {
        s_Dialog.HideTutorialObject();

        s_GUI_game.GetInstance().sInventory.TurnOffBerserkSlot();

        s_Level lev = s_Level.GetInstance();
        s_Game game = s_Game.GetInstance();

        SetMoveFx(moveKind);

        move++;
        lev.DoHarder();

        // Captured before the copy below; the end-of-walk code reads it after the loop.
        B = iPath[iPath.Count - 1];

        // start point
        transform.position = lev.Map[iPath[0].X, iPath[0].Y].transform.position;

        path.Clear();
        for (int i = 0; i < iPath.Count; i++) {
            path.Add(iPath[i]);
        }

        speed = (1f * path.Count);
        if (speed > 10f) {
            speed = 10f;
        }

        // With this rate one cell takes about 1/15 s: at 60 fps t grows by about 0.25 per frame,
        // so four frames per cell.
        speed = 15f;

        // Steps are moves - 1: a 4-point path gives 3 segments, and ind equals moves - 1 only
        // after the third.
        int moves = path.Count;
        float t = 0f; // for lerp
        int ind = 0;
        bool moveCatAside = false;

        StopIdleAnimation();
        moveShadow.SetActive(true);

        for (int i = 0; i < (moves - 1); i++) { // move
            int damage = 0;
            vA = lev.Map[path[ind].X, path[ind].Y].transform.position;
            vB = lev.Map[path[ind + 1].X, path[ind + 1].Y].transform.position;

            if (ind < (moves - 1)) {
                UpdateMovingDirection(path[ind], path[ind + 1]);
            }

            // The cell being entered decides the order, so the player draws above it during the
            // whole step.
            sortingGroup.sortingOrder = lev.Map[path[ind + 1].X, path[ind + 1].Y].sortingGroup.sortingOrder + 1004;

            t = 0f;
            // t is clamped to 1 so the last frame lands exactly on vB before the next segment
            // starts from it.
            while (t < 1f) {
                t += (Time.deltaTime * speed);
                if (t >= 1f) {
                    t = 1f;
                }

                transform.position = Vector2.Lerp(vA, vB, t);

                yield return new WaitForEndOfFrame();
            }

            // From here on path[ind] is the cell just reached; every check below refers to it.
            ind++;

            // smalldynamits and smallobjects
            if (lev.EnemyCreatedAndVisible(path[ind].X, path[ind].Y) && lev.Enemies[path[ind].X, path[ind].Y].sizeStatus == TSizeStatus.Small) {
                lev.Enemies[path[ind].X, path[ind].Y].Smash();
            }

            if (lev.ObjectCreatedAndVisible(path[ind].X, path[ind].Y)) {
                lev.Objects[path[ind].X, path[ind].Y].PlayerMoveAction();
            }

            // PathKill clears every object and enemy along the path; Berserk does the same but
            // spares teleports and objects in their final action.
            if (moveKind == TMoveKind.PathKill) {
                if (lev.ObjectCreatedAndVisible(path[ind].X, path[ind].Y)) {
                    lev.Objects[path[ind].X, path[ind].Y].StartKillAnimation(-1, moveKind);
                }
                if (lev.EnemyCreatedAndVisible(path[ind].X, path[ind].Y)) {
                    lev.Enemies[path[ind].X, path[ind].Y].Kill(true, false);
                }
            } else if (moveKind == TMoveKind.Berserk) {
                if (lev.ObjectCreatedAndVisible(path[ind].X, path[ind].Y) && !lev.Objects[path[ind].X, path[ind].Y].IsFinalAction() && lev.Objects[path[ind].X, path[ind].Y].objectKind != TObjectKind.Teleport) {
                    lev.Objects[path[ind].X, path[ind].Y].StartKillAnimation(-1, moveKind);
                }
                if (lev.EnemyCreatedAndVisible(path[ind].X, path[ind].Y)) {
                    lev.Enemies[path[ind].X, path[ind].Y].Kill(true, false);
                }
            }

            // Only Walk and Berserk resolve strikes, candles, block events and matches; other
            // kinds skip to the next segment.
            if (moveKind == TMoveKind.Walk || moveKind == TMoveKind.Berserk) {
                // objects
                if (ind == (moves - 1)) { // !!! last point => if next point is not free, then attack it
                    if (lev.ObjectCreatedAndVisible(path[ind].X, path[ind].Y)) {
                        if (lev.Objects[path[ind].X, path[ind].Y].sizeStatus != TSizeStatus.Small) {
                            // Teleport ends the turn here: it plays both animations, relocates the
                            // player, kills at and around the new cell, counts the visit and runs
                            // ActionsAfterPlayerMove with generation and level check both on,
                            // whatever the caller passed. Exiting with yield break skips the
                            // end-of-walk code, so isMoving is cleared here instead.
                            if (lev.Objects[path[ind].X, path[ind].Y].objectKind == TObjectKind.Teleport) {
                                Animator tAnim;

                                Animator Anim = lev.Objects[path[ind].X, path[ind].Y].idleObject.GetComponent < Animator > ();
                                if (Anim != null) {
                                    Anim.Play("teleport_action_0");
                                }

                                tAnim = DoTeleportAnimation();
                                if (tAnim != null) {
                                    while (tAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                                        yield return null;
                                    }
                                }
                                SetMoveFx(TMoveKind.Teleport);

                                yield return new WaitForEndOfFrame();

                                // If no point is found, pX/pY still hold the cell this move
                                // started from, so the player is placed back there.
                                TPoint point = lev.GetMassiveCoord(pX, pY, false);
                                if (point == null) {
                                    point = lev.GetRandomMapCoord(TGenerateKind.Enemies, false);
                                }
                                if (point != null) {
                                    pX = point.X;
                                    pY = point.Y;
                                }

                                sortingGroup.sortingOrder = lev.Map[pX, pY].sortingGroup.sortingOrder + 1004;
                                transform.position = lev.Map[pX, pY].transform.position;

                                isMoving = false;

                                DoIdleAnimation();

                                lev.KillAtPoint(pX, pY, true, true, false, false);
                                lev.KillBesidePoint(TDirSize.Dir8, pX, pY, true, true, false);

                                lev.sPlayer.teleportsVisited++;
                                s_GUI_game.GetInstance().UpdateTaskText();

                                ActionsAfterPlayerMove(true, true);

                                yield break;
                            }

                            // Box, boiler and magnet get the same hit sequence: wait for the hit
                            // frame reported by s_playerHitBox, start the kill animation, then
                            // wait for the swing to end. Kill() is always called for box and
                            // boiler, but for magnet only when the hit-box animator exists.
                            if (lev.Objects[path[ind].X, path[ind].Y].objectKind == TObjectKind.Box) {
                                Animator tAnim = DoHitBoxAnimation();
                                if (tAnim != null) {
                                    s_playerHitBox phb = tAnim.gameObject.GetComponent < s_playerHitBox > ();
                                    if (phb != null) {
                                        Combo++;
                                        // Blocks until the hit frame sets the flag; resetting it
                                        // right away makes the next swing wait for its own hit.
                                        while (phb.hitWasMade == false) {
                                            yield return null;
                                        }
                                        phb.hitWasMade = false;
                                        lev.Objects[path[ind].X, path[ind].Y].StartKillAnimation(-1, moveKind);
                                    }
                                    while (tAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                                        yield return null;
                                    }
                                }

                                lev.Objects[path[ind].X, path[ind].Y].Kill();
                            } else if (lev.Objects[path[ind].X, path[ind].Y].objectKind == TObjectKind.Boiler) {
                                Animator tAnim = DoHitBoxAnimation();
                                if (tAnim != null) {
                                    s_playerHitBox phb = tAnim.gameObject.GetComponent < s_playerHitBox > ();
                                    if (phb != null) {
                                        Combo++;
                                        while (phb.hitWasMade == false) {
                                            yield return null;
                                        }
                                        phb.hitWasMade = false;
                                        lev.Objects[path[ind].X, path[ind].Y].StartKillAnimation(-1, moveKind);
                                    }
                                    while (tAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                                        yield return null;
                                    }
                                }

                                lev.Objects[path[ind].X, path[ind].Y].Kill();
                            } else if (lev.Objects[path[ind].X, path[ind].Y].objectKind == TObjectKind.Magnet) {
                                Animator tAnim = DoHitBoxAnimation();
                                if (tAnim != null) {
                                    s_playerHitBox phb = tAnim.gameObject.GetComponent < s_playerHitBox > ();
                                    if (phb != null) {
                                        Combo++;
                                        while (phb.hitWasMade == false) {
                                            yield return null;
                                        }
                                        phb.hitWasMade = false;
                                        lev.Objects[path[ind].X, path[ind].Y].StartKillAnimation(-1, moveKind);
                                    }

                                    lev.Objects[path[ind].X, path[ind].Y].Kill();

                                    while (tAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                                        yield return null;
                                    }
                                }
                            }
                        }
                    } else if (lev.BossIsOnThisBlock(path[ind].X, path[ind].Y, true)) {
                        int previousSortingOrder = sortingGroup.sortingOrder;
                        sortingGroup.sortingOrder = 8500;

                        s_Boss sBoss = lev.sBoss;
                        int animIndex = 0;
                        // The cloud boss uses boss attack animation 1, and the hero is moved aside
                        // after the walk loop (see moveCatAside).
                        if (lev.sBoss.kind == BossKind.Cloud) { // for cat - let move aside
                            animIndex = 1;
                            moveCatAside = true;
                        }

                        Animator tAnim = DoBossAttackAnimation(animIndex);
                        if (tAnim != null) {
                            s_playerAttack pa = tAnim.gameObject.GetComponent < s_playerAttack > ();
                            if (pa != null) {
                                // Input stays off during the strike.
                                game.sInputGame.doInput = false;
                                Combo++;
                                pa.doShout = true;
                                while (pa.hitWasMade == false) {
                                    yield return null;
                                }
                                pa.hitWasMade = false;
                                sBoss.DoDamage();
                            }
                            while (tAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                                yield return null;
                            }
                        }

                        sortingGroup.sortingOrder = previousSortingOrder;

                        // check for death animation
                        if (sBoss.hp <= 0) {
                            sortingGroup.sortingOrder = 8500;

                            if (sBoss.kind == 0 || sBoss.kind == 1) {
                                sBoss.isMoving = true;

                                Animator tAnimBoss = DoAttackAnimation(0);
                                if (tAnimBoss != null) {
                                    s_playerAttack pa = tAnimBoss.gameObject.GetComponent < s_playerAttack > ();
                                    if (pa != null) {
                                        game.sInputGame.doInput = false;
                                        pa.doShout = true;
                                        while (pa.hitWasMade == false) {
                                            yield return null;
                                        }
                                        pa.hitWasMade = false;
                                        sBoss.DoDeath(0);
                                    }
                                    while (tAnimBoss.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                                        yield return null;
                                    }
                                }

                                Animator tAnimBoss2 = DoAttackAnimation(2);
                                if (tAnimBoss2 != null) {
                                    s_playerAttack pa = tAnimBoss2.gameObject.GetComponent < s_playerAttack > ();
                                    if (pa != null) {
                                        game.sInputGame.doInput = false;
                                        pa.doShout = true;
                                        while (pa.hitWasMade == false) {
                                            yield return null;
                                        }
                                        pa.hitWasMade = false;
                                        sBoss.DoDeath(1);
                                    }
                                    while (tAnimBoss2.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                                        yield return null;
                                    }
                                }

                                Animator tAnimBoss3 = DoAttackAnimation(3);
                                if (tAnimBoss3 != null) {
                                    s_playerAttack pa = tAnimBoss3.gameObject.GetComponent < s_playerAttack > ();
                                    if (pa != null) {
                                        game.sInputGame.doInput = false;
                                        pa.doShout = true;
                                        while (pa.hitWasMade == false) {
                                            yield return null;
                                        }
                                        pa.hitWasMade = false;
                                        sBoss.DoDeath(2);
                                    }
                                    while (tAnimBoss3.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                                        yield return null;
                                    }
                                }

                                sortingGroup.sortingOrder = previousSortingOrder;
                            }
                        }
                    }
                }

                // bombsAndCandles
                if (lev.ObjectCreatedAndVisible(path[ind].X, path[ind].Y) && lev.Objects[path[ind].X, path[ind].Y].objectKind == TObjectKind.Candle) {
                    lev.Objects[path[ind].X, path[ind].Y].StartKillAnimation(1000, moveKind);

                    s_Explosion sExp = lev.Objects[path[ind].X, path[ind].Y].sExplosion;
                    if (sExp != null) {
                        while (sExp.hitWasMade == false) {
                            yield return null;
                        }

                        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_explosion_0);

                        lev.KillBesidePoint(TDirSize.Dir8, path[ind].X, path[ind].Y, true, false, true);

                        damage++;
                    }
                }

                // blocks events
                if (lev.BlockCreatedAndVisible(path[ind].X, path[ind].Y)) {
                    lev.Map[path[ind].X, path[ind].Y].PlayerMoveEvent();
                }

                // enemies attack
                if (moveKind == TMoveKind.Walk) {
                    for (int k = 0; k < 4; k++) {
                        int tX = path[ind].X + F.dir[k].X;
                        int tY = path[ind].Y + F.dir[k].Y;

                        if (lev.EnemyCreatedAndVisible(tX, tY) && lev.Enemies[tX, tY].Angry == true && lev.Enemies[tX, tY].attackObject != null) {
                            s_enemyAttack eAttack = lev.Enemies[tX, tY].attackObject.GetComponent < s_enemyAttack > ();
                            if (eAttack != null) {
                                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boil);

                                DoFearAnimation();
                                lev.Enemies[tX, tY].Attack = true;
                                // Also stops waiting if the enemy disappears, so a removed
                                // attacker cannot stall the walk.
                                while (eAttack.hitWasMade == false && lev.EnemyCreatedAndVisible(tX, tY)) {
                                    yield return null;
                                }

                                if (lev.EnemyCreatedAndVisible(tX, tY)) {
                                    lev.Enemies[tX, tY].Kill(true, false);
                                    damage++;
                                }
                            }
                        }
                    }

                    if (lev.BlockCreatedAndVisible(path[ind].X, path[ind].Y)) {
                        if (lev.Map[path[ind].X, path[ind].Y].ThisBlockAttackPlayer()) {
                            damage++;
                        }
                    }

                    // A lethal hit ends the coroutine here, before matches and the end-of-walk
                    // code run.
                    if (damage > 0) {
                        yield return StartCoroutine(IHit(damage, false));
                        if (health <= 0) {
                            yield break;
                        }
                    }
                }

                // attack matched enemies
                bool objectToAttack = false;
                for (int iDir = 0; iDir < 4; iDir++) {
                    int pointX = path[ind].X + F.dir[iDir].X;
                    int pointY = path[ind].Y + F.dir[iDir].Y;
                    if (lev.ObjectCreatedAndVisible(pointX, pointY) && lev.Objects[pointX, pointY].sizeStatus != TSizeStatus.Small) {
                        if (lev.Objects[pointX, pointY].objectKind == TObjectKind.Dish ||
                            (lev.Objects[pointX, pointY].objectKind == TObjectKind.Actinia && lev.Objects[pointX, pointY].Angry == false) ||
                            lev.Objects[pointX, pointY].objectKind == TObjectKind.Firecrab ||
                            (lev.Objects[pointX, pointY].objectKind == TObjectKind.Robot && lev.Objects[pointX, pointY].Angry == false)) {
                            objectToAttack = true;
                        }
                    }
                }

                TMatchResult MatchResult = s_Algorithms.Match(new TPoint(path[ind].X, path[ind].Y), lev.Map, lev.Enemies);
                if (MatchResult.matchWasDone || objectToAttack == true) {
                    Animator anim = DoAttackAnimation(-1);
                    if (anim != null) {
                        s_playerAttack pa = anim.gameObject.GetComponent < s_playerAttack > ();
                        if (pa != null) {
                            Combo++;

                            // Shouts when the matched groups hold 6 or more enemies or this is at
                            // least the third strike of the turn.
                            if (s_Algorithms.GetEnemiesCount(MatchResult.enemiesGroups, path[ind]) >= 6 || Combo >= 3) {
                                pa.doShout = true;
                            }

                            while (pa.hitWasMade == false) {
                                yield return null;
                            }
                            pa.hitWasMade = false;

                            game.sShake.DoShake(0.4f, 35f, 5f, 100f, 2f);
                        }

                        // Kills run even if the animator has no s_playerAttack; the wait below
                        // then holds until the swing finishes.
                        lev.KillEnemies(MatchResult.enemiesGroups, path[ind]);
                        lev.KillSideObjects(path[ind].X, path[ind].Y);

                        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                            yield return null;
                        }
                    }
                }

                yield return new WaitForEndOfFrame();
            }
        } // move 

        // Final coordinates come from the destination block's own pX/pY fields.
        pX = lev.Map[B.X, B.Y].pX;
        pY = lev.Map[B.X, B.Y].pY;

        // Set during the cloud boss strike; the boss steps aside only after the walk, and the move
        // waits for it.
        if (moveCatAside && lev.sBoss != null) {
            Coroutine crt = lev.sBoss.MoveCatAside(false);
            if (crt != null) {
                yield return crt;
            }
        }

        // Holds the turn until flying firebullets and explosion coroutines counted by the level
        // have finished, so the follow-up steps see the board settled.
        while (lev.flyingFirebullets > 0 || lev.expCoroutineObjects > 0) {
            yield return null;
        }

        // Clearing isMoving here lets the next path start; setting Berserk off also returns to
        // idle if it was on.
        isMoving = false;
        Berserk = false;

        DoIdleAnimation();

        // remove smalldynamits and small objects from their coords
        if (lev.EnemyCreatedAndVisible(pX, pY) && lev.Enemies[pX, pY].sizeStatus == TSizeStatus.Small) {
            Destroy(lev.Enemies[pX, pY].gameObject);
        }
        if (lev.ObjectCreatedAndVisible(pX, pY) && lev.Objects[pX, pY].sizeStatus == TSizeStatus.Small) {
            Destroy(lev.Objects[pX, pY].gameObject);
        }

        if (moveKind == TMoveKind.PathKill) {
            lev.CalmdownBesidePoint(TDirSize.Dir8, pX, pY);
        }

        // A held dynamite is thrown instead of the boss acting; otherwise, when the caller asked
        // for it, the boss acts, and if that reports true or the boss is dying,
        // ActionsAfterPlayerMove is skipped.
        bool bFinalAction = false;
        if (pickedObject == TObjectKind.Dynamite) {
            UsePickedObject();
        } else {
            if (lev.sBoss != null && bossFinalAction == true) {
                bFinalAction = lev.sBoss.ActionAfterPlayerMove() || lev.sBoss.isKillAnimation;
            }
        }

        // A PathKill move never runs ActionsAfterPlayerMove from here.
        if (moveKind != TMoveKind.PathKill) {
            if (bFinalAction == false) {
                ActionsAfterPlayerMove(generationAfterMove, checkLevelComplete);
            }
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Ends a turn in a fixed order: spawn then grow, calm then anger enemies, then the optional
    /// level check. Combo reset, input re-enable and tutorial check happen only when the level was
    /// not completed, so a win leaves input off.
    /// </summary>
    public void ActionsAfterPlayerMove(bool generationAfterMove, bool checkLevelComplete) {
        s_Level lev = s_Level.GetInstance();

        if (generationAfterMove) {
            lev.GenerateNewEnemiesAndObjects();
            lev.GrowUpAllEnemiesAndObjects();
        }

        lev.CalmdownEnemies(false);
        lev.AngryficateEnemies();

        bool result = false;
        if (checkLevelComplete) {
            result = CheckLevelComplete(true);
        }

        if (result == false) {
            lev.UpdateObjectsCounter();

            Combo = 0;

            s_Game.GetInstance().CheckInputTurnOn();
            s_Dialog.CheckTutorialFinishMove();
        }
    }

    /// <summary>
    /// The Y test runs last, so for a diagonal step Y wins; equal points keep the previous
    /// direction. Example: (2,5) to (3,5) gives 2. Animator speed is speed * 0.35 clamped to
    /// 1.25..2; at speed 15 that is 5.25, so 2.
    /// </summary>
    private void UpdateMovingDirection(TPoint A, TPoint B) {
        int prevDir = moveDirection;

        if (A.X < B.X) {
            moveDirection = 2;
        } else if (A.X > B.X) {
            moveDirection = 0;
        }

        if (A.Y < B.Y) {
            moveDirection = 3;
        } else if (A.Y > B.Y) {
            moveDirection = 1;
        }

        if (moveDirection != prevDir) {
            HideAllObjects();
            moveObjects[moveDirection].SetActive(true);

            Animator moveAnim = moveObjects[moveDirection].GetComponent < Animator > ();
            if (moveAnim != null) {
                moveAnim.speed = (speed * 0.35f);

                if (moveAnim.speed < 1.25f) {
                    moveAnim.speed = 1.25f;
                } else if (moveAnim.speed > 2f) {
                    moveAnim.speed = 2f;
                }
            }
        }
    }

    /// <summary>
    /// Rebind resets the idle animator so it restarts from its first frame when shown again.
    /// </summary>
    public void StopIdleAnimation() {
        Animator anim = idleObject.GetComponent < Animator > ();
        if (anim != null) {
            anim.Rebind();
        }

        if (idleObject.activeSelf == true) {
            idleObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows only the idle object; resetting moveDirection forces the next step to enable a walk
    /// pose.
    /// </summary>
    public void DoIdleAnimation() {
        moveDirection = -1;
        HideAllObjects();
        idleObject.SetActive(true);
    }

    /// <summary>
    /// Uses animIndex when it is not -1, otherwise a random pose. The chosen object is mirrored on
    /// X each time it is used, so its facing flips between uses.
    /// </summary>
    private Animator DoAttackAnimation(int animIndex) {
        moveDirection = -1;
        HideAllObjects();

        int index = F.GetNewRandomInt(attackBottomObjects.Length, prevAttackAnimIndex);
        if (animIndex != -1) {
            index = animIndex;
        }

        prevAttackAnimIndex = index;

        attackBottomObjects[index].SetActive(true);
        Vector3 vec3 = attackBottomObjects[index].transform.localScale;
        attackBottomObjects[index].transform.localScale = new Vector3(vec3.x * (-1), vec3.y, vec3.z);

        return attackBottomObjects[index].GetComponent < Animator > ();
    }

    /// <summary>
    /// No random choice here; animIndex must be a valid attackBossObjects index. The pose is
    /// mirrored on X each call, like DoAttackAnimation.
    /// </summary>
    private Animator DoBossAttackAnimation(int animIndex) {
        moveDirection = -1;
        HideAllObjects();

        int index = animIndex;

        attackBossObjects[index].SetActive(true);
        Vector3 vec3 = attackBossObjects[index].transform.localScale;
        attackBossObjects[index].transform.localScale = new Vector3(vec3.x * (-1), vec3.y, vec3.z);

        return attackBossObjects[index].GetComponent < Animator > ();
    }

    private Animator DoHitBoxAnimation() {
        moveDirection = -1;
        HideAllObjects();

        hitBoxObject.SetActive(true);
        return hitBoxObject.GetComponent < Animator > ();
    }

    public Animator DoDamageAnimation() {
        moveDirection = -1;
        HideAllObjects();

        damageObject.SetActive(true);
        return damageObject.GetComponent < Animator > ();
    }

    public Animator DoFearAnimation() {
        moveDirection = -1;
        HideAllObjects();

        fearObject.SetActive(true);
        return fearObject.GetComponent < Animator > ();
    }

    public Animator DoDeathAnimation() {
        moveDirection = -1;
        HideAllObjects();

        deathObject.SetActive(true);
        return deathObject.GetComponent < Animator > ();
    }

    private Animator DoBerserk() {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boosterBerserk);

        moveDirection = -1;
        StopIdleAnimation();
        HideAllObjects();

        boosterBerserkObject.SetActive(true);
        return boosterBerserkObject.GetComponent < Animator > ();
    }

    private Animator DoWinAnimation() {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_playerWin);

        StopIdleAnimation();
        moveDirection = -1;
        HideAllObjects();

        winObject.SetActive(true);
        return winObject.GetComponent < Animator > ();
    }

    private Animator DoBoosterCalmdownAnimation() {
        moveDirection = -1;
        HideAllObjects();

        boosterCalmdownObject.SetActive(true);
        return boosterCalmdownObject.GetComponent < Animator > ();
    }

    private Animator DoBoosterSwordsAnimation() {
        moveDirection = -1;
        HideAllObjects();

        boosterSwordsObject.SetActive(true);
        return boosterSwordsObject.GetComponent < Animator > ();
    }

    private Animator DoBoosterLightningAnimation() {
        moveDirection = -1;
        HideAllObjects();

        boosterLightningObject.SetActive(true);
        return boosterLightningObject.GetComponent < Animator > ();
    }

    private Animator DoTeleportAnimation() {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_teleport);

        moveDirection = -1;
        HideAllObjects();

        teleportObject.SetActive(true);
        return teleportObject.GetComponent < Animator > ();
    }

    /// <summary>
    /// Toggles SpriteRenderer.enabled on the object and its active children without changing their
    /// active state.
    /// </summary>
    private void SetSpritesVisibility(GameObject iObj, bool value) {
        SpriteRenderer[] spr = iObj.GetComponentsInChildren < SpriteRenderer > ();
        int cnt = spr.Length;
        for (int i = 0; i < cnt; i++) {
            if (spr[i] != null) {
                spr[i].enabled = value;
            }
        }
    }

    /// <summary>
    /// Hides walk, attack, boss, hit, damage, fear, death, win, booster and teleport objects; the
    /// idle object is handled separately by StopIdleAnimation and DoIdleAnimation.
    /// </summary>
    private void HideAllObjects() {
        int cnt = moveObjects.Length;
        for (int i = 0; i < cnt; i++) {
            if (moveObjects[i].activeSelf == true) {
                moveObjects[i].SetActive(false);
            }
        }

        cnt = attackBottomObjects.Length;
        for (int i = 0; i < cnt; i++) {
            if (attackBottomObjects[i].activeSelf == true) {
                attackBottomObjects[i].SetActive(false);
            }
        }

        cnt = attackBossObjects.Length;
        for (int i = 0; i < cnt; i++) {
            if (attackBossObjects[i].activeSelf == true) {
                attackBossObjects[i].SetActive(false);
            }
        }

        hitBoxObject.SetActive(false);
        damageObject.SetActive(false);
        fearObject.SetActive(false);
        deathObject.SetActive(false);
        winObject.SetActive(false);
        boosterCalmdownObject.SetActive(false);
        boosterSwordsObject.SetActive(false);
        boosterBerserkObject.SetActive(false);
        boosterLightningObject.SetActive(false);
        teleportObject.SetActive(false);
    }

    /// <summary>
    /// Returns a new point each call, so callers can change it without moving the player.
    /// </summary>
    public TPoint GetCoords() {
        return new TPoint(pX, pY);
    }

    /// <summary>
    /// hpLost counts the full value even past zero: at health 1 a hit of 3 leaves health 0 and adds
    /// 3 to hpLost. Unlike UpdateHealth, the GUI is used here without a null check.
    /// </summary>
    public void DoDamage(int value) {
        hpLost += value;

        health = health - value;
        if (health <= 0) {
            health = 0;
        }

        UpdateHealth();

        s_GUI_game gui = s_GUI_game.GetInstance();
        gui.hpAnim.Play("damage_0");
    }

    public void UpdateHealth() {
        s_GUI_game gui = s_GUI_game.GetInstance();
        if (gui != null) {
            gui.UpdateHp(health);
        }
    }

    /// <summary>
    /// Compares the counter for the level's task type with the task value, except the Boss task,
    /// which needs 0 hp and a finished death animation; other task types stay incomplete. When a
    /// finish dialog is pending and dialogs are on outside the editor, it is started and cleared
    /// and the win animation is skipped, so a later call plays it.
    /// </summary>
    public bool CheckLevelComplete(bool doFinishAnimation) {
        s_Level lev = s_Level.GetInstance();
        s_Game game = s_Game.GetInstance();

        bool isComplete = false;

        switch (lev.lData.task.task) {
            case TTaskKind.KillEnemies:
                if (lev.sPlayer.killedEnemies[lev.lData.task.kind] >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.UnarmorEnemies:
                if (lev.sPlayer.unarmoredEnemies[lev.lData.task.kind] >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.DestroyBoxes:
                if (lev.sPlayer.destroyedBoxes >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.Boss:
                if (lev.sBoss.hp <= 0 && lev.sBoss.isKillAnimation == false) {
                    isComplete = true;
                }
                break;
            case TTaskKind.DestroyDishes:
                if (lev.sPlayer.destroyedDishes >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.KillActinies:
                if (lev.sPlayer.killedActinies >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.DestroyBurningGround:
                if (lev.sPlayer.destroyedBurningGrounds >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.DestroyBoilers:
                if (lev.sPlayer.destroyedBoilers >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.KillFirecrabs:
                if (lev.sPlayer.killedFirecrabs >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.KillRobots:
                if (lev.sPlayer.killedRobots >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.DestroyMutationGround:
                if (lev.sPlayer.destroyedMutationGrounds >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.KillTentacles:
                if (lev.sPlayer.killedTentacles >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.BreakIceGround:
                if (lev.sPlayer.destroyedIceGrounds >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
            case TTaskKind.EnterTeleports:
                if (lev.sPlayer.teleportsVisited >= lev.lData.task.value) {
                    isComplete = true;
                }
                break;
        }

        if (isComplete) {
            if (lev.finishDialog != null && s_Common.showDialogs && s_editor.active == false) {
                s_Dialog.CreateDialog(lev.finishDialog.gameObject);
                s_Dialog.StartDialog();

                lev.finishDialog = null;
            } else {
                if (doFinishAnimation == true) {
                    game.CompleteLevelAnimation();
                    DoWinAnimation();
                    game.sInputGame.doInput = false;
                }
            }
        }

        return isComplete;
    }

    /// <summary>
    /// Each booster method plays its animation, sets isMoving so StartMoving rejects paths
    /// meanwhile, and hides the tutorial hint.
    /// </summary>
    public void BoosterSwords() {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boosterSwords);

        isMoving = true;

        StopIdleAnimation();
        DoBoosterSwordsAnimation();

        s_Dialog.HideTutorialObject();
    }

    public void BoosterCalmdown() {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boosterCalmdown);

        isMoving = true;

        StopIdleAnimation();
        DoBoosterCalmdownAnimation();

        s_Dialog.HideTutorialObject();
    }

    public void BoosterLightning() {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boosterLightning);

        isMoving = true;

        StopIdleAnimation();
        DoBoosterLightningAnimation();

        s_Dialog.HideTutorialObject();
    }

    public void AddScore(int iScore) {
        levelScore += iScore;
    }

    /// <summary>
    /// Only non-small dynamite can be picked up.
    /// </summary>
    public bool PickThisObjectByPlayer(TObjectKind objKind, TSizeStatus iSize) {
        if (iSize != TSizeStatus.Small) {
            if (objKind == TObjectKind.Dynamite) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Throws the held dynamite from the player's position toward the target; the held object is
    /// cleared even if no throw was made.
    /// </summary>
    public void UsePickedObject() {
        s_Level lev = s_Level.GetInstance();

        if (pickedObject == TObjectKind.Dynamite) {
            TPoint point = GetTargetForPickedObject(pickedObject, pX, pY);
            if (point != null) {
                s_flyingDynamite obj = Instantiate(s_Prefabs_game.GetInstance().pFlyingDynamite, transform.position, Quaternion.identity).GetComponent < s_flyingDynamite > ();
                if (obj != null) {
                    obj.StartFlying(transform.position, point.X, point.Y);
                }
            }

            pickedObject = TObjectKind.None;
        }
    }

    /// <summary>
    /// For dynamite, scans the player's row from its column down to 2 and picks the first trapdoor
    /// block of kind 0, defaulting to column 1. Player at (6,4) with such trapdoors at (3,4) and
    /// (5,4) targets (5,4). Other kinds return null.
    /// </summary>
    public TPoint GetTargetForPickedObject(TObjectKind iKind, int iX, int iY) {
        s_Level lev = s_Level.GetInstance();

        TPoint point = null;
        if (iKind == TObjectKind.Dynamite) {
            point = new TPoint(1, iY); // player can use dynamites only in the same row as player

            for (int i = iX; i >= 2; i--) {
                if (lev.BlockCreatedAndVisible(i, iY) && lev.Map[i, iY].blockKind == TBlockKind.Trapdoor && lev.Map[i, iY].kind == 0) {
                    point.X = i;
                    point.Y = iY;
                    break;
                }
            }
        }

        return point;
    }

    /// <summary>
    /// Lists visible blocks among the 4 orthogonal or 8 surrounding cells; any other dirSize gives
    /// an empty list.
    /// </summary>
    public List < TPoint > GetPointsBesideCat(TDirSize dirSize) {
        List < TPoint > points = new List < TPoint > ();
        s_Level lev = s_Level.GetInstance();

        if (dirSize == TDirSize.Dir4) {
            for (int i = 0; i < 4; i++) {
                int tempX = pX + F.dir[i].X;
                int tempY = pY + F.dir[i].Y;

                if (lev.BlockCreatedAndVisible(tempX, tempY)) {
                    points.Add(new TPoint(tempX, tempY));
                }
            }
        } else if (dirSize == TDirSize.Dir8) {
            for (int i = 0; i < 8; i++) {
                int tempX = pX + F.dir8[i].X;
                int tempY = pY + F.dir8[i].Y;

                if (lev.BlockCreatedAndVisible(tempX, tempY)) {
                    points.Add(new TPoint(tempX, tempY));
                }
            }
        }

        return points;
    }

    /// <summary>
    /// Starts IHit without returning its coroutine, so the caller cannot wait for it.
    /// </summary>
    public void DoHit(int iDamage, bool doIdleAnimationAtFinish) {
        StartCoroutine(IHit(iDamage, doIdleAnimationAtFinish));
    }

    /// <summary>
    /// Applies damage, plays the damage animation with a shake, and tints the sprites from red back
    /// to white as the clip runs: at normalized time 0.5 the color is (1, 0.5, 0.5). sSprCol is
    /// used without a check whenever s_playerDamage exists.
    /// </summary>
    public IEnumerator IHit(int iDamage, bool doIdleAnimationAtFinish) {
        s_Level lev = s_Level.GetInstance();

        StopIdleAnimation();

        DoDamage(iDamage);
        Animator tAnim = lev.sPlayer.DoDamageAnimation();
        if (tAnim != null) {
            s_playerDamage playerDamageObject = tAnim.gameObject.GetComponent < s_playerDamage > ();
            s_spritesChangeColor sSprCol = tAnim.gameObject.GetComponent < s_spritesChangeColor > ();

            if (playerDamageObject != null) {
                s_Game.GetInstance().sShake.DoShake(0.4f, 35f, 5f, 100f, 2f);

                playerDamageObject.PlayRandomAnim();
                while (tAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                    float normTime = tAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    sSprCol.SetColor(new Color(1f, normTime, normTime, 1f));

                    yield return null;
                }
                sSprCol.SetColor(new Color(1f, 1f, 1f, 1f));
            }
        }

        // On death, input is turned off and the coroutine ends after the death clip, with no
        // return to idle.
        if (lev.sPlayer.health <= 0) {
            s_Game.GetInstance().sInputGame.doInput = false;

            Animator deathAnim = lev.sPlayer.DoDeathAnimation();
            if (deathAnim != null) {
                while (deathAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
                    yield return null;
                }
            }

            yield break;
        }

        if (doIdleAnimationAtFinish && lev.sPlayer.health > 0) {
            lev.sPlayer.DoIdleAnimation();
        }

        yield return null;
    }
}
