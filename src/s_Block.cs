/*
 * Holds one map cell's state: its position in the grid, what may spawn or move onto it, and
 * whether it hurts the player. It also drives the cell's visuals: a highlight overlay that fades
 * out, a red-to-green marker colour, a tutorial overlay and a short bump animation. When the
 * player steps on it, PlayerMoveEvent asks s_Level to rebuild mutation and ice cells, updates task
 * counters and spawns splinter effects. Awake records the sprite's resting position, which every
 * later bump offsets from.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

public class s_Block : MonoBehaviour
{

    public TBlockKind blockKind;
 
    public bool canGenerateEnemy = true;
    public bool canGenerateObject = true;
    public bool canMove = true;

    public int kind;
    public int pX;
    public int pY;

    public SortingGroup sortingGroup;
    public SortingGroup additionalSortingGroup;
    public int additionalSortOffset = 0;

    public SpriteRenderer blockRend;
    public SpriteRenderer lightRend;
    public SpriteRenderer tutRend;
    public Transform tr;
    public Transform sprTr;

    /// <summary>
    /// Alpha of lightRend; Highlight sets it to 1 or 0, and Update lowers it over time.
    /// </summary>
    float lightLevel; //0..1
    Coroutine bumpCoroutine;
    Vector2 startPos;

 

    /// <summary>
    /// The fade runs only while s_editor.active is true. At 2 units per second, a full highlight
    /// (1.0) reaches 0 after about half a second, and the overlay is then switched off.
    /// </summary>
    void Update()
    {
        if (s_editor.active)
            if (lightLevel > 0f) {

                lightLevel -= Time.deltaTime * 2f;
                if (lightLevel <= 0.0f) {
                    lightLevel = 0.0f;
                    lightRend.gameObject.SetActive(false);
                }

                lightRend.color = new Color(lightRend.color.r, lightRend.color.g, lightRend.color.b, lightLevel);
            }
    }

    // ----------------------
    public void SetBlockKind (TBlockKind value)
    {
        blockKind = value;
        UpdateBlockKind();
    }

    // ----------------------------
    void UpdateBlockKind()
    {
        switch (blockKind)
        {
            case TBlockKind.Fire :

                break;
                 case TBlockKind.Ice:

                break;
            case TBlockKind.Mutation:

                break;

            default:
                break;
        }
    }

    void Awake ()
    {
        // Bumps are added to this stored position rather than the current one, so a restarted bump
        // never drifts the sprite.
        startPos = sprTr.localPosition;
    }

    //-------------------------------------
	public bool CanGenerateOnThis (TGenerateKind generateKind)
	{
        switch (generateKind)
        {
            case TGenerateKind.Enemies:
                return canGenerateEnemy;
            case TGenerateKind.Objects:
                return canGenerateObject;

            // Any other generate kind is allowed only when the block accepts both enemies and
            // objects.
            default:
                return (canGenerateEnemy && canGenerateObject);
        }
	}

    // -------------
    public bool CanMoveThere ()
    {
        return canMove;
    }

    // --------------------
    public bool ThisBlockAttackPlayer ()
    {
        // Only Fire blocks report an attack; every other kind returns false.
        bool attack = false;

        if (blockKind == TBlockKind.Fire)
        {
            attack = true;
        }

        return attack;
    }

    // --------------------------
    public void PlayerMoveEvent ()
    {
        s_Level level = s_Level.GetInstance ();
        s_GUI_game gui = s_GUI_game.GetInstance();

        if (blockKind == TBlockKind.Mutation)
        {
            // Mutation kind 1 becomes Mutation kind 0 with the second splinter prefab. Any other
            // mutation kind is cleared to Default and counted as destroyed, so a cell takes two
            // steps to clear when it starts at kind 1.
            if (kind == 1) {

                //2. replace ground
                level.RecreateBlock(pX, pY, TBlockKind.Mutation, 0);
              

                //3. splinters anim
                s_splintersExplosion splinters = GameObject.Instantiate(s_Prefabs_game.GetInstance().pMutatedGroundSplinters[1], level.Map[pX, pY].transform.position, Quaternion.identity).GetComponent<s_splintersExplosion>();
                if (splinters != null) {
                    splinters.DoExplosion(1 * 310, 1 * 310);
                }
            }
            else {

                //1. replace ground
                level.RecreateBlock(pX, pY, TBlockKind.Default, level.Map[pX,pY].kind);

                //2. plus points
                level.sPlayer.destroyedMutationGrounds++;
                gui.UpdateTaskText();

                //3. splinters anim
                s_splintersExplosion splinters = GameObject.Instantiate(s_Prefabs_game.GetInstance().pMutatedGroundSplinters[0], level.Map[pX, pY].transform.position, Quaternion.identity).GetComponent<s_splintersExplosion>();
                if (splinters != null)
                {
                    splinters.DoExplosion(1 * 310, 1 * 310);
                }

            }
        }
        else if (blockKind == TBlockKind.Ice) {
            s_Location location = s_Location.GetInstance();

            //2. replace friendly ground
            int maxGroundTemplates = location.ground[level.lData.ground].groundTemplate.Length;
            int randomIndex = Random.Range(0, maxGroundTemplates);

            level.RecreateBlock(pX, pY, TBlockKind.Default, randomIndex);
            level.sPlayer.destroyedIceGrounds++;
            gui.UpdateTaskText();

            //3. splinters anim
            s_splintersExplosion splinters = GameObject.Instantiate(s_Prefabs_game.GetInstance().pIceGroundSplinters[0], level.Map[pX, pY].transform.position, Quaternion.identity).GetComponent<s_splintersExplosion>();
            if (splinters != null)
            {
                splinters.DoExplosion(1 * 310, 1 * 310);
            }

            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_freezedGround_destroy);
        }
    }



    //------------------
	public void Highlight (bool value)
	{
        // Turning the highlight on sets full alpha, which Update then fades out. Turning it off
        // hides the overlay at once.
        if (value) { //On

            lightLevel = 1.0f;
            lightRend.gameObject.SetActive(true);
        }
        else { //OFF
            lightLevel = 0.0f;
            lightRend.gameObject.SetActive(false);
        }


       lightRend.color = new Color(lightRend.color.r, lightRend.color.g, lightRend.color.b, lightLevel);
    }
		

//------------------
	public void MarkColor (float value) {

        // The value blends from green to red at 90% intensity: 0 gives (0, 0.9, 0), 0.5 gives
        // (0.45, 0.45, 0) and 1 gives (0.9, 0, 0). Alpha is forced to 1, and lightLevel and the
        // overlay's active state are left unchanged.
        float r = value*0.9f;
        float g = (1f - value)*0.9f;
        float b = 0.0f;

        lightRend.color = new Color(r, g, b, 1f);
    }

    // --------------------
    public void ResetColor ()
    {
       blockRend.color = new Color (1f, 1f, 1f, 1f);
    }
	

    // -------------
	public void DoBump ()
	{
        // Stops any running bump first so two coroutines never write sprTr at the same time.
        if (bumpCoroutine != null) StopCoroutine(bumpCoroutine);
        bumpCoroutine = StartCoroutine(IBump());
    }

    IEnumerator IBump ()
    {
        AnimationCurve curve = s_Common.instance.curves [0];
        
        float t = 0f;
        while (t < 1f) { 

            // t grows by twice the frame time, so the curve is sampled over about half a second;
            // at 60 fps that is roughly 30 frames.
            t += Time.deltaTime * 2.0f;
            
            if (t <= 0f) t = 0f;
            
            float y = curve.Evaluate (t);
            sprTr.localPosition = startPos + new Vector2 (0f, y);

            yield return new WaitForEndOfFrame ();
        }
    }

    // ---------------------
    public void TutorialHighlight (bool value)
    {
        tutRend.gameObject.SetActive(value);
    }
    

}
