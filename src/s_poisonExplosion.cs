/*
 * Particle effect that records whether it has hit something and removes itself once all of its
 * child particle systems are empty.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class s_poisonExplosion : MonoBehaviour
{
    public SortingGroup sortingGroup;
    public bool invisibleParticles;

    ParticleSystem[] fxs;
    [HideInInspector]
    public bool hitWasMade;
    private void Start()
    {
        // The flag is reset to false each time the object starts; Hit sets it for other code to
        // read.
        hitWasMade = false;

        fxs = GetComponentsInChildren<ParticleSystem>(invisibleParticles);
    }

    public void Hit()
    {
        hitWasMade = true;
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
