/*
 * Flies a boiler's fire drop from a start position to a target block and recreates that block as
 * Fire. StartFlying stores the target and starts IFly only when the block exists and is visible.
 * IFly plays the throw sound and the boiler's attack clip, waits, moves the drop through
 * F.AS_BezierCurve, and recreates the block. It then asks s_Game to turn input back on and
 * destroys the drop two seconds later; flyingFiredrops counts drops in the air.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_boilerFiredrop : MonoBehaviour {

    private int pX;
    private int pY;

    private Vector3 targetVector;
    private Vector3 A;
    private Vector3 B;
    private Vector3 C;

    private Transform tr;

    //=======================================================

    public void StartFlying(GameObject parentIdleObject, Vector3 startPos, int targetX, int targetY) {
        tr = transform;
        s_Level sl = s_Level.GetInstance();
        pX = targetX;
        pY = targetY;

        if (sl.BlockCreatedAndVisible(pX, pY)) {
            targetVector = sl.Map[targetX, targetY].transform.position;
            StartCoroutine(IFly(parentIdleObject, startPos));
        }
    }

    //--------------------------------------------

    IEnumerator IFly(GameObject parentIdleObject, Vector3 startPos) {
        // звук бросания
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_boiler_throw);

        s_Level sLevel = s_Level.GetInstance();
        sLevel.flyingFiredrops++;

        A = startPos;
        C = sLevel.Map[pX, pY].transform.position;
        // The middle control point is placed 2 units above the midpoint between start and target.
        B = (A + C) / 2 + new Vector3(0, 2, 0);

        Animator anim = parentIdleObject.GetComponent<Animator>();
        if (anim != null) {
            anim.Play("attack_0");
        }

        float t = 0;
        // There is a pause of about 0.25 s before the drop starts moving.
        while (t < 0.25f) {
            t += Time.deltaTime * 1f;
            yield return new WaitForEndOfFrame();
        }

        t = 0;
        // At 2.5 times the frame time the flight lasts about 0.4 s. t is clamped so that the last
        // step is exactly t = 1.
        while (t < 1) {
            t += Time.deltaTime * 2.5f;
            if (t > 1) {
                t = 1;
            }

            tr.position = F.AS_BezierCurve(A, B, C, t);
            yield return new WaitForEndOfFrame();
        }

        // сработает вне зависимости что выгорит горячим
		sLevel.RecreateBlock(pX,pY,TBlockKind.Fire,sLevel.Map[pX, pY].kind);

        // The in-flight count is lowered before s_Game is asked to turn input back on, matching
        // the increment at the start of IFly.
        sLevel.flyingFiredrops--;
        s_Game.GetInstance().CheckInputTurnOn();

        t = 0;
        // The object stays for about 2 s after landing before it is destroyed.
        while (t < 2) {
            t += Time.deltaTime * 1f;
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }
}
