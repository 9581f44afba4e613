/*
 * Drives one board object at grid cell (pX, pY): how it reacts when hit, its countdown action, its
 * growth between small and big, and which of its eight state visuals is shown. Visual state passes
 * from the Armor, Angry, Attack and AnimStatus setters into UpdateAnimStatus, which hides every
 * visual and then shows the one that matches the status and whether armor remains.
 * StartKillAnimation either strips one armor point or removes the object and updates player
 * counters and task text. UpdateCounter counts down from activationTime and runs the kind's action
 * when the count runs out, handing movement, poison, explosions and bullets to s_Level, s_Game and
 * spawned helper objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class s_Object : MonoBehaviour {

    /// <summary>
    /// Selects the branch taken in StartKillAnimation, UpdateCounter, Kill and IsFinalAction.
    /// </summary>
    public TObjectKind objectKind;
    public int kind;
    /// <summary>
    /// Armor above zero selects the armored visuals and turns a hit into the loss of one point
    /// instead of a kill. Setting it through the Armor property also refreshes the visual; writing
    /// the raw field does not.
    /// </summary>
    public int armor;
    /// <summary>
    /// Raw flag behind the Angry property. A robot's UpdateCounter reads this field to choose a
    /// lightning strike over a move.
    /// </summary>
    public bool angry;
    private bool attack;

    // для перемещения предмета на координату
    public int pX;
    public int pY;

    /// <summary>
    /// Number of UpdateCounter calls between actions. counter is set back to this value after each
    /// action and in Calmdown.
    /// </summary>
    public int activationTime = 1;
    public int deActivationTime = 1;
    /// <summary>
    /// Calls left before the next timed action. It is copied from activationTime in Start, so a
    /// later change to activationTime takes effect only at the next reset.
    /// </summary>
    private int counter = 1;

    public SortingGroup sortingGroup;

    public TSizeStatus sizeStatus;
    /// <summary>
    /// True while a growth coroutine runs. GrowUp checks it so that two growths never overlap.
    /// </summary>
    public bool isGrowing;

    public GameObject pExplosion;
    /// <summary>
    /// Taken from the spawned explosion prefab when the object dies without armor.
    /// </summary>
    [HideInInspector]
    public s_Explosion sExplosion;

    /// <summary>
    /// Unarmored state visuals, shown one at a time by UpdateAnimStatus. idleObject also holds the
    /// Animator that plays the armor-kick clip and, for boilers, the attack clip.
    /// </summary>
    public GameObject idleObject;
    public GameObject fearObject;
    public GameObject angryObject;
    public GameObject attackObject;

    /// <summary>
    /// Armored versions of the four visuals, shown while armor is above zero.
    /// </summary>
    public GameObject idleArmorObject;
    public GameObject fearArmorObject;
    public GameObject angryArmorObject;
    public GameObject attackArmorObject;

    //Взрыв брызг
    public s_splintersExplosion sSplintersExp;
    // armor splinters
    public s_splintersExplosion sArmorSplintersExp;

    // кровь
    public s_Blood sBlood;

    // кракен и брызги смерти
    public GameObject pDishExplosion;

    // взрыв облака различных объектов
    public GameObject pActiniaPoisonExplosion;

    // облако пыли
    public GameObject poisonCloud;

    // файрдроп
    public GameObject pFiredrop;

    // бомжа
    public GameObject pFirebullet;

    // магнит
    public GameObject pMagnetbullet;

    // передвигаемый объект
    public GameObject pMovedObject;

    // передвигаемый объект с бронёй
    public GameObject pMovedObject_armored;

    // взрыв молнией
    public GameObject pLightningExplosion;

    //========================================================

    public bool randomizeIdleAnim;
    /// <summary>
    /// Backing field for AnimStatus. It starts at the enum's default value.
    /// </summary>
    private TAnimStatus animStatus;

    //========================================================

    void Start() {
        counter = activationTime;
    }

    //=========================================================

    public int Armor {
        // Setting Armor always reruns UpdateAnimStatus, even when the status has not changed, so
        // losing the last point swaps the armored visual for the plain one.
        get {
            return armor;
        }
        set {
            armor = value;
            UpdateAnimStatus();
        }
    }

    //---------------------------------

    public bool Angry {
        get {
            return angry;
        }
        // True shows Angry and false returns to Idle, so an Attack or Fear status is replaced
        // either way.
        set {
            angry = value;
            if (angry) {
                AnimStatus = TAnimStatus.Angry;
            }
            else {
                AnimStatus = TAnimStatus.Idle;
            }
        }
    }

    //---------------------------------

    public bool Attack {
        get {
            return attack;
        }
        // Only the raw angry field is cleared, not the Angry property, so the visual goes straight
        // to Attack without first passing through Idle.
        set {
            attack = value;
            if (attack) {
                angry = false;
                AnimStatus = TAnimStatus.Attack;
            }
            else {
                AnimStatus = TAnimStatus.Idle;
            }
        }
    }

    //=========================================================

    public void StartKillAnimation(int sortingOffset, TMoveKind iMoveKind) {
        s_GUI_game sGUIg = s_GUI_game.GetInstance();
        s_Level sLev = s_Level.GetInstance();

        // Cell index used only as a blood sorting offset. For example, pX 2, pY 3 and width 8 give
        // 19, so DoBlood receives 219.
        int index = pX * sLev.width + pY;

        // These four move kinds ignore armor: setting it to zero forces the full kill branch
        // below.
        if (iMoveKind == TMoveKind.Berserk || iMoveKind == TMoveKind.SwordsBooster || iMoveKind == TMoveKind.Boss || iMoveKind == TMoveKind.PathKill) {
            armor = 0;
        }

        if (armor <= 0) {
            // без брони
            if (pExplosion != null) {
                GameObject go = Instantiate(pExplosion, transform.position, Quaternion.identity);
                sExplosion = go.GetComponent<s_Explosion>();
                sExplosion.SetSortingOrder(2500);
            }

            if (sBlood != null) {
                sBlood.DoBlood(200 + index, 2);
            }

            if (sSplintersExp != null) {
                sSplintersExp.DoExplosion(2500, 305);
            }

            // Each kind below is deactivated rather than destroyed, then increments its own player
            // counter and refreshes the task text. Candle is only deactivated, and a kind with no
            // branch here stays active.
            if (objectKind == TObjectKind.Box) {
                gameObject.SetActive(false);
                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boxExplosion);
                sLev.sPlayer.destroyedBoxes++;
                sGUIg.UpdateTaskText();
            }
            else if (objectKind == TObjectKind.Boiler) {
                gameObject.SetActive(false);
                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boxExplosion);
                sLev.sPlayer.destroyedBoilers++;
                sGUIg.UpdateTaskText();
            }
            else if (objectKind == TObjectKind.Dish) {
                // The explosion is parented to the dish with unit local scale. After that, the
                // dish is deactivated and the cell gets a new enemy of a random color.
                GameObject explObj = Instantiate(pDishExplosion, transform.position, Quaternion.identity);
                explObj.transform.parent = transform;
                explObj.transform.localScale = Vector3.one;

                s_dishExplosion sDishExpl = explObj.GetComponent<s_dishExplosion>();
                sDishExpl.DoExplosion(350, 2200, 305);

                gameObject.SetActive(false);

                int rndColor = sLev.GetEnemyRandomColor();
                sLev.RecreateEnemy(pX, pY, rndColor, 0);
                sLev.sPlayer.destroyedDishes++;
                sGUIg.UpdateTaskText();

                // A sword booster or boss kill also reaches the new enemy, killing it at once if
                // it is created and visible.
                if ((iMoveKind == TMoveKind.SwordsBooster || iMoveKind == TMoveKind.Boss) && sLev.EnemyCreatedAndVisible(pX, pY)) {
                    sLev.Enemies[pX, pY].Kill(true, true);
                }
            }
            else if (objectKind == TObjectKind.Actinia) {
                gameObject.SetActive(false);
                // The returned value is stored back in lastMatchSfx and passed into the next match
                // sound call.
                sLev.lastMatchSfx = s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_match, s_Audio.instance.clips.clip_matchVegs, sLev.lastMatchSfx);
                sLev.sPlayer.killedActinies++;
                sGUIg.UpdateTaskText();
            }
            else if (objectKind == TObjectKind.Candle) {
                gameObject.SetActive(false);
            }
            else if (objectKind == TObjectKind.Firecrab) {
                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_firecrab_exp);
                gameObject.SetActive(false);

                // A firecrab killed by the boss sends no bullet back; otherwise one flies at the mech
                // boss while it still has hp.
                if (iMoveKind != TMoveKind.Boss) {
                    if (sLev.sBoss != null && sLev.sBoss.kind == BossKind.Mech && sLev.sBoss.hp > 0 && pFirebullet != null) {
                        s_firecrabBullet sFCBullet = Instantiate(pFirebullet, transform.position, Quaternion.identity).GetComponent<s_firecrabBullet>();
                        if (sFCBullet != null) {
                            sFCBullet.StartFlying(transform.position, sLev.sBoss.pX, sLev.sBoss.pY);
                        }
                    }
                }
                sLev.sPlayer.killedFirecrabs++;
                sGUIg.UpdateTaskText();

            }
            else if (objectKind == TObjectKind.Robot) {
                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_firecrab_exp);
                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_lightning_0);
                gameObject.SetActive(false);
                sLev.sPlayer.killedRobots++;
                sGUIg.UpdateTaskText();
            }
            else if (objectKind == TObjectKind.Magnet) {
                gameObject.SetActive(false);

                // Если убивается магнит, на котором стоит босс, то магнит не делает взрыв.
                if (!sLev.BossIsOnThisBlock(pX, pY, false)) {
                    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boxExplosion);

                    // если босс убивается таким-то движением, то не будет эффекта магнита
                    if (iMoveKind != TMoveKind.PathKill && iMoveKind != TMoveKind.Boss) {
                        // DoMagnetAttack needs a boss to aim at, so it runs only when one exists.
                        if (sLev.sBoss != null) {
                            DoMagnetAttack();
                        }
                    }
                }
            }
            else if (objectKind == TObjectKind.Teleport) {
                // Teleports count as visited when removed here.
                gameObject.SetActive(false);
                sLev.sPlayer.teleportsVisited++;
                s_GUI_game.GetInstance().UpdateTaskText();
            }
        }
        else {
            // бьём объект, если меньше удара =0
            armor -= iMoveKind != TMoveKind.Berserk ? 1 : 0;

            // Only these four kinds show a reaction to losing armor; other kinds only lose the
            // point.
            if (objectKind == TObjectKind.Actinia || objectKind == TObjectKind.Robot || objectKind == TObjectKind.Dish || objectKind == TObjectKind.Firecrab) {
                // The AnimStatus setter ignores an unchanged value, so UpdateAnimStatus is also
                // called below to swap in the unarmored idle visual once the last point is gone.
                AnimStatus = TAnimStatus.Idle;

                if (sArmorSplintersExp != null) {
                    sArmorSplintersExp.DoExplosion(2200, 310);
                }

                UpdateAnimStatus();

                // The kick clip plays on idleObject's Animator, so idleObject must be assigned for
                // these kinds.
                Animator anim = idleObject.GetComponent<Animator>();
                if (anim != null) {
                    anim.Play("armorKick_0");
                }

                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_bang, s_Audio.instance.clips.clip_bang);
            }
        }
    }

    //==========================================================================

    public void Kill() {
        // Destroy takes effect at the end of the frame, so the scoring below still runs. Every
        // kind scores killBox_score, and only Box and Boiler also refresh the task text.
        Destroy(gameObject);

        s_Level sLev = s_Level.GetInstance();
        s_GUI_game sGUIg = s_GUI_game.GetInstance();

        sLev.sPlayer.AddScore(s_Const.killBox_score);
        if (objectKind == TObjectKind.Box) {
            sGUIg.UpdateTaskText();
        }
        else if (objectKind == TObjectKind.Boiler) {
            sGUIg.UpdateTaskText();
        }
    }

    //=========================================================

    public void Calmdown() {
        // Restarts the countdown from activationTime and returns the angry visual to Idle.
        counter = activationTime;
        Angry = false;
    }

    //===========================================================

    void HideAllObjects() {
        // Any of the eight visuals may be left unassigned here.
        if (idleObject != null) {
            idleObject.SetActive(false);
        }

        if (fearObject != null) {
            fearObject.SetActive(false);
        }

        if (angryObject != null) {
            angryObject.SetActive(false);
        }

        if (attackObject != null) {
            attackObject.SetActive(false);
        }

        if (idleArmorObject != null) {
            idleArmorObject.SetActive(false);
        }

        if (fearArmorObject != null) {
            fearArmorObject.SetActive(false);
        }

        if (angryArmorObject != null) {
            angryArmorObject.SetActive(false);
        }

        if (attackArmorObject != null) {
            attackArmorObject.SetActive(false);
        }
    }

    //=========================================================

    public TAnimStatus AnimStatus {
        get {
            return animStatus;
        }
        set {
            // An equal value is ignored. Callers that need a refresh after an armor change call
            // UpdateAnimStatus directly.
            if (animStatus != value) {
                animStatus = value;
                UpdateAnimStatus();
            }
        }
    }
    
    //---------------------------------------------------------

    private void UpdateAnimStatus() {
        // Every visual is hidden first, so each activeSelf check below passes and the chosen
        // visual is always re-enabled and, where randomized, restarted. The visual for the current
        // status and armor state is used without a null check and must be assigned. Any other
        // status value leaves all visuals hidden.
        HideAllObjects();
        switch (animStatus) {
            //----------------
            case TAnimStatus.Idle:
                if (armor <= 0) {
                    if (!idleObject.activeSelf) {
                        idleObject.SetActive(true);

                        // Plain idle is randomized only when randomizeIdleAnim is set. Armored
                        // idle, fear and angry are always randomized, and attack never is.
                        if (randomizeIdleAnim) {
                            RandomizeAnimation(idleObject);
                        }
                    }
                }
                else {
                    if (!idleArmorObject.activeSelf) {
                        idleArmorObject.SetActive(true);
                        RandomizeAnimation(idleArmorObject);
                    }
                }
                break;

            //-----------------
            case TAnimStatus.Fear:
                if (armor <= 0) {
                    if (!fearObject.activeSelf) {
                        fearObject.SetActive(true);
                        RandomizeAnimation(fearObject);
                    }
                }
                else {
                    if (!fearArmorObject.activeSelf) {
                        fearArmorObject.SetActive(true);
                        RandomizeAnimation(fearArmorObject);
                    }
                }
                break;

            //------------------------
            case TAnimStatus.Angry:
                if (armor <= 0) {
                    if (!angryObject.activeSelf) {
                        angryObject.SetActive(true);
                        RandomizeAnimation(angryObject);
                    }
                }
                else {
                    if (!angryArmorObject.activeSelf) {
                        angryArmorObject.SetActive(true);
                        RandomizeAnimation(angryArmorObject);
                    }
                }
                


                break;

            //----------------------
            case TAnimStatus.Attack:
                if (armor <= 0) {
                    if (!attackObject.activeSelf) {
                        attackObject.SetActive(true);
                    }
                }
                else {
                    if (!attackArmorObject.activeSelf) {
                        attackArmorObject.SetActive(true);
                    }
                }


                break;
        }
    }

    //==================================================================

    public bool IsFinalAction() {
        // Only Box, Boiler and Magnet count as final actions.
        if (objectKind == TObjectKind.Box || objectKind == TObjectKind.Boiler || objectKind == TObjectKind.Magnet) {
            return true;
        }
        else {
            return false;
        }
    }

    //==================================================================

    public void RandomizeAnimation(GameObject animObj) {
        // A visual without s_RandomizeAnimStartTime is left as it is.
        s_RandomizeAnimStartTime sscript = animObj.GetComponent<s_RandomizeAnimStartTime>();
        if (sscript != null) {
            sscript.Randomize();
        }
    }

    //==========================================================

    public void PlayerMoveAction() {
        // Small objects are crushed for score. Any other size goes through Pick, and its result is
        // ignored here, so a refused pick leaves the object in place.
        if (sizeStatus == TSizeStatus.Small) {
            // ПОДАВИТЬ = съеден
            Smash();
        }
        else {
            // ПОДНЯТЬ = предмет уходит
            Pick();
        }
    }

    //==========================================================================

    public void Smash() {
        // The object is removed at the end of the frame. The score uses killSmallEnemy_score, not
        // the box score that Kill adds.
        Destroy(gameObject);
        s_Level.GetInstance().sPlayer.AddScore(s_Const.killSmallEnemy_score);
    }

    //==========================================================================

    public void GrowUp() {
        // An inactive object cannot run a coroutine, and isGrowing blocks a second growth. Small
        // grows to Big, Big stays as it is, and any other size shrinks to Small.
        if (gameObject.activeSelf && !isGrowing) {
            if (sizeStatus == TSizeStatus.Big) {

            }
            else if (sizeStatus == TSizeStatus.Small) {
                isGrowing = true;
                StartCoroutine(IGrowToBig());
            }
            else {
                isGrowing = true;
                StartCoroutine(IGrowToSmall());
            }
        }
    }

    //==========================================================================

    public bool Pick() {
        // The player decides whether this kind and size can be taken. On success the kind is
        // recorded in pickedObject before Kill removes the object and adds score.
        s_Player sPlayer = s_Level.GetInstance().sPlayer;

        if (sPlayer.PickThisObjectByPlayer(objectKind, sizeStatus)) {
            sPlayer.pickedObject = objectKind;
            Kill();
            return true;
        }

        return false;
    }

    //==========================================================================

    public void UpdateCounter() {
        // Small objects never count down. For Actinia, Candle, Boiler, Firecrab and Robot, each
        // call lowers counter by one and runs the kind's action when it reaches zero.
        if (sizeStatus != TSizeStatus.Small) {
            if (objectKind == TObjectKind.Actinia) {
                counter--;
                // Actinia and Boiler warn one call early by turning angry at 1. With
                // activationTime 3, the calls leave 2, then 1 (angry, cloud starts), then 0
                // (attack, reset to 3). With activationTime 1, the first call reaches 0 directly
                // and attacks with no warning.
                if (counter == 1) {
                    Angry = true;

                    if (poisonCloud != null) {
                        poisonCloud.SetActive(true);

                        // Every particle system under the cloud is started again, so the cloud
                        // plays each time the warning fires.
                        ParticleSystem[] systems = poisonCloud.GetComponentsInChildren<ParticleSystem>();
                        if (systems != null) {
                            for (int i = 0; i < systems.Length; i++) {
                                systems[i].Play();
                            }
                        }
                    }
                }
                else if (counter <= 0) {
                    Angry = false;
                    counter = activationTime;
                    // Angry is cleared first, so the visual is back at Idle when the poison is
                    // handed to s_Game.
                    s_Game.GetInstance().DoObjectPoisonCoroutine(this);

                    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_actiniaAttack);
                }
            }
            else if (objectKind == TObjectKind.Candle) {
                counter--;
                if (counter <= 0) {
                    counter = activationTime;
                    // Candles have no warning step; each time the count runs out, this object goes
                    // to s_Game's explosion coroutine.
                    s_Game.GetInstance().DoObjectExplosionCoroutine(this);
                }
            }
            else if (objectKind == TObjectKind.Boiler) {
                counter--;
                if (counter == 1) {
                    Angry = true;
                }
                else if (counter <= 0) {
                    Angry = false;
                    counter = activationTime;
                    // The same warning pattern as Actinia, but the count running out throws a
                    // firedrop at a neighbouring block.
                    DoBoilerBurnGround();
                }
            } else if (objectKind == TObjectKind.Firecrab) {
                counter--;
                if (counter <= 0) {
                    s_Level sLev = s_Level.GetInstance();

                    // получить список точек рядом с котом
                    List<TPoint> ptsCatFree = sLev.sPlayer.GetPointsBesideCat(TDirSize.Dir4);

                    // получить список точек, занятых движущимися объектами
                    List<TPoint> ptsMOccupied = new List<TPoint>();

                    // The excluded cells are the cat's four neighbours plus every cell already
                    // claimed by a moving object.
                    ptsMOccupied.AddRange(ptsCatFree);
                    ptsMOccupied.AddRange(sLev.movedObjectsCoords);

                    // ищем свободный блок, с которого расстреляют кэикера (кроме блоков, где стоит кот и там, где двигаются объекты)
                    TPoint aimPnt = sLev.GetRandomBlockBesidePoint(TDirSize.Dir4, pX, pY, ptsMOccupied, new List<TBlockKind>(), false, false, false, false);
                    // When no cell is free, counter is not reset and stays at zero or below, so
                    // the next call tries again at once.
                    if (aimPnt != null) {
                        TPoint fromP = new TPoint(pX, pY);
                        TPoint toP = new TPoint(aimPnt.X, aimPnt.Y);

                        // The target is claimed before the move, so other movers in the same pass
                        // exclude it.
                        sLev.movedObjectsCoords.Add(toP);

                        s_movedObject sMv = s_movedObject.CreateMovedObject(this);

                        // сброс таймера объекта
                        counter = activationTime;
                        if (sMv != null) {
                            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_firecrab_move);
                            sMv.MoveAtPoint(this, fromP, toP, 2f);
                            // This object is destroyed once the moved object takes over. If none
                            // is created, the object stays and waits a full activationTime again,
                            // because counter was already reset.
                            Destroy(gameObject);
                        }
                    }
                }
            }
            else if (objectKind == TObjectKind.Robot) {
                counter--;
                if (counter <= 0) {

                    // A calm robot tries to step to a free neighbour and turns angry when it has
                    // nowhere to go; an angry robot strikes with lightning instead. Unlike the
                    // firecrab, the counter resets even when no cell is free.
                    if (!angry) {
                        // сброс таймера объекта
                        counter = activationTime;

                        s_Level sLev = s_Level.GetInstance();

                        // получить список точек рядом с котом
                        List<TPoint> ptsCatFree = sLev.sPlayer.GetPointsBesideCat(TDirSize.Dir4);

                        // получить список точек, занятых движущимися объектами
                        List<TPoint> ptsMOccupied = new List<TPoint>();

                        ptsMOccupied.AddRange(ptsCatFree);
                        ptsMOccupied.AddRange(sLev.movedObjectsCoords);

                        // ищем свободный блок для перемещающегося робота (кроме блоков, где стоит кот и там, где двигаются объекты)
                        TPoint aimPnt = sLev.GetRandomBlockBesidePoint(TDirSize.Dir4, pX, pY, ptsMOccupied, new List<TBlockKind>(), false, false, false, false);
                        if (aimPnt != null) {
                            TPoint fromP = new TPoint(pX, pY);
                            TPoint toP = new TPoint(aimPnt.X, aimPnt.Y);

                            // The target is claimed the same way as for the firecrab, before the
                            // moved object is created.
                            sLev.movedObjectsCoords.Add(toP);
                            s_movedObject sMv = s_movedObject.CreateMovedObject(this);
                            if (sMv != null) {
                                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_robot_move);
                                sMv.MoveAtPoint(this, fromP, toP, 2f);
                                Destroy(gameObject);
                            }
                        }
                        else {
                            Angry = true;
                        }
                    }
                    else {
                        // сброс таймера объекта
                        counter = activationTime;
                        // Angry is not cleared here, so the robot strikes again each time the
                        // count runs out, until Calmdown or another caller clears it.
                        s_Game.GetInstance().DoObjectLightningExplosionCoroutine(this);
                    }
                }
            }
        }
    }

    //======================================================

    public void DoBoilerBurnGround() {
        // The firedrop is spawned before its target is chosen, and it is destroyed again if
        // GetRandomBlockBesidePoint returns no block.
        s_Level sLev = s_Level.GetInstance();

        // выжечь где-нибудь клетку рядом с этим боллером
        s_boilerFiredrop sBF = Instantiate(pFiredrop, transform.position, Quaternion.identity).GetComponent<s_boilerFiredrop>();
        if (sBF != null) {
            // выбор блока, куда прилетит файрдроп
            TPoint aim = sLev.GetRandomBlockBesidePoint(TDirSize.Dir4, pX, pY, new List<TPoint>(), new List<TBlockKind>() { TBlockKind.Fire }, true, false, false, false);

            // Player input is switched off while the drop flies; s_boilerFiredrop calls
            // CheckInputTurnOn after the drop lands.
            if (aim != null) {
                sBF.StartFlying(idleObject, transform.position, aim.X, aim.Y);
                s_Game.GetInstance().sInputGame.doInput = false;
            }
            else {
                Destroy(sBF.gameObject);
            }
        }
    }

    //======================================================

    public void DoMagnetAttack() {
        // Input is switched off only when the spawned prefab carries s_magnetBullet and its flight
        // has started.
        s_Level sLev = s_Level.GetInstance();

        // атаковать босса магнитными осколками
        s_magnetBullet sMB = Instantiate(pMagnetbullet, transform.position, Quaternion.identity).GetComponent<s_magnetBullet>();
        if (sMB != null) {
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_magnet_exp);
            sMB.StartFlying(transform.position);
            s_Game.GetInstance().sInputGame.doInput = false;
        }
    }

    //=======================================================

    public void OnFinishRobotMove() {
        // Leaves the robot angry, so when its count next runs out, UpdateCounter fires lightning
        // rather than another move.
        Angry = true;
    }

    //======================================================

    IEnumerator IGrowToSmall() {
        // t rises by twice the frame time, so the shrink takes about half a second. The scale is
        // half the curve value; for example, a curve value of 1 gives 0.5.
        Transform tr = this.transform;
        AnimationCurve curve = s_Common.instance.curves[1];

        float t = 0;

        while (t < 1) {
            t += Time.deltaTime * 2;
            if (t > 1) {
                t = 1;
            }

            float prog = curve.Evaluate(t) / 2f;
            tr.localScale = new Vector3(prog, prog, 1);
            yield return new WaitForEndOfFrame();
        }

        // The size changes only after the animation ends, and isGrowing keeps GrowUp out until
        // then.
        sizeStatus = TSizeStatus.Small;
        isGrowing = false;
        yield return new WaitForEndOfFrame();
    }
	
	//----------------------
    
	IEnumerator IGrowToBig() {
        s_Level sLev = s_Level.GetInstance();
        // The level's growing count is raised before the animation and lowered after it.
        sLev.ChangeEnemiesGrowingCount(1);
        
		Transform tr = this.transform;
        AnimationCurve curve = s_Common.instance.curves[1];

        float t = 0;

        while (t < 1) {
            t += Time.deltaTime * 2;
            if (t > 1) {
                t = 1;
            }

            // The scale starts at 0.5 and adds half the curve value, so a curve value of 1 gives a
            // full scale of 1.
            float prog = 0.5f + curve.Evaluate(t) / 2f;
            tr.localScale = new Vector3(prog, prog, 1);
            yield return new WaitForEndOfFrame();
        }
        
		sizeStatus = TSizeStatus.Big;
		isGrowing = false;
		sLev.ChangeEnemiesGrowingCount(-1);
		yield return new WaitForEndOfFrame();
    }

    //======================================================
}
