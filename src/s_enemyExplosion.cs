/*
 * Gathers its child particle systems, lets a caller layer their renderers from a base sort order,
 * and destroys the object once none of them has live particles left.
 */
using UnityEngine;

public class s_enemyExplosion : MonoBehaviour
{
    bool initialized = false;
    void Start()
    {
        Initialize();
    }
    /// <summary>
    /// Guarded so that SetSortingOrder works even if it is called before Start; invisibleParticles
    /// decides whether inactive children are included.
    /// </summary>
    void Initialize()
    {
        if (initialized == false)
        {
            fxs = GetComponentsInChildren<ParticleSystem>(invisibleParticles);
            initialized = true;
        }
    }
    ParticleSystem[] fxs;
    public bool invisibleParticles = false;
    public void SetSortingOrder(int value)
    {
        Initialize();
        int xl = fxs.Length;

        for (int x = 0; x < xl; x++)
        {
            if (fxs[x] != null)
            {
                ParticleSystemRenderer rend = fxs[x].GetComponent<ParticleSystemRenderer>();
                if (rend != null)
                {
                    // Each system draws one step above the one before it: a base of 10 gives 10,
                    // 11, 12.
                    rend.sortingOrder = value + x;
                }
            }
        }
    }

    void Update()
    {
        if (fxs != null)
        {
            int xl = fxs.Length;
            int count = 0;

            for (int x = 0; x < xl; x++)
            {
                if (fxs[x] != null)
                {
                    count += fxs[x].particleCount;
                }
            }

            if (count <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
