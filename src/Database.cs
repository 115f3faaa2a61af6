using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs and written to disk by SaveToDisk. The XP values of
/// the current level live in memory only and are set by XPSystem.
/// </summary>
public static class Database
{
	public static float RequiredXP;
	public static XPLevel.Reward RewardXP;
	public static int MaxLevelXP;
	public static int[] UnlockPlayerLevelXP;

	public static float LoadXP()
	{
		return PlayerPrefs.GetFloat("XP");
	}

	public static void SaveXP(float xp)
	{
		PlayerPrefs.SetFloat("XP", xp);
	}

	public static int LoadLevelXP()
	{
		return PlayerPrefs.GetInt("LevelXP");
	}

	public static void SaveLevelXP(int level)
	{
		PlayerPrefs.SetInt("LevelXP", level);
	}

	public static int LoadCoins()
	{
		return PlayerPrefs.GetInt("Coins");
	}

	public static void SaveCoins(int coins)
	{
		PlayerPrefs.SetInt("Coins", coins);
	}

	public static int LoadHighscore()
	{
		return PlayerPrefs.GetInt("Highscore");
	}

	public static int LoadTotalCheckpoints()
	{
		return PlayerPrefs.GetInt("TotalCheckpoints");
	}

	public static bool LoadFirstRaceDone()
	{
		return PlayerPrefs.GetInt("FirstRaceDone") == 1;
	}

	public static void SaveToDisk()
	{
		PlayerPrefs.Save();
	}
}
