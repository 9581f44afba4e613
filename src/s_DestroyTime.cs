using UnityEngine;
using System.Collections;

public class s_DestroyTime : MonoBehaviour 
{
    public float time = 1;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(IDestroyAfterTime());
    }
    IEnumerator IDestroyAfterTime()
    {
        float tempTime = 0;
        while (tempTime<time)
        {
            tempTime = tempTime + Time.deltaTime;
            // Time is accumulated per frame, so any positive time waits at least one frame; a time
            // of 0 or less destroys at once.
            yield return new WaitForEndOfFrame();
        }
        Kill();
    }
    void Kill()
    {
        Destroy(gameObject);
    }
}
