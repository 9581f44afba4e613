/*
 * Animates one splinter sprite flying outward in two hops, the second reaching a quarter as far as
 * the first. It then waits, fades, runs a callback and destroys itself. DoAnimation sets the
 * sorting order and a random uniform scale and restarts IExplosion, which does all the motion.
 * Each hop places the sprite with F.AS_BezierCurve through a start point, a raised middle point
 * and a target point. The callback is invoked just before destruction, so it must not be null.
 */
using System.Collections;
using UnityEngine;

public class s_Splinter : MonoBehaviour {
    private Transform tr;
    private SpriteRenderer rend;

    private Coroutine cor;

    public void DoAnimation(int sortOrder, float iSpeed, TRange scaleRange, TRange startPosRange,
        TRange targetPosRange, TRange lifetimeRange, int afterOrder, CallBack iCallBack)
    {
        gameObject.SetActive(true);
        rend = GetComponent<SpriteRenderer>();
        rend.sortingOrder = sortOrder;
        tr = transform;

        // One random value is used for both x and y, so the splinter keeps its proportions.
        float scaleFloat = Random.Range(scaleRange.Min, scaleRange.Max);
        tr.localScale = new Vector3(scaleFloat, scaleFloat, 1f);

        if (cor != null) {
            StopCoroutine(cor);
        }

        cor = StartCoroutine(IExplosion(iSpeed, scaleRange, startPosRange, targetPosRange, lifetimeRange,
            afterOrder, iCallBack));
    }

    private IEnumerator IExplosion(float iSpeed, TRange scaleRange, TRange startPosRange, TRange targetPosRange,
        TRange lifetimeRange, int afterOrder, CallBack iCallBack)
    {
        float startPosX = Random.Range(startPosRange.Min, startPosRange.Max);
        float startPosY = Random.Range(startPosRange.Min, startPosRange.Max);

        // The signs of the start position decide the direction of travel: a splinter starting at x
        // = -0.3 moves further left when the target range is positive.
        float dirX = Mathf.Sign(startPosX);
        float dirY = Mathf.Sign(startPosY);

        // Example: a start x of -0.3 and a drawn offset of 0.8 give a target x of -1.1.
        float targetLocalPosX = Random.Range(targetPosRange.Min, targetPosRange.Max) * dirX;
        float targetLocalPosY = Random.Range(targetPosRange.Min, targetPosRange.Max) * dirY;

        Vector3 startPos = new Vector3(startPosX, startPosY, 0f);
        Vector3 targetPos = new Vector3(startPosX + targetLocalPosX, startPosY + targetLocalPosY, 0f);

        // The middle point is the midpoint raised by 1 unit on y; the second hop raises it by only
        // 0.5.
        Vector3 middlePos = new Vector3((startPos.x + targetPos.x) / 2f, (startPos.y + targetPos.y) / 2f + 1f,
            0f);

        //do anim
        float t = 0f;

        while (t < 1f) {
            t += Time.deltaTime * iSpeed;
            if (t > 1f) {
                t = 1f;
            }
            Vector3 newPos = F.AS_BezierCurve(startPos, middlePos, targetPos, t);
            // The spin grows with t up to 256 degrees, and its direction depends on which side of
            // x = 0 the splinter is on.
            tr.localRotation = Quaternion.Euler(0f, 0f, -Mathf.Sign(newPos.x) * t * 256f);
            tr.localPosition = newPos;
            yield return new WaitForEndOfFrame();
        }

        // After the first hop the splinter switches to afterOrder for the rest of its life.
        rend.sortingOrder = afterOrder;

        // The second hop starts where the first ended and reuses the target range scaled down to a
        // quarter.
        float dampScaler = 0.25f;

        startPosX = tr.localPosition.x;
        startPosY = tr.localPosition.y;

        dirX = Mathf.Sign(startPosX);
        dirY = Mathf.Sign(startPosY);

        targetLocalPosX = Random.Range(targetPosRange.Min * dampScaler, targetPosRange.Max * dampScaler) * dirX;
        targetLocalPosY = Random.Range(targetPosRange.Min * dampScaler, targetPosRange.Max * dampScaler) * dirY;

        startPos = new Vector3(startPosX, startPosY, 0f);
        targetPos = new Vector3(startPosX + targetLocalPosX, startPosY + targetLocalPosY, 0f);

        middlePos = new Vector3((startPos.x + targetPos.x) / 2f, (startPos.y + targetPos.y) / 2f + 0.5f, 0f);

        t = 0f;
        while (t < 1f) {
            t += Time.deltaTime * iSpeed;
            if (t > 1f) {
                t = 1f;
            }
            Vector3 newPos = F.AS_BezierCurve(startPos, middlePos, targetPos, t);
            tr.localRotation = Quaternion.Euler(0f, 0f, -Mathf.Sign(newPos.x) * t * 256f);
            tr.localPosition = newPos;
            yield return new WaitForEndOfFrame();
        }

        //wait
        t = 0f;

        // Waits a random time drawn from lifetimeRange before fading.
        float lifeTime = Random.Range(lifetimeRange.Min, lifetimeRange.Max);
        while (t < lifeTime) {
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        //get start colors
        Color startCol = rend.color;

        //fadeout
        t = 0f;

        while (t < 1f) {
            // The fade runs at double rate and lasts half a second, scaling the alpha captured
            // just before it started.
            t += Time.deltaTime * 2f;
            if (t > 1f) {
                t = 1f;
            }
            rend.color = new Color(startCol.r, startCol.g, startCol.b, startCol.a * (1f - t));
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        iCallBack();
        Destroy(gameObject);
    }

    public delegate void CallBack();
}
