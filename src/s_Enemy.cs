/*
 * Drives one enemy on the level grid. Its look is a single visual state (idle, fear, angry or
 * attack, each with an armored variant except attack), shown by enabling one child object at a
 * time. Armor, Angry, Attack and AnimStatus all lead into UpdateAnimStatus, which picks that
 * object. Kill either strips one armor layer or destroys the enemy, spawning explosion, blood and
 * splinter effects, updating the player's score and task counters, and clearing a fire block under
 * it. GrowUp, called by the level, scales the enemy through coroutines guarded by isGrowing.
 */
using System.Collections;
using UnityEngine;

public class s_Enemy : MonoBehaviour
{
    /// <summary>
    /// Index into the player's killedEnemies and unarmoredEnemies arrays, so it must lie within
    /// their bounds.
    /// </summary>
    public int kind;
    /// <summary>
    /// Armor layers left. Each Kill that does not ignore armor removes one, and any value above
    /// zero selects the armored child objects.
    /// </summary>
    int armor = 0;
    public int health = 1;
    /// <summary>
    /// Writing this public field directly skips the visual switch that the Angry property performs.
    /// </summary>
    public bool angry;
    [HideInInspector]
    public bool previousAngry;
    bool attack;

    /// <summary>
    /// Grid cell of the enemy. It is used for the blood sorting index and to find the block
    /// underneath in KillEnemyAtBlockEvent.
    /// </summary>
    public int pX, pY;
    public UnityEngine.Rendering.SortingGroup sortingGroup;
    /// <summary>
    /// Growth stage advanced by GrowUp. isGrowing stays true while a growth coroutine runs, so
    /// GrowUp cannot start a second one.
    /// </summary>
    public TSizeStatus sizeStatus;
    public bool isGrowing;
    public s_enemyExplosion pExplosion;
    public GameObject idleObject, fearObject, armorObject, fearArmorObject, angryObject, angryArmorObject, attackObject;
    public s_Blood sBlood;
    public s_splintersExplosion sSplintersExp, sArmorSplintersExp;
    TAnimStatus animStatus;

    /// <summary>
    /// A range of random values, min 0; nothing reads it.
    /// </summary>
    float max = 1f, min;
    /// <summary>
    /// Static, so one value is shared by all enemies. It holds what the last smash PlaySfx call
    /// returned and is passed back into the next call.
    /// </summary>
    static int lasSmashSfx = -1;

    public int Armor
    {
        get { return armor; }
        // Unlike AnimStatus, setting Armor always rebuilds the visuals, so the same status can
        // switch between its plain and armored objects.
        set { 
            armor = value;
            UpdateAnimStatus();
        }
    }

    public bool Angry
    {
        get { return angry; }
        // Goes through AnimStatus, so clearing Angry always drops to Idle, even from Fear or
        // Attack.
        set
        {
            angry = value;
            if (angry)
            {
                AnimStatus = TAnimStatus.Angry;
            }
            else
            {
                AnimStatus = TAnimStatus.Idle;
            }
        }
    }

    public bool Attack
    {
        get { return attack; }
        set
        {
            attack = value;
            if (attack)
            {
                // Clears the field rather than the Angry property, so the visuals go straight to
                // Attack without passing through Idle.
                angry = false;
                AnimStatus = TAnimStatus.Attack;
            }
            else
                AnimStatus = TAnimStatus.Idle;
        }
    }

    /// <summary>
    /// Drops to Idle visuals and replays the angry_0 clip on whichever of the idle or armor objects
    /// matches the armor. It then spawns a calm-down effect 0.2 units above the enemy, drawn one
    /// sorting order above it.
    /// </summary>
    public void Calmdown()
    {
        Angry = false;

        //play eye close animation (not again)
        Animator anim = idleObject.GetComponent<Animator>();
        if (Armor > 0)
            anim = armorObject.GetComponent<Animator>();

        if (anim != null)
            anim.Play("angry_0");

        //instantiate calmdown effect
        UnityEngine.Rendering.SortingGroup effect = Object.Instantiate(s_Prefabs_game.GetInstance().pEnemyCalmdown, transform.position + new Vector3(0f, 0.2f, 0f), Quaternion.identity).GetComponent<UnityEngine.Rendering.SortingGroup>();
        if (effect != null)
            effect.sortingOrder = sortingGroup.sortingOrder + 1;
    }

    public TAnimStatus AnimStatus
    {
        get { return animStatus; }
        set
        {
            // The equality check makes repeated sets do nothing. Code that needs a refresh with
            // the same status calls UpdateAnimStatus directly, as the unarmor path of Kill does.
            if (animStatus != value)
            {
                animStatus = value;
                UpdateAnimStatus();
            }
        }
    }

    /// <summary>
    /// Everything is hidden first, so the activeSelf checks below pass for each chosen object and
    /// its start time is re-randomized on every refresh. The plain object is used when armor is
    /// zero or below and the armored one otherwise. Attack has a single object whatever the armor.
    /// </summary>
    void UpdateAnimStatus()
    {
        HideAllObjects();

        switch (animStatus)
        {
            case TAnimStatus.Idle:
                {
                    if (armor <= 0)
                    {
                        //default object
                        if (!idleObject.activeSelf)
                        {
                            idleObject.SetActive(true);
                            RandomizeAnimation(idleObject);
                        }

                    }
                    else
                    {
                        //armor object
                        if (!armorObject.activeSelf)
                        {
                            armorObject.SetActive(true);
                            RandomizeAnimation(armorObject);
                        }
                    }
                }
                break;
            case TAnimStatus.Fear:
                {
                    if (armor <= 0)
                    {
                        //default object
                        if (!fearObject.activeSelf)
                        {
                            fearObject.SetActive(true);
                            RandomizeAnimation(fearObject);
                        }

                    }
                    else
                    {
                        //armor object
                        if (!fearArmorObject.activeSelf)
                        {
                            fearArmorObject.SetActive(true);
                            RandomizeAnimation(fearArmorObject);
                        }
                    }
                }
                break;
            case TAnimStatus.Angry:
                {
                    if (armor <= 0)
                    {
                        //default object
                        if (!angryObject.activeSelf)
                        {
                            angryObject.SetActive(true);
                            RandomizeAnimation(angryObject);
                        }

                    }
                    else
                    {
                        //armor object
                        if (!angryArmorObject.activeSelf)
                        {
                            angryArmorObject.SetActive(true);
                            RandomizeAnimation(angryArmorObject);
                        }
                    }
                }
                break;
            case TAnimStatus.Attack:
                {
                    //attack object
                    if (attackObject != null)
                        if (!attackObject.activeSelf)
                            attackObject.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// An object without the randomizer component is only enabled, with its animation left as it
    /// is.
    /// </summary>
    void RandomizeAnimation(GameObject animObj)
    {
        s_RandomizeAnimStartTime sT = animObj.GetComponent<s_RandomizeAnimStartTime>();
        if (sT != null)
            sT.Randomize();
    }

	void Start()
    {
		
	}

    /// <param name="ignoreArmor">allways kills the object (is used for dynamites)</param>
    /// <param name="doScore">allow to add score when killed</param>
    public void Kill(bool ignoreArmor, bool doScore)
    {
        // ignoreArmor kills even an armored enemy and still counts it as unarmored, whatever
        // doScore is. Otherwise a positive armor takes the unarmor branch and the enemy survives.
        s_Level lev = s_Level.GetInstance();
        // Per-cell sorting offset for the blood effect, unique inside the grid: on a 10-wide
        // board, cell (3,4) gives 34.
        int index = pX * lev.width + pY;

        //kill
        if ((armor <= 0) || ignoreArmor)
        {
            //count as unarmored (for dynamites)
            if (ignoreArmor && armor >= 1)
                lev.sPlayer.unarmoredEnemies[kind]++;

            //instantiate explosion
            if (pExplosion != null)
                Object.Instantiate(pExplosion.gameObject, transform.position, Quaternion.identity).GetComponent<s_enemyExplosion>().SetSortingOrder(2500);

            //blood
            if (sBlood != null)
                sBlood.DoBlood(200 + index, 2f);

            //splinters
            if (sSplintersExp != null)
                sSplintersExp.DoExplosion(305, 305);

            //destroy
            Destroy(gameObject);

            // Unity defers Destroy to the end of the frame, so the code below still runs and can
            // read pX, pY and kind.
            if (doScore)
            {
                s_GUI_game gui = s_GUI_game.GetInstance();

                //score
                lev.sPlayer.AddScore(s_Const.killEnemy_score);
                //task
                lev.sPlayer.killedEnemies[kind]++;
                //update task text
                gui.UpdateTaskText();
            }



            //sfx
            if (s_Location.GetInstance().soundScheme == TSoundScheme.Stones)
                lev.lastMatchSfx = s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_match, s_Audio.instance.clips.clip_matchStones, lev.lastMatchSfx);
            else
                lev.lastMatchSfx = s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_match, s_Audio.instance.clips.clip_matchVegs, lev.lastMatchSfx);

            //kill event (burning grounds)
            KillEnemyAtBlockEvent();


        }
        else //unarmor
        {
            // One layer comes off per hit. AnimStatus may already be Idle, and then its setter
            // does nothing.
            armor--;
            AnimStatus = TAnimStatus.Idle;

            //armor splinters
            if (sArmorSplintersExp != null)
                sArmorSplintersExp.DoExplosion(2200, 310);

            // Needed because the setter above may have skipped the refresh. Going from 1 to 0
            // armor swaps armorObject for idleObject, while going from 2 to 1 keeps armorObject
            // and restarts its animation.
            UpdateAnimStatus();

            //armor kick animation
            Animator anim = idleObject.GetComponent<Animator>();
            // The animator is picked after the decrement. With armor now 0 the kick plays on the
            // plain idle object, otherwise on the armor object.
            if (armor > 0)
                anim = armorObject.GetComponent<Animator>();
            if (anim != null)
                anim.Play("armorKick_0");


            // Stripping armor scores unarmorEnemy_score and raises the same unarmoredEnemies
            // counter that the ignoreArmor kill raises.
            if (doScore)
            {
                s_GUI_game gui = s_GUI_game.GetInstance();

                //score
                lev.sPlayer.AddScore(s_Const.unarmorEnemy_score);
                //task
                lev.sPlayer.unarmoredEnemies[kind]++;
                //update task text
                gui.UpdateTaskText();
            }

            //sfx
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_bang, s_Audio.instance.clips.clip_bang);
        }
    }

    /// <summary>
    /// Only a visible Fire block under the enemy's cell reacts. It is rebuilt as a Default block
    /// that keeps its kind value, and the destroyedBurningGrounds task counter rises. Kill calls
    /// this on a real kill, not on unarmor.
    /// </summary>
    public void KillEnemyAtBlockEvent()
    {
        s_Level lev = s_Level.GetInstance();
        s_GUI_game gui = s_GUI_game.GetInstance();

        //burning grounds ("destroyedBurningGrounds" task)
        if (lev.BlockCreatedAndVisible(pX, pY) && lev.Map[pX, pY].blockKind == TBlockKind.Fire)
        {            
            lev.RecreateBlock(pX, pY, TBlockKind.Default, lev.Map[pX, pY].kind);

            //score
            lev.sPlayer.destroyedBurningGrounds++;
            //update task text
            gui.UpdateTaskText();
        }
    }

    /// <summary>
    /// Destroys the enemy outright, without the armor check, kind counters or fire block check. It
    /// calls the blood effect with 7 rather than the 2 used in Kill and always adds the small-enemy
    /// score.
    /// </summary>
    public void Smash()
    {
        s_Level lev = s_Level.GetInstance();
        int index = pX * lev.width + pY;

        if (sBlood != null)
            sBlood.DoBlood(200 + index, 7f);

        //sfx
        lasSmashSfx = s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_smash, s_Audio.instance.clips.clip_smashVegs, lasSmashSfx);

        //destroy
        Destroy(gameObject);


        //score
        s_Level.GetInstance().sPlayer.AddScore(s_Const.killSmallEnemy_score);            
        
    }

    //call from the level
    public void GrowUp()
    {
        // Inactive enemies and ones already growing are skipped, so calls made during a growth
        // animation do nothing.
        if (gameObject.activeSelf && !isGrowing)
        {
            // Sizes go one step per call: None (a new enemy) to Small, then Small to Big. Big stays as is.
            if (sizeStatus == TSizeStatus.None)
            {
                isGrowing = true;
                StartCoroutine(IGrowToSmall());
            }
            else if (sizeStatus == TSizeStatus.Small)
            {
                isGrowing = true;
                StartCoroutine(IGrowToBig());
            }
        }
    }

    /// <summary>
    /// t grows by twice the frame time, so the animation lasts about half a second: at 60 fps that
    /// is roughly 30 frames. The scale is half the curve value, so a curve ending at 1 leaves the
    /// enemy at 0.5. isGrowing is cleared only once the stage is set.
    /// </summary>
    IEnumerator IGrowToSmall()
    {
        Transform tr = transform;
        AnimationCurve curve = s_Common.instance.curves[1];

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * 2f;
            if (t > 1f) t = 1f;

            float v = curve.Evaluate(t) * 0.5f;
            tr.localScale = new Vector3(v, v, 1f);
            yield return new WaitForEndOfFrame();
        }

        sizeStatus = TSizeStatus.Small;
        isGrowing = false;

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Uses the same half-second timing, with a scale of 0.5 plus half the curve, so a curve
    /// running from 0 to 1 takes the scale from 0.5 to 1. The level's growing-enemy count is raised
    /// at the start and lowered once Big is reached.
    /// </summary>
    IEnumerator IGrowToBig()
    {
        s_Level sLev = s_Level.GetInstance();
        sLev.ChangeEnemiesGrowingCount(1);

        Transform tr = transform;
        AnimationCurve curve = s_Common.instance.curves[1];

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * 2f;
            if (t > 1f) t = 1f;

            float v = 0.5f + curve.Evaluate(t) * 0.5f;
            tr.localScale = new Vector3(v, v, 1f);
            yield return new WaitForEndOfFrame();
        }

        sizeStatus = TSizeStatus.Big;
        isGrowing = false;
        sLev.ChangeEnemiesGrowingCount(-1);

        yield return new WaitForEndOfFrame();
    }

    public void PlayAnim(string iName)
    {
    }

    /// <summary>
    /// Each object is null-checked, so prefabs lacking some visual variants can still be hidden.
    /// </summary>
    void HideAllObjects()
    {
        if (idleObject != null) idleObject.SetActive(false);
        if (fearObject != null) fearObject.SetActive(false);
        if (armorObject != null) armorObject.SetActive(false);
        if (fearArmorObject != null) fearArmorObject.SetActive(false);
        if (angryObject != null) angryObject.SetActive(false);
        if (angryArmorObject != null) angryArmorObject.SetActive(false);
        if (attackObject != null) attackObject.SetActive(false);
    }
}
