/*
 * Spins every transform under this object, including its own, around Z, each at its own speed
 * picked once from the speed range.
 */
using UnityEngine;

public class s_lightRays : MonoBehaviour
{
    public TRange speed = new TRange(-0.4f, -0.2f);

    Transform[] trs;
    int count = 0;
    bool initialized = false;
    float timeCounter;
    float[] speeds;

    private void Start()
    {
        Initialize();
    }

    void Initialize()
    {
        if (initialized == false)
        {
            trs = GetComponentsInChildren<Transform>();
            count = trs.Length;


            speeds = new float[count];
            for (int x = 0; x < count; x++)
            {
                speeds[x] = Random.Range(speed.Min, speed.Max);
            }

            initialized = true;
        }
    }

    private void Update()
    {
        if (initialized == false)
        {
            return;
        }

        for (int x = 0; x < count; x++)
        {
            if (trs[x] != null)
            {
                // The speed is in degrees per frame and is not scaled by Time.deltaTime; the
                // negative defaults turn clockwise.
                trs[x].Rotate(new Vector3(0, 0, speeds[x]));
            }
        }
    }

}
