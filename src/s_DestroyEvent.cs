/*
 * When OnFinishEvent is called, destroys the assigned targetObjects, or this GameObject if none is
 * assigned.
 */
using UnityEngine;

public class s_DestroyEvent : MonoBehaviour {

    public GameObject targetObjects;

    public void OnFinishEvent()
    {
        if (targetObjects!=null)
        {
            Destroy(targetObjects);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
