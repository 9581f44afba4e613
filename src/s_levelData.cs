/*
 * Holds the serializable settings of one level as plain data: which effects and task apply, how
 * many of each object kind may appear, where the player starts and what mix of enemies appears.
 * Each object kind has three fields: a current float value, a float maximum and an integer limit.
 */
using UnityEngine;

[System.Serializable]
public class s_levelData {

	public int musicIndex;

	public TLevelTask task;

	public bool nightCursor;
	public bool nightLight;
	public bool mistCursor;
	public bool mistLight;

	public int[] colors = new int[3] { 1,1,1 };

	public int[] inventory = new int[3] { 1,1,1 };

	public float boxes;
	public float maxBoxes;
	public int boxes_limit;
	public float dishes;
	public float maxDishes;
	public int dishes_limit;
	public float actinies;
	public float maxActinies;
	public int actinies_limit;
	public float dynamites;
	public float maxDynamites;
	public int dynamites_limit;
	public float boilers;
	public float maxBoilers;
	public int boilers_limit;
	public float fireCrabs;
	public float maxFireCrabs;
	public int fireCrabs_limit;
	public float fireArmoredCrabs;
	public float maxFireArmoredCrabs;
	public int fireArmoredCrabs_limit;
	public float robots;
	public float maxRobots;
	public int robots_limit;
	public float magnets;
	public float maxMagnets;
	public int magnets_limit;
	public float candles;
	public float maxCandles;
	public int candles_limit;
	public float teleports;
	public float maxTeleports;
	public int teleports_limit;
	public TBossSave boss;

	/// <summary>
	/// By default the player starts at column 4, row 9.
	/// </summary>
	public int playerX = 4;
	public int playerY = 9;

	public float simpleEnemies = 0.1f;
	public float maxSimpleEnemies = 0.2f;
	public float armoredEnemies = 0.1f;
	public float maxArmoredEnemies = 0.2f;
	public float angryEnemies = 0.1f;
	public float maxAngryEnemies = 0.2f;

	public int movesForMaxDifficulty = 100;

	public string startDialog = "";
	public string finishDialog = "";

	//0 - random;
	//1 - hole - dish - actinia;
	//2 - hole - robot;
	//3 - random + mist;
	//4 - hole - hole - hole;
	//5 - pit - actinia;
	//6 - hole - dish - dish;
	//7 - pit
	//8 - hole - hole - dish;
	//9 - random dyna+hole+actinia;
	//10 - hole - pit;
	//11 - hole - robot - firecrab(на ход раньше);
	//12 - pit - pit - pit;
	//13 - random + mist + night;
	//14 - random + mist + hypno;
	//15 - random;
	public TGroundSortKind groundSorting = TGroundSortKind.None;

	/// <summary>
	/// Unity's serializer does not store multidimensional arrays, so these three grids are not
	/// saved with the asset and are filled only by code.
	/// </summary>
	[HideInInspector]
	public TBlockSave[,] Map;
	[HideInInspector]
	public TEnemySave[,] Enemies;
	[HideInInspector]
	public TObjectSave[,] Objects;

	public int locationFx = 0;
	public int ground = 0;

}
