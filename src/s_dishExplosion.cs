/*
 * Breaks a plate. DoExplosion gives each child s_dishSplinter its own sort order, a random speed
 * and the shared ranges, while the plate and shadow sprites fade out over about a second. Each
 * splinter calls OnSplinterKill when it ends, and the object is destroyed once every started
 * splinter has reported.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_dishExplosion : MonoBehaviour
{
    public TRange speedRange = new TRange(1.5f, 2.5f);
    public TRange targetPosRange = new TRange(0.2f, 0.3f);
    public TRange lifetimeRange = new TRange(0.2f, 0.3f);

    public s_dishSplinter[] splinters;
    public SpriteRenderer plateRend;
    public SpriteRenderer shadowRend;

    bool initialized = false;

    /// <summary>
    /// Number of splinters still animating; it rises for each started splinter and falls in
    /// OnSplinterKill.
    /// </summary>
    int count = 0;

    /// <summary>
    /// Runs once. The shadow draws at bottomOrder and the plate one step above it; then the object
    /// moves under the level's objectsGroup and its splinters are gathered.
    /// </summary>
    void Initialize(int bottomOrder, int splintersOrder)
    {
        if (initialized == false)
        {
            shadowRend.sortingOrder = bottomOrder;
            plateRend.sortingOrder = bottomOrder + 1;

            gameObject.SetActive(true);
            transform.parent = s_Level.GetInstance().objectsGroup;


            splinters = transform.GetComponentsInChildren<s_dishSplinter>();

            initialized = true;
        }
    }

    public void DoExplosion(int bottomOrder, int beforeOrder, int afterOrder)
    {
        Initialize(bottomOrder, beforeOrder);
        int xl = splinters.Length;
        for (int x = 0; x < xl; x++)
        {
            float speed = Random.Range(speedRange.Min, speedRange.Max);
            // Orders run beforeOrder, beforeOrder + 1, and so on, so later splinters draw over
            // earlier ones.
            splinters[x].DoAnimation(beforeOrder + x, speed, targetPosRange, lifetimeRange, afterOrder, OnSplinterKill);
            count++;

        }
        StartCoroutine(IExplosion());

        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_dishBreak);
    }


    IEnumerator IExplosion()
    {
        Color plateCol = plateRend.color;
        Color shdCol = shadowRend.color;


        float timer = 0;
        while (timer < 1)
        {

            // The timer counts seconds and is clamped at 1, so alpha ends at exactly 0 after about
            // one second.
            timer += Time.deltaTime;
            if (timer > 1)
            {
                timer = 1;
            }

            float alpha = 1 - timer;
            plateRend.color = new Color(plateCol.r, plateCol.g, plateCol.b, alpha);
            shadowRend.color = new Color(shdCol.r, shdCol.g, shdCol.b, alpha);


            yield return new WaitForEndOfFrame();
        }
    }

    public void OnSplinterKill()
    {
        count--;
        if (count <= 0)
        {
            Destroy(gameObject);
        }
    }
}
