/*
 * Holds prefab references shared by all scenes; GetButton returns the first default button whose
 * Template equals the given value, or null when none does.
 */
using UnityEngine;

public class s_CommonPrefabs : MonoBehaviour 
{
    public TMessages messages;
    public s_Button[] pButtonsDefault;
    public GameObject pNewAward;

    public s_Button GetButton(int iTemplate)
    {
        s_Button b = null;
        int c = pButtonsDefault.Length;
        for (int i = 0; i < c; i++)
        {
            if (pButtonsDefault[i] != null && pButtonsDefault[i].Template == iTemplate)
            {
                b = pButtonsDefault[i];
                break;
            }
        }
        return b;
    }
}
