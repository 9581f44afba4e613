/*
 * Plays a one-shot flash on a sprite and its light sprite. Over 1 / speed seconds a timer runs
 * from 0 to 1 and drives optional colour and scale curves for each, and afterwards the light can
 * be switched off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_lightupSprite : MonoBehaviour
{
    public bool doScale = false;
    public bool doLightUp = true;
    public float speed = 1f;
    public bool forcedShowGameobject = true;

    public AnimationCurve sprCurve;
    public AnimationCurve lightCurve;

    public AnimationCurve sprScaleCurve;
    public AnimationCurve lightScaleCurve;

    public SpriteRenderer sprRnd;
    public SpriteRenderer lightRnd;

    public Transform sprTr;
    public Transform lightTr;

    public bool disableLightOnFinish;

    public void DoFlashlight()
    {
        if (forcedShowGameobject)
        {
            gameObject.SetActive(true);
        }
        StartCoroutine(IFlashLight());
    }

    IEnumerator IFlashLight()
    {
        sprRnd.gameObject.SetActive(true);
        lightRnd.gameObject.SetActive(true);
        // The colours read here serve as the full-strength target, so a curve value of 1 restores
        // them and 0 makes the sprite fully transparent.
        Color sprCol = sprRnd.color;
        Color lightCol = lightRnd.color;

        float timer = 0;

        while (timer < 1)
        {
            timer += Time.deltaTime * speed;
            if (timer > 1)
            {
                timer = 1;
            }
            if (doLightUp)
            {
                float sprT = sprCurve.Evaluate(timer);
                float lightT = lightCurve.Evaluate(timer);

                sprRnd.color = Color.Lerp(Color.clear, sprCol, sprT);
                lightRnd.color = Color.Lerp(Color.clear, lightCol, lightT);
            }

            if (doScale)
            {
                float sprScale = sprScaleCurve.Evaluate(timer);
                float lightScale = lightScaleCurve.Evaluate(timer);

                // Scale is uniform on X and Y, with Z kept at 1.
                sprTr.localScale = new Vector3(sprScale, sprScale, 1f);
                lightTr.localScale = new Vector3(lightScale, lightScale, 1f);
            }


            yield return new WaitForEndOfFrame();
        }

        if (disableLightOnFinish)
            lightRnd.gameObject.SetActive(false);
    }
}
