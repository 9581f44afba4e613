/*
 * Plays a one-shot blood splash: a set of spot objects grows and spreads out from the local
 * origin, holds, fades out, and then the whole object is destroyed. DoBlood is the entry point. It
 * runs the one-time setup in Initialize, which caches each spot's Transform and SpriteRenderer
 * into arrays shared with the IBlood coroutine, and then restarts that coroutine. IBlood indexes
 * those cached arrays using spotObjects.Length, so spotObjects must not change size after setup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

public class s_Blood : MonoBehaviour {
    public GameObject[] spotObjects;

    public float lifeTime = 1f;

    public TRange targetX = new TRange(0.1f, 0.2f);

    public TRange targetY = new TRange(0.1f, 0.2f);

    public Vector3 startScale = new Vector3(0.1f, 0.1f, 1f);

    public Vector3 targetScale = new Vector3(0.35f, 0.35f, 1f);

    public Sprite[] spriteTemplates;

    public SortingGroup sortGroup;

    private Transform[] spotTrs;

    private SpriteRenderer[] spotRends;

    private Coroutine bloodCoroutine;

    private bool initialized = false;

    /// <summary>
    /// Runs only once. Later calls skip everything, so the sortOrder passed to a second DoBlood is
    /// ignored and the sorting order from the first call stays.
    /// </summary>
    private void Initialize(int sortOrder)
    {
        if (!initialized) {
            gameObject.SetActive(true);

            //create trs
            int trCount = spotObjects.Length;
            spotTrs = new Transform[trCount];
            spotRends = new SpriteRenderer[trCount];

            sortGroup.sortingOrder = sortOrder;

            for (int i = 0; i < trCount; i++) {
                spotTrs[i] = spotObjects[i].GetComponent<Transform>();
                spotRends[i] = spotObjects[i].GetComponent<SpriteRenderer>();

                // Each spot gets a randomly picked sprite. With no templates, the spot keeps the
                // sprite it already has.
                int sprCount = spriteTemplates.Length;
                if (sprCount > 0) {
                    int rndSpr = Random.Range(0, sprCount);
                    spotRends[i].sprite = spriteTemplates[rndSpr];
                }
            }

            transform.parent = s_Level.GetInstance().objectsGroup;
            initialized = true;
        }
    }

    public void DoBlood(int sortOrder, float iSpeed)
    {
        Initialize(sortOrder);
        // Calling DoBlood again stops the running animation and starts over from the centre, so
        // only one animation drives the spots at a time.
        if (bloodCoroutine != null) {
            StopCoroutine(bloodCoroutine);
        }
        bloodCoroutine = StartCoroutine(IBlood(iSpeed));
    }

    private IEnumerator IBlood(float iSpeed)
    {
        int trCount = spotObjects.Length;

        Vector3[] startPos = new Vector3[trCount];
        Vector3[] targetPos = new Vector3[trCount];

        // Every spot starts at the local origin and gets its own random end offset. With the
        // default ranges of 0.1 to 0.2, each spot ends between 0.1 and 0.2 on both x and y.
        for (int i = 0; i < trCount; i++) {
            startPos[i] = new Vector3(0f, 0f, 0f);
            targetPos[i] = new Vector3(Random.Range(targetX.Min, targetX.Max), Random.Range(targetY.Min,
                targetY.Max), 0f);
        }

        AnimationCurve curve = s_Common.instance.curves[1];

        //do anim
        float t = 0f;

        // The spread phase lasts 1 / iSpeed seconds; for example, iSpeed 2 gives 0.5 s. t is
        // clamped to 1 so the last frame lands exactly on the curve's end value.
        while (t < 1f) {
            t += Time.deltaTime * iSpeed;
            if (t > 1f) {
                t = 1f;
            }
            float evT = curve.Evaluate(t);
            for (int i = 0; i < trCount; i++) {
                spotTrs[i].localScale = Vector3.Lerp(startScale, targetScale, evT);
                spotTrs[i].localPosition = Vector3.Lerp(startPos[i], targetPos[i], evT);
            }
            yield return new WaitForEndOfFrame();
        }
        //wait
        t = 0f;

        // Holds for lifeTime seconds of frame time, unaffected by iSpeed.
        while (t < lifeTime) {
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        //get start colors
        Color[] startCol = new Color[trCount];
        // The current colours are captured once, so each frame scales the original alpha rather
        // than the already faded one.
        for (int i = 0; i < trCount; i++) {
            startCol[i] = spotRends[i].color;
        }

        //fadeout
        t = 0f;

        // The fade takes one second regardless of iSpeed. At t = 0.25, each spot has 75% of its
        // starting alpha.
        while (t < 1f) {
            t += Time.deltaTime;
            if (t > 1f) {
                t = 1f;
            }
            float newAlpha = 1f - t;
            for (int i = 0; i < trCount; i++) {
                spotRends[i].color = new Color(startCol[i].r, startCol[i].g, startCol[i].b, startCol[i].a *
                    newAlpha);
            }
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        // Destroys the whole splash, spots included, one frame after the alpha reaches zero.
        Destroy(gameObject);
    }
}
