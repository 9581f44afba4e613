/*
 * Runs a boss shot along one row. StartFlying takes the row from the given cell and fixes the end
 * point at column 7 on that row, and IFly moves the bullet 10 units straight down from its start
 * position. Halfway through the move it kills objects along the row and, if the player stands on
 * that row, waits for the player's hit coroutine. It then stops its particles, waits about two
 * seconds, destroys itself and turns game input back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_bossBullet : MonoBehaviour {

    private TPoint A;
    private TPoint B;

    private Vector3 startPos;
    private Vector3 targetVector;
    private Vector3 vA;
    private Vector3 vB;
    private Vector3 vC;

    private Transform tr;

    public ParticleSystem fx;

    // убить все объекты на блоках на координатах между A и B
    public void KillLineObjects() {
        s_Level sLevel = s_Level.GetInstance();

        // Covers columns 2 to B.X inclusive on row A.Y. With B.X fixed at 7, that is six cells
        // whatever iX was.
        for (int x = 2; x <= B.X; x++) {
            sLevel.KillAtPoint(x, A.Y, true, false, false, false);
        }
    }

    //=======================================================

    public void StartFlying(int iX, int iY, Vector3 iStartPos) {
        tr = transform;
        s_Level sl = s_Level.GetInstance();
        
        A = new TPoint(iX, iY);
        B = new TPoint(7, A.Y);

        vC = sl.Map[B.X, B.Y].transform.position;
        startPos = iStartPos;
       
        StartCoroutine(IFly());
    }

    //--------------------------------------------

    IEnumerator IFly() {
        s_Level sLevel = s_Level.GetInstance();

        bool wereKilled = false;
        bool dead = false;

        vA = startPos;
        vB = startPos + new Vector3(0, -10, 0);

        float t = 0;
        while (t < 1) {
            // At three times the frame time, the drop lasts about a third of a second.
            t += Time.deltaTime * 3;

            // wereKilled makes the row kill and the player hit happen only once, on the first
            // frame past halfway.
            if (!wereKilled && t > 0.5f) {
                KillLineObjects();
                //-------------------
                if (sLevel.sPlayer.pY == A.Y) {
                    // Yielding the started coroutine pauses this flight until the player's hit
                    // finishes.
                    yield return StartCoroutine(sLevel.sPlayer.IHit(1, true));
                }
                wereKilled = true;
            }

            if (t > 1) {
                t = 1;
            }

            // vA and vB differ only in y, so the lerp moves the bullet straight down.
            tr.position = Vector3.Lerp(vA, vB, t);
            yield return new WaitForEndOfFrame();
        }

        if (fx != null) {
            fx.Stop();
        }
        
        t = 0;
        // At half the frame time this wait lasts about 2 s, with the bullet standing still.
        while (t < 1) {
            t += Time.deltaTime * 0.5f;
            if (t > 1) {
                t = 1;
            }

            yield return new WaitForEndOfFrame();
        }

        // Destroy is deferred to the end of the frame, so input is still turned back on below.
        Destroy(gameObject);

        if (!dead) {
            s_Game.GetInstance().sInputGame.doInput = true;
        }
    }
}
