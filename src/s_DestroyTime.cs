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
            // Time is accumulated per frame, so a time of 0 still waits one frame before
            // destruction.
            yield return new WaitForEndOfFrame();
        }
        Kill();
    }
    void Kill()
    {
        Destroy(gameObject);
    }
}
