/*
 * Spreads a set of child s_Splinter pieces, either on demand or at Start with the stored orders.
 * Each piece gets a random speed and the shared scale, start, target and lifetime ranges. Each
 * finished splinter calls OnSplinterKill, and the object is destroyed once every started one has
 * reported.
 */
using UnityEngine;

public class s_splintersExplosion : MonoBehaviour
{
    public TRange speedRange = new TRange(1.5f, 2.5f);
    public TRange scaleRange = new TRange(0.2f, 0.3f);
    public TRange startPosRange = new TRange(-0.15f, 0.15f);
    public TRange targetPosRange = new TRange(0.2f, 0.3f);
    public TRange lifetimeRange = new TRange(0.2f, 0.3f);

    s_Splinter[] splinters;
    public bool autoStart = false;
    public int sortOrderForAutostart = 0;
    public int afterOrderForAutostart = 0;
    bool initialized = false;

    int count = 0;

    void Start()
    {
        if (autoStart)
        {
            DoExplosion(sortOrderForAutostart, afterOrderForAutostart);
        }
    }

    void Initialize(int sortOrder)
    {
        if (initialized == false)
        {
            gameObject.SetActive(true);
            // Runs once and moves the object under the level's objectsGroup before the splinters
            // are gathered.
            transform.parent = s_Level.GetInstance().objectsGroup;


            splinters = transform.GetComponentsInChildren<s_Splinter>();

            initialized = true;
        }
    }

    public void DoExplosion(int beforeOrder, int afterOrder)
    {
        Initialize(beforeOrder);
        int xl = splinters.Length;
        for (int x = 0; x < xl; x++)
        {
            float speed = Random.Range(speedRange.Min, speedRange.Max);
            // Sort orders rise by one per splinter, starting from beforeOrder.
            splinters[x].DoAnimation(beforeOrder + x, speed, scaleRange, startPosRange, targetPosRange, lifetimeRange, afterOrder, OnSplinterKill);
            count++;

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
