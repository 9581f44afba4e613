/*
 * Flies a candle's shot from its own position to a target block, then puts a fresh small candle
 * there. StartFlying reads the target block's position and starts IFly. IFly runs a 0.5 s first
 * leg with control points 5 and 10 units above the start, moves across to the target's x at that
 * height, and runs a second 0.5 s leg to the target. flyingCandles counts shots in the air, and
 * s_Game is asked to turn input back on once the new candle is in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_candleAttack : MonoBehaviour {

    private int pX;
    private int pY;

    private Vector3 targetVector;
    private Vector3 A;
    private Vector3 B;
    private Vector3 C;

    private Transform tr;

    //=======================================================

    public void StartFlying(Vector3 startPos, int targetX, int targetY) {
        tr = transform;
        s_Level sl = s_Level.GetInstance();
        pX = targetX;
        pY = targetY;
        
        // The target block must exist in Map, because its transform is read directly.
        targetVector = sl.Map[targetX,targetY].transform.position;

        StartCoroutine(IFly(startPos));
    }

    //--------------------------------------------

    IEnumerator IFly(Vector3 startPos) {
        s_Level sLev = s_Level.GetInstance();
        // The count is raised for the whole flight and lowered only after the new candle is set
        // up.
        sLev.flyingCandles++;

        A = startPos;
        B = startPos + new Vector3(0, 5, 0);
        C = startPos + new Vector3(0, 10, 0);

        float t = 0;
        while (t < 1) {
            t += Time.deltaTime * 2;
            if (t > 1) {
                t = 1;
            }

            tr.position = F.AS_BezierCurve(A, B, C, t);
            yield return new WaitForEndOfFrame();
        }

        // The shot jumps instantly to the target's x, with z 0, at the top height. The second leg
        // starts there, with its middle control point halfway to the target.
        tr.position = new Vector3(targetVector.x, C.y, 0);
        A = tr.position;
        C = targetVector;
        B = (A + C) / 2;

        t = 0;
        while (t < 1) {
            t += Time.deltaTime * 2;
            if (t > 1) {
                t = 1;
            }

            tr.position = F.AS_BezierCurve(A, B, C, t);
            yield return new WaitForEndOfFrame();
        }

        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_fireworks_drop);

        // The cell is cleared with KillAtPoint before RecreateObject puts a candle there.
        sLev.KillAtPoint(pX, pY, true, true, false, false);
        // After the kill, a new candle is placed there, starts small, and begins growing at once.
        sLev.RecreateObject(pX, pY, (int)TObjectKind.Candle, 0);
        // Forcing Small makes GrowUp run IGrowToBig on the new candle.
        sLev.Objects[pX, pY].sizeStatus = TSizeStatus.Small;
        sLev.Objects[pX, pY].GrowUp();
        // The in-flight count is lowered before s_Game is asked to turn input back on, matching
        // the increment at the start of IFly.
        sLev.flyingCandles--;
        s_Game.GetInstance().CheckInputTurnOn();
    }
}
