/*
 * Keeps a particle explosion alive while any of its child particle systems still has particles,
 * and destroys it once the total falls to zero. Initialize gathers the child systems once. Both
 * Start and SetSortingOrder rely on it, so sorting can be set before Start runs.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class s_Explosion : MonoBehaviour {
    public SortingGroup sortingGroup;
    public bool invisibleParticles;
    private ParticleSystem[] fxs;

    [HideInInspector]
    public bool hitWasMade = false;

    private bool initialized = false;

    private void Start()
    {
        hitWasMade = false;
        Initialize();
        if (fxs.Length > 0 && fxs[0] != null) {
            fxs[0].Emit(1);
        }
    }

    private void Initialize()
    {
        if (!initialized) {
            // invisibleParticles is passed as the includeInactive flag, so inactive child systems
            // are also collected when it is set.
            fxs = GetComponentsInChildren<ParticleSystem>(invisibleParticles);
            initialized = true;
        }
    }

    public void SetSortingOrder(int value)
    {
        Initialize();
        int len = fxs.Length;
        for (int i = 0; i < len; i++) {
            if (fxs[i] != null) {
                ParticleSystemRenderer pRend = fxs[i].GetComponent<ParticleSystemRenderer>();
                if (pRend != null) {
                    // Systems are layered in child order: a value of 10 with three systems gives
                    // sorting orders 10, 11 and 12.
                    pRend.sortingOrder = value + i;
                }
            }
        }
    }

    public void Hit()
    {
        hitWasMade = true;
    }

    private void Update()
    {
        if (fxs != null) {
            int len = fxs.Length;
            int partsCount = 0;

            for (int i = 0; i < len; i++) {
                if (fxs[i] != null) {
                    partsCount += fxs[i].particleCount;
                }
            }

            // An explosion with no particle systems at all also counts zero and is destroyed on
            // its first Update.
            if (partsCount <= 0) {
                Destroy(gameObject);
            }
        }
    }
}
