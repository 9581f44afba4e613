/*
 * After each delay elapses, moves the material's texture offset to a random point with both
 * coordinates in [min, max], giving a jittering grain.
 */
using UnityEngine;

public class s_CYDATEC_Grain : MonoBehaviour
{
    public Material material;

    public float min = -1F;
    public float max = 1F;

    public float delay;
    float TimeCounter;

    void LateUpdate()
    {
        // With delay 0 the offset changes every frame.
        if (TimeCounter < delay)
        {
            TimeCounter += Time.deltaTime;
            return;
        }

        TimeCounter = 0F;

        float x = Random.Range(min, max);
        float y = Random.Range(min, max);

        material.mainTextureOffset = new Vector2(x, y);
    }
}
