/*
 * Fixed game constants: save folder and window names, per-difficulty tables and score values for
 * each kind of kill.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class s_Const : MonoBehaviour 
{
    // app info:
	public static string appDataDir_se = "/ExamplePublisher/Example Studio/Catana";
    public static string appDataDir_ce = "/ExamplePublisher/Example Studio/Catana/CE";
    public static string appWindowName_se = "Catana";
    public static string appWindowName_ce = "Catana";

    // Level info:
    public static int[] difficultyHealth = { 9, 5, 3 };
    /// <summary>
    /// The three difficulty tables are read with the same index, so each must keep three entries.
    /// </summary>
    public static float[] difficultyMovesRatio = { 2f, 1.5f, 1f };
    public static float[] difficultyCommonRatio = { 0.6f, 0.8f, 1f };
    /// <summary>
    /// Enemy kinds run from 0 to enemiesKinds-1; s_Algorithms.Match treats only these values, plus
    /// its 99 mark, as matchable.
    /// </summary>
    public static int enemiesKinds = 3;
    public static int movesCount = 9;

    public static int killSmallEnemy_score = 10;
    public static int killEnemy_score = 25;
    public static int unarmorEnemy_score = 35;
    public static int killBox_score = 75;
    public static int bossHit_score = 250;

    // position of gui award icon on level finish
    public static Vector3 newAwardPosition = new Vector3(0f, 4f, 0f);
}
