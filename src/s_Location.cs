/*
 * Holds the scene's location data: ground templates, arrays of ground-effect objects, obstacles
 * and location effects. It is reached through a static instance set in Start, and GetInstance
 * searches the scene for callers that run before Start. SetLocationFx switches the location effect
 * objects so that at most one stays active, then initializes that one's skin component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class s_Location : MonoBehaviour {
    public static s_Location instance;

    public int location;
    public TSoundScheme soundScheme;
    public GameObject groundRandom_forEditor;

    public TGroundTemplate[] ground;
    public GameObject[] groundTrapdoors;
    public GameObject[] groundBurning;
    public GameObject[] groundMutation;
    public GameObject[] groundIce;
    public GameObject[] locationFxs;
    public GameObject[] Obstacles;

    //##################################################

    void Start() {
        instance = this;
    }

    //##################################################

    public static s_Location GetInstance() {
        if (instance != null) {
            return instance;
        }
        else {
            return FindObjectOfType<s_Location>();
        }
    }

    //##################################################

    public void SetLocationFx(int value) {
        int count = locationFxs.Length;
        // A negative value matches no index, so every effect is switched off, and a value of count
        // or more changes nothing. With three effects, 1 turns on only index 1, -1 turns all three
        // off, and 5 leaves them as they were.
        if (value < count) {
            for (int i = 0; i < count; i++) {
                if (locationFxs[i] != null) {
                    locationFxs[i].SetActive(i == value);
                }
            }
        }

        // Initialize runs only for an in-range, non-null effect that carries an s_locationSkin,
        // and only after that effect has been activated above.
        if (value >= 0 && value < count && locationFxs[value] != null) {
            s_locationSkin lc = locationFxs[value].GetComponent<s_locationSkin>();
            if (lc != null) {
                lc.Initialize();
            }
        }
    }

}
