/*
 * Fades a sprite's alpha along a curve over 1 / speed seconds, with the object detached from any
 * parent and placed at the world origin, and then destroys the object. DoFlashlight starts the
 * effect.
 */
using System.Collections;
using UnityEngine;

public class s_Flashlight : MonoBehaviour {
    public float speed = 1f;

    public AnimationCurve curve;

    public SpriteRenderer sprRnd;

    public void DoFlashlight()
    {
        transform.parent = null;
        transform.position = Vector3.zero;
        gameObject.SetActive(true);

        StartCoroutine(IFlashLight());
    }

    IEnumerator IFlashLight()
    {
        Color col = sprRnd.color;

        float t = 0f;

        while (t < 1f) {
            t += Time.deltaTime * speed;
            if (t > 1f) {
                t = 1f;
            }
            float alphaVal = curve.Evaluate(t);
            // Only alpha comes from the curve; the colour channels stay as they were when the
            // effect started.
            sprRnd.color = new Color(col.r, col.g, col.b, alphaVal);
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }
}
