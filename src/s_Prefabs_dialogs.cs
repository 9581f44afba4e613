/*
 * Keeps the scene's dialog prefabs in an array and gives access to them through a static instance
 * assigned in Awake. GetInstance searches the scene when Awake has not run yet.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

/// <summary>
/// Registry of dialog prefabs, looked up by their name field.
/// </summary>
public class s_Prefabs_dialogs : MonoBehaviour {

    public static s_Prefabs_dialogs instance;
    public s_Dialog[] pDialogs;

    //======================================================

    private void Awake() {
        instance = this;
    }

    //======================================================

    public static s_Prefabs_dialogs GetInstance() {
        if (instance != null) {
            return instance;
        }
        else {
            return FindObjectOfType<s_Prefabs_dialogs>();
        }
    }

    //======================================================

    // ищем объект диалога по имени
    public s_Dialog GetDialogByName(string iName) {
        // The match is exact and case-sensitive against each prefab's Unity object name. Null
        // entries are skipped, the first match wins, and null is returned when nothing matches.
        int llen = pDialogs.Length;
        for (int i = 0; i < llen; i++) {
            if (pDialogs[i] != null && string.Equals(pDialogs[i].name, iName)) {
                return pDialogs[i];
            }
        }

        return null;
    }

    //======================================================
}
