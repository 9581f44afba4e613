/*
 * Holds the prefab references used for gameplay spawning: player, path arrow, enemies, objects,
 * bosses and effect pieces. They are reached through a static instance set in Awake, and
 * GetInstance falls back to a scene search.
 */
using UnityEngine;

public class s_Prefabs_game : MonoBehaviour {
    public static s_Prefabs_game instance;

    // игрок
    public s_Player pPlayer;

    // стрелка пути
    public GameObject pPathArrow;

    public s_Enemy[] pEnemies;
    public GameObject pEnemyCalmdown;

    public s_Object[] pObjects;

    // граната
    public GameObject pFlyingDynamite;

    // шипуны
    public GameObject pTentaclesSplinters;

    // осколки
    public GameObject[] pMutatedGroundSplinters;

    // осколки
    public GameObject[] pIceGroundSplinters;

    //-------------------------------------------------

    public s_Boss[] pBoss;
    public GameObject pChainLightning;

    //-------------------------------------------------

    void Awake() {
        // Awake runs before any Start in the loaded scene, so other scripts can use the instance
        // from their Start.
        instance = this;
    }

    //-------------------------------------------------

    public static s_Prefabs_game GetInstance() {
        if (instance != null) {
            return instance;
        }
        else {
            return FindObjectOfType<s_Prefabs_game>();
        }
    }

    //-------------------------------------------------

}
