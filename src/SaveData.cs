using UnityEngine;

/// <summary>
/// Saved player record. levels and killedEnemies are indexed by level and sized to
/// s_Common.LevelsCount.
/// </summary>
[System.Serializable]
public class SaveData
{
	public string playerName;
	public string fileName; // p0, p1, p2 without ext

	public int difficulty;
	public bool difficultyWasChosen;

	public bool exitToCreditsWasMade;

	public bool optionalStart = true;
	public bool tutorial = true;

	public float scroll;
	public int lastLevel;

	public int[] levels;
	public int[] killedEnemies;
	public int []awards = new int[10];

	public int maxCombo;
	public int catWasKilled;

	/// <summary>
	/// A new player starts on difficulty 1, with the tutorial on and awards 2-5 already set to 1.
	/// </summary>
	public SaveData() // for new instance
	{
		playerName = "";
		fileName = "";

		tutorial = true;
		difficulty = 1;

		difficultyWasChosen = false;
		exitToCreditsWasMade = false;

		scroll = 0;
		lastLevel = 0;

		levels = new int[s_Common.LevelsCount];
		killedEnemies = new int[s_Common.LevelsCount];

		awards = new int[] {0, 0, 1, 1, 1, 1, 0, 0, 0, 0};

		maxCombo = 0;
		catWasKilled = 0;
	}

	/// <summary>
	/// Returns the first level whose status is Avaliable or lower. If every level is past that, it
	/// returns the last index when returnLast is true, otherwise LevelsCount, one past the end.
	/// </summary>
	public int GetLastUncompletedLevel(bool returnLast)
	{
		int l = s_Common.LevelsCount;
		for (int i = 0; i < l; i++)
		{
			if (levels[i] <= (int)TLevelStatus.NotAvailable ||
				levels[i] <= (int)TLevelStatus.Avaliable)
			{
				return i;
			}
		}

		if (returnLast)
			return l-1;

		return l;
	}

	public int GetHeartsCollected()
	{
		int s = 0;
		int l = s_Common.LevelsCount;
		
		for (int i = 0; i < l; i++)
		{
			if (levels[i] == (int)TLevelStatus.Heart)
			{
				s++;
			}
		}

		return s;
	}

	public int GetEnemiesKilledCommon()
	{
		int s = 0;
		int l = s_Common.LevelsCount;
		
		for (int i = 0; i < l; i++)
		{
			s += killedEnemies[i];
		}

		return s;
	}

	public int GetMaxEnemiesKilledOnLevel()
	{
		int st = 0;
		int l = s_Common.LevelsCount;
		
		for (int i = 0; i < l; i++)
		{
			if (st < killedEnemies[i])
			{
				st = killedEnemies[i];
			}
		}

		return st;
	}

	/// <summary>
	/// Returns 0 if no checkpoint level is Completed, otherwise a stage number. Higher stages are
	/// tested first, so the furthest cleared level wins. Unknown boss indices give 0.
	/// </summary>
	public int GetBossCompleted(int iBoss)
	{
		int bossStatus = 0;
		TLevelStatus cls = TLevelStatus.Completed;

		switch (iBoss)
		{
			case 0: //-> world 1

				// These indices assume LevelsCount is over 109, or the array access will throw.
				if (levels[75] >= (int)cls) bossStatus = 3; else
				if (levels[30] >= (int)cls) bossStatus = 2; else
				if (levels[8] >= (int)cls) bossStatus = 1;
				

				break;

			case 1: //-> world 2

				if (levels[57] >= (int)cls) bossStatus = 2; else
				if (levels[16] >= (int)cls) bossStatus = 1;



				break;

			case 2: //-> world 3

				if (levels[85] >= (int)cls) bossStatus = 2; else
				if (levels[48] >= (int)cls) bossStatus = 1;

				break;

			case 3: //-> world 4

				if (levels[96] >= (int)cls) bossStatus = 2; else 
				if (levels[39] >= (int)cls) bossStatus = 1;

				break;

			case 4: //-> world 5

				if (levels[109] >= (int)cls) bossStatus = 2;
				else if (levels[65] >= (int)cls) bossStatus = 1;

				break;
		}

		return bossStatus;
	}
}
