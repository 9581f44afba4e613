/*
 * Animates one plate fragment in stages: a quick tilt, a short hold, an outward arc, a smaller
 * second arc at a new sort order, a random wait and a half-second fade. After that the supplied
 * callback runs and the fragment destroys itself. The direction of travel depends on which side of
 * its parent the fragment starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_dishSplinter : MonoBehaviour
{
    public delegate void CallBack();

    Transform tr;
    SpriteRenderer rend;

    Coroutine cor;

    /// <summary>
    /// Calling this again stops the running sequence and starts over from the current local
    /// position.
    /// </summary>
    public void DoAnimation(int sortOrder, float iSpeed, TRange targetPosRange, TRange lifetimeRange, int afterOrder, CallBack iCallBack)
    {
        gameObject.SetActive(true);
        rend = GetComponent<SpriteRenderer>();
        rend.sortingOrder = sortOrder;
        tr = transform;
        if (cor != null)
        {
            StopCoroutine(cor);
        }

        cor = StartCoroutine(IExplosion(iSpeed, targetPosRange, lifetimeRange, afterOrder, iCallBack));
    }



    IEnumerator IExplosion(float iSpeed, TRange targetPosRange, TRange lifetimeRange, int afterOrder, CallBack iCallBack)
    {

        float startX = transform.localPosition.x;
        float startY = transform.localPosition.y;
        // Mathf.Sign returns 1 for zero, so a fragment at x = 0 moves to the positive side.
        float signX = Mathf.Sign(startX);
        float signY = Mathf.Sign(startY);
        // Offsets point away from the parent's origin: starting at x = -0.5 with a range of 0.2 to
        // 0.3, the target x lands between -0.8 and -0.7.
        float endOffsetX = Random.Range(targetPosRange.Min, targetPosRange.Max) * signX;
        float endOffsetY = Random.Range(targetPosRange.Min, targetPosRange.Max) * signY;


        Vector3 startPos = new Vector3(startX, startY, 0);
        Vector3 targetPos = new Vector3(startX + endOffsetX, startY + endOffsetY, 0);

        // The middle point lies halfway between start and target, raised by 1 on local Y, and is
        // passed as the middle argument to F.AS_BezierCurve.
        Vector3 middlePos = new Vector3((startPos.x + targetPos.x) / 2f, (startPos.y + targetPos.y) / 2f + 1f, 0);



        float timer = 0;

        while (timer < 1)
        {

            // At 15 per second the tilt reaches 10 degrees in about 0.07 seconds; the next loop
            // then waits about 0.1 seconds without moving.
            timer += Time.deltaTime * 15;
            if (timer > 1)
            {
                timer = 1;
            }

            tr.localRotation = Quaternion.Euler(0, 0, -Mathf.Sign(startPos.x) * timer * 10f);
            yield return new WaitForEndOfFrame();
        }
        timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime * 10;
            if (timer > 1)
            {
                timer = 1;
            }
            yield return new WaitForEndOfFrame();
        }

        timer = 0;
        while (timer < 1)
        {
            // The arc lasts 1 / iSpeed seconds, so a speed of 2 takes half a second, and the
            // rotation grows toward 256 degrees by the end.
            timer += Time.deltaTime * iSpeed;
            if (timer > 1)
            {
                timer = 1;
            }

            Vector3 pos = F.AS_BezierCurve(startPos, middlePos, targetPos, timer);
            tr.localRotation = Quaternion.Euler(0, 0, -Mathf.Sign(pos.x) * timer * 256f);
            tr.localPosition = pos;



            yield return new WaitForEndOfFrame();
        }

        // change sortingOrder to be after the whole level, and do new animation
        rend.sortingOrder = afterOrder;

        // The second arc uses a quarter of the range and half the height: offsets of 0.05 to 0.075
        // for the default range of 0.2 to 0.3.
        float dampScaler = 0.25f;

        startX = tr.localPosition.x;
        startY = tr.localPosition.y;
        signX = Mathf.Sign(startX);
        signY = Mathf.Sign(startY);
        endOffsetX = Random.Range(targetPosRange.Min * dampScaler, targetPosRange.Max * dampScaler) * signX;
        endOffsetY = Random.Range(targetPosRange.Min * dampScaler, targetPosRange.Max * dampScaler) * signY;

        startPos = new Vector3(startX, startY, 0);
        targetPos = new Vector3(startX + endOffsetX, startY + endOffsetY, 0);
        middlePos = new Vector3((startPos.x + targetPos.x) / 2f, (startPos.y + targetPos.y) / 2f + 0.5f, 0);

        timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime * iSpeed;
            if (timer > 1)
            {
                timer = 1;
            }

            Vector3 pos = F.AS_BezierCurve(startPos, middlePos, targetPos, timer);
            tr.localRotation = Quaternion.Euler(0, 0, -Mathf.Sign(pos.x) * timer * 256f);
            tr.localPosition = pos;

            yield return new WaitForEndOfFrame();
        }

        timer = 0;
        float lifeTime = Random.Range(lifetimeRange.Min, lifetimeRange.Max);
        // This loop has no clamp because the timer only gates the wait and drives nothing visible.
        while (timer < lifeTime)
        {
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // disappear gradually through fading
        {
            Color startCol = rend.color;
            timer = 0;
            while (timer < 1)
            {
                // Fades over half a second, scaling whatever alpha the sprite had when the fade
                // began.
                timer += Time.deltaTime * 2f;
                if (timer > 1)
                {
                    timer = 1;
                }
                rend.color = new Color(startCol.r, startCol.g, startCol.b, startCol.a * (1f - timer));
                yield return new WaitForEndOfFrame();
            }





        }
        yield return new WaitForEndOfFrame();
        // The callback runs before Destroy so the owning explosion can count this fragment as
        // done.
        iCallBack();
        Destroy(gameObject);

    }


}
