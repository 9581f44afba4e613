/*
 * Runs one tutorial stage: it shows its text, points a hand at the required booster button, places
 * and changes enemies on the level, and moves the hand along the cells of the path in an endless
 * loop. CheckTutorialMove and CheckTutorialMotionPath let game code test a player's move or whole
 * path against that stage's path when forcedMotion is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class s_tutorialObject : MonoBehaviour
{
    public string name;
    public int tutorialStage;
    public Transform handTr;
    public Transform panelTr;
	public float handSpeed = 5f;
    public bool nextStageOnTap;
    public bool showStartBtnHint;
    public bool forcedMotion = true;
    public TTutorialForceButton forcedButton;
    [HideInInspector] public s_Button sForcedButton;
    public TPoint[] path;
    public TTutorialEnemy[] enemies;
    public TTutorialEnemyChange[] changeEnemies;
    public TextMeshPro txt;
    [HideInInspector] public txt_Tutorial txtData;

    // Use this for initialization
	void Start () 
    {
        DoTutorial();
	}

    private void InitializeForcedButton()
    {
        // Each booster maps to a fixed inventory slot, 0 to 3, and the hand is moved onto that
        // slot's button. Any other value leaves both unchanged.
        switch (forcedButton)
        {
            case TTutorialForceButton.BoosterSwords: 
                sForcedButton = s_GUI_game.GetInstance().sInventory.slots[0].sButton;
                this.handTr.position = sForcedButton.transform.position;
                break;
            case TTutorialForceButton.BoosterCalmdown: 
                sForcedButton = s_GUI_game.GetInstance().sInventory.slots[1].sButton;
                this.handTr.position = sForcedButton.transform.position;
                break;
            case TTutorialForceButton.BoosterBerserk: 
                sForcedButton = s_GUI_game.GetInstance().sInventory.slots[2].sButton;
                this.handTr.position = sForcedButton.transform.position;
                break;
            case TTutorialForceButton.BoosterLightning: 
                sForcedButton = s_GUI_game.GetInstance().sInventory.slots[3].sButton;
                this.handTr.position = sForcedButton.transform.position;
                break;
        }
    }

    public void DoTutorial()
    {
        // The text comes first, then the forced button and enemies, and the hand animation starts
        // last.
        AssignText();
        InitializeForcedButton();
        CreateEnemies();
        ChangeEnemies();
        StartCoroutine(IMoveHandAtPath());
    }

    IEnumerator IMoveHandAtPath()
    {
        s_Level lev = s_Level.GetInstance();

        if (path != null)
        {
            int c = path.Length;
            // A path of fewer than 2 points has nothing to trace, and the coroutine ends after one
            // frame.
            if (c >= 2)
            {
                float t;
                TPoint pA, pB;
                Vector3 vA, vB;
                while (true)
                {
                    for (int i = 0; i < c - 1; i++)
                    {
                        pA = path[i];
                        pB = path[i + 1];
                        vA = lev.Map[pA.X, pA.Y].tr.position;
                        vB = lev.Map[pB.X, pB.Y].tr.position;
                        t = 0f;
                        while (t < 1f)
                        {
                            // Each segment takes about 1/handSpeed seconds; the default of 5 gives
                            // 0.2 s. t is clamped so the hand ends exactly on the target cell.
                            t += Time.deltaTime * handSpeed;
                            if (t > 1f) t = 1f;
                            handTr.position = Vector3.Lerp(vA, vB, t);
                            yield return new WaitForEndOfFrame();
                        }
                        // The reached cell is highlighted before the next segment starts.
                        lev.Map[pB.X, pB.Y].TutorialHighlight(true);
                    }
                    // Waits about half a second after each full pass, then starts again from the
                    // first point.
                    t = 0f;
                    while (t < 1f)
                    {
                        t += Time.deltaTime * 2f;
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
        }

        yield return new WaitForEndOfFrame();
    }

    public bool CheckTutorialMove(ref bool pathCompleted, TPoint iPoint, int iStage)
    {
        pathCompleted = false;
        // Without forced motion any move is accepted.
        if (forcedMotion)
        {
            if (path.Length >= iStage + 1)
            {
                // Stage 0 expects the point after the first one. Later stages expect path[iStage],
                // and the last stage also reports pathCompleted when showStartBtnHint is set.
                // Stages beyond the path's end return false.
                if (iStage == 0)
                    return path.Length > 1 && path[iStage + 1] == iPoint;
                else
                {
                    if (iStage == path.Length - 1 && showStartBtnHint == true)
                    {
                        pathCompleted = true;
                    }
                    return path[iStage] == iPoint;
                }
            }
            else return false;
        }
        else return true;
    }

    public bool CheckTutorialMotionPath(List<TPoint> iPath)
    {
        if (forcedMotion)
        {
            // Accepts only a path of the same length with each point equal in order.
            if (iPath.Count == path.Length)
            {
                int c = iPath.Count;
                for (int i = 0; i < c; i++)
                {
                    if (iPath[i] != path[i]) return false;
                }
                return true;
            }
            else return false;
        }
        else return true;
    }

    private void CreateEnemies()
    {
        s_Level lev = s_Level.GetInstance();
        int c = enemies.Length;
        for (int i = 0; i < c; i++)
        {
            int x = enemies[i].x;
            int y = enemies[i].y;
            lev.RecreateEnemy(x, y, enemies[i].kind, enemies[i].armor);
            // Sets the starting size before GrowUp: entries marked small start from None, the rest
            // from Small.
            if (enemies[i].small)
                lev.Enemies[x, y].sizeStatus = TSizeStatus.None;
            else
                lev.Enemies[x, y].sizeStatus = TSizeStatus.Small;
            lev.Enemies[x, y].Angry = enemies[i].angry;
            lev.Enemies[x, y].GrowUp();
        }
    }

    private void ChangeEnemies()
    {
        s_Level lev = s_Level.GetInstance();
        int c = changeEnemies.Length;
        for (int i = 0; i < c; i++)
        {
            int x = changeEnemies[i].x;
            int y = changeEnemies[i].y;
            // Recreates the enemy with a new kind and armor and sets its mood, leaving its size as
            // RecreateEnemy sets it.
            lev.RecreateEnemy(x, y, changeEnemies[i].kind, changeEnemies[i].armor);
            lev.Enemies[x, y].Angry = changeEnemies[i].angry;
        }
    }

    public void AssignText()
    {
        List<txt_Tutorial> txts = s_TextData.GetTutorialByName(name);
        int c = txts.Count;
        // The text is applied only when the list has an entry for this stage and a text object is
        // assigned.
        if (c > tutorialStage && txts[tutorialStage] != null && txt != null)
        {
            txtData = txts[tutorialStage];
            txt.text = txtData.text;
            txt.enableAutoSizing = txtData.autoSize;
            txt.fontSize =  txtData.fontSize;
            txt.characterSpacing = txtData.spacing;
            txt.lineSpacing = txtData.leading;
            txt.alignment = s_TextData.Aligment(txtData.alignmentX, txtData.alignmentY);
            txt.enableWordWrapping = txtData.wordWrap;
            txt.rectTransform.localScale = txtData.textScale;
            panelTr.localScale = txtData.scale;
            // The offset is added to the panel's current position, so each call moves the panel
            // further.
            panelTr.localPosition = panelTr.localPosition 
                + new Vector3(txtData.offSet.x, txtData.offSet.y, 0f);
        }
    }
}
