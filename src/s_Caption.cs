/*
 * Keeps a main TextMeshPro and its shadow copy showing the same string: setting Text stores it and
 * writes it to whichever of the two is assigned.
 */
using UnityEngine;

public class s_Caption : MonoBehaviour {

    public TMPro.TextMeshPro textObj;
    public TMPro.TextMeshPro shadowObj;
    private string text = "";
    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
            if (textObj != null)
            {
                textObj.text = text;
            }
            if (shadowObj != null)
            {
                shadowObj.text = text;
            }
        }
    }
}
