/*
 * Animates one child object from a start to a target local position, scale and sprite colour along
 * a curve, then optionally hides it and raises onFinish. Initialize activates both objects and
 * caches the child's Transform and SpriteRenderer. DoFade restarts the IFadeAnim coroutine, which
 * feeds a clamped progress value into UpdateAt every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Плавное изменение позиции, скейла и цвета объекта
/// </summary>
public class s_Fade : MonoBehaviour {
    public bool autoStart = false;

    public AnimationCurve curve;

    public GameObject fadeObj;

    public float speed = 0.5f;

    public bool disableOnFinish = true;

    public Vector3 startPos;
    public Vector3 targetPos;

    public Vector3 startScale;
    public Vector3 targetScale;

    public Color startColor;
    public Color targetColor;

    public UnityEvent onFinish;

    private Coroutine fadeCoroutine;

    private bool initialized = false;

    private SpriteRenderer sprRend;

    private Transform tr;

    private void Start()
    {
        Initialize();
        if (autoStart) {
            DoFade();
        }
    }

    private void Initialize()
    {
        if (!initialized) {
            gameObject.SetActive(true);
            fadeObj.SetActive(true);

            tr = fadeObj.transform;
            sprRend = fadeObj.GetComponent<SpriteRenderer>();

            initialized = true;
        }
    }

    public void DoFade()
    {
        Initialize();

        if (fadeCoroutine != null) {
            StopCoroutine(fadeCoroutine);
        }

        fadeCoroutine = StartCoroutine(IFadeAnim());
    }

    /// <summary>
    /// Can also be called directly to set a fixed point of the animation, but only after Initialize
    /// has cached tr and sprRend. The Lerp calls clamp, so curve values outside 0 to 1 stop at the
    /// start or target values.
    /// </summary>
    public void UpdateAt(float iTime)
    {
        float evT = curve.Evaluate(iTime);

        tr.localPosition = Vector3.Lerp(startPos, targetPos, evT);
        tr.localScale = Vector3.Lerp(startScale, targetScale, evT);
        sprRend.color = Color.Lerp(startColor, targetColor, evT);
    }

    private IEnumerator IFadeAnim()
    {
        float t = 0f;

        // Lasts 1 / speed seconds; the default speed of 0.5 gives two seconds.
        while (t < 1f) {
            t += Time.deltaTime * speed;
            if (t > 1f) {
                t = 1f;
            }
            UpdateAt(t);
            yield return new WaitForEndOfFrame();
        }

        // The object is hidden before onFinish runs, so listeners see it already disabled.
        if (disableOnFinish) {
            fadeObj.SetActive(false);
        }

        if (onFinish != null) {
            onFinish.Invoke();
        }

        yield return new WaitForEndOfFrame();
    }
}
