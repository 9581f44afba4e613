/*
 * Counts delay down each frame and destroys the object once it reaches zero.
 */
using UnityEngine;

public class s_killDelay : MonoBehaviour
{
    public float delay = 1f;

    private void Update()
    {
        delay -= Time.deltaTime;
        if(delay <= 0)
        {
            Destroy(gameObject);
        }
    }
}
