/*
 * Turns mouse input into a movement path on the level grid. Each frame, while input is enabled,
 * the game is not paused or animating and no message is open, the pointer's world position is
 * snapped to the nearest visible block. Each new cell reached while the button is held is passed
 * to the shared move path, and button-tagged colliders under the pointer are updated on the way.
 * In the default scheme, releasing the button sends the path to the player and clears it. In the
 * alternate scheme, a press is also forwarded, flagged when it lands on the cell last reached.
 */
using UnityEngine;

public class s_Input_game : MonoBehaviour 
{
	//for mouse input
	TPoint lastPoint = new TPoint(-1, -1);	
	/// <summary>
	/// Largest pointer-to-block distance, in world units, that still selects a block.
	/// </summary>
	public float nearestMinValue = 0.45f;
	
	public Vector2 mPos = new Vector2(0f, 0f);
    /// <summary>
    /// s_Game's explosion coroutines switch this off, and CheckInputTurnOn switches it back on.
    /// </summary>
    public bool doInput = true;

    void Update ()
    {
        if (!s_editor.active)
            UpdateInput();   
	}

	void UpdateInput ()
	{        		
        if (doInput && !s_Common.Paused && s_Message.instance == null)
        {
            Vector2 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);            

            UpdateLevelMapInput(v);
        }
	}

    void UpdateLevelMapInput(Vector2 v)
    {
        s_Game game = s_Game.instance;
        s_Level lev = s_Level.instance;
        // Nothing is read while the intro or completion zoom, the player's move or the boss's move
        // is in progress.
        if (game.isAnimating || lev.sPlayer.isMoving || s_Boss.IsMoving())
        {
            return;
        }

        if (s_ProfileSystem.altControl)
        {
            //up
            if (Input.GetButtonDown("Fire1"))
            {
                //test if it's small grass
                s_Block b = GetNearestBlockByMousePos(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                if (b != null)
                {
                    TPoint p = new TPoint(b.pX, b.pY);
                    // The second argument is true when the pressed cell is the one last reached,
                    // as when the same cell is pressed twice in a row.
                    game.movePath.Check(p, p == lastPoint);
                    lastPoint = p;
                }
            }


            //test if it's button
            mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A zero direction makes RaycastAll a point test at the pointer. The loop stops at the
            // first button that reports it handled the hit.
            RaycastHit2D[] hits = Physics2D.RaycastAll(mPos, Vector2.zero);
            for (int i = 0; i < hits.Length; i++)
            {
                Transform tr = hits[i].transform;
                if (tr != null && tr.CompareTag("Button"))
                {
                    if (s_Button.UpdateButtonTr(tr, null))
                        break;
                }
            }

            //move
            if (Input.GetButton("Fire1"))
            {
                s_Block b = GetNearestBlockByMousePos(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                if (b != null)
                {
                    TPoint p = new TPoint(b.pX, b.pY);
                    // Only cell changes are forwarded, so holding still over one block adds it
                    // once.
                    if (p != lastPoint)
                    {
                        lastPoint = p;
                        game.movePath.Check(p, false);
                    }
                }
            }
        }
        else
        {
            //test if it's small grass
            if (Input.GetButtonUp("Fire1"))
            {
                // Returns at once, so the release frame runs no button or drag handling. The next
                // press starts a new path, so it may touch the cell this one ended on.
                StartMoving();
                lastPoint = new TPoint(-1, -1);

                return;
            }


            //test if it's button
            mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(mPos, Vector2.zero);
            for (int i = 0; i < hits.Length; i++)
            {
                Transform tr = hits[i].transform;
                if (tr != null && tr.CompareTag("Button"))
                {
                    if (s_Button.UpdateButtonTr(tr, null))
                        break;
                }
            }

            //move
            if (Input.GetButton("Fire1"))
            {
                s_Block b = GetNearestBlockByMousePos(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                if (b != null)
                {
                    TPoint p = new TPoint(b.pX, b.pY);
                    if (p != lastPoint)
                    {
                        lastPoint = p;
                        // altControl is false in this branch, so the flag passed is always false.
                        game.movePath.Check(p, s_ProfileSystem.altControl);
                    }
                }
            }
        }
    }

    public void StartMoving()
    {
        s_Level lev = s_Level.GetInstance();
        s_Game game = s_Game.GetInstance();

        // The tutorial check can refuse the path, and Berserk decides the move kind. The path is
        // cleared either way, so a refused path is not kept.
        if (s_Dialog.CheckTutorialMotionPath(game.movePath.Path))
        {
            //start move
            if (lev.sPlayer.Berserk)
                lev.sPlayer.StartMoving(game.movePath.Path, TMoveKind.Berserk, true, true, true);
            else
                lev.sPlayer.StartMoving(game.movePath.Path, TMoveKind.Walk, true, true, true);
        }

        game.movePath.Clear();
    }

    /// <summary>
    /// Scans inner cells only, skipping the outer ring (x and y run from 1 to size minus 2).
    /// minDist always tracks the closest block so far, so the result is the nearest visible block
    /// when it lies closer than nearestMinValue, and null otherwise. Blocks at 0.6 and 0.3 return
    /// the 0.3 one, while blocks at 0.6 and 0.5 return null. On a tie the first block found is
    /// kept.
    /// </summary>
    public s_Block GetNearestBlockByMousePos(Vector2 v)
    {
        s_Level lev = s_Level.GetInstance();
        s_Block result = null;
        float minDist = 777f;
        int w = lev.width;
        int h = lev.height;
        for (int x = 1; x < w - 1; x++)
        {
            for (int y = 1; y < h - 1; y++)
            {
                if (lev.BlockCreatedAndVisible(x, y))
                {
                    float d = Vector2.Distance(v, lev.Map[x, y].tr.position);
                    if (d < minDist)
                    {
                        minDist = d;
                        if (minDist < nearestMinValue)
                            result = lev.Map[x, y];                        
                    }
                }
            }
        }

        return result;
    }
}
