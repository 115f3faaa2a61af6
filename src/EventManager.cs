/*
 * Static events connect the XP, race and UI code. A raiser builds the event's argument object and
 * calls every subscribed handler with null as sender, and does nothing when none is subscribed.
 * Most events carry data out to listeners. AskForRaceXP works the other way: it hands handlers an
 * empty argument object to fill and returns what they left in it.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The game's events. Each On... raiser fires its event for every subscribed handler.
/// </summary>
public static class EventManager
{
	public delegate void UpdatedXpHandler(object sender, UpdatedXpEventArgs e);
	public delegate void UpdatedXpLevelHandler(object sender, UpdatedXpLevelEventArgs e);
	public delegate void InvictusScoreHandler(object sender, EventArgs e);
	public delegate void StartRaceEventHandler(object sender, StartRaceEventArgs e);
	public delegate void DeadEndHandler(object sender, EventArgs e);
	public delegate void InitializeXPLevelsHandler(object sender, InitializeXPLevelsEventArgs e);
	public delegate void AskForRaceXPHandler(object sender, AskForRaceXPEventArgs e);

	public static event UpdatedXpHandler UpdatedXp;
	public static event UpdatedXpLevelHandler UpdatedXpLevel;
	public static event InvictusScoreHandler InvictusScore;
	public static event StartRaceEventHandler StartRace;
	public static event DeadEndHandler DeadEnd;
	public static event InitializeXPLevelsHandler InitializeXPLevels;
	public static event AskForRaceXPHandler AskForRaceXP;

	/// <summary>
	/// ReachedNextLevel and ReachedMaxLevel are passed on as given; the raiser does not derive them
	/// from the XP values.
	/// </summary>
	public static void OnUpdatedXP(float prevXP, float currentXP, bool reachedNextLevel, bool reachedMaxLevel)
	{
		if (UpdatedXp != null)
			UpdatedXp(null, new UpdatedXpEventArgs { PrevXP = prevXP, CurrentXP = currentXP, ReachedNextLevel = reachedNextLevel, ReachedMaxLevel = reachedMaxLevel });
	}

	public static void OnUpdatedXpLevel(int levelDone, XPLevel.Reward rewardDone)
	{
		if (UpdatedXpLevel != null)
			UpdatedXpLevel(null, new UpdatedXpLevelEventArgs { LevelDone = levelDone, RewardDone = rewardDone });
	}

	public static void OnInvictusScore()
	{
		if (InvictusScore != null)
			InvictusScore(null, EventArgs.Empty);
	}

	public static void OnStartRace()
	{
		if (StartRace != null)
			StartRace(null, new StartRaceEventArgs());
	}

	public static void OnDeadEnd()
	{
		if (DeadEnd != null)
			DeadEnd(null, EventArgs.Empty);
	}

	/// <summary>
	/// The list itself is passed, not a copy, so a handler that keeps it sees later changes to it.
	/// </summary>
	public static void OnInitializeXPLevels(List<XPLevel> levels)
	{
		if (InitializeXPLevels != null)
			InitializeXPLevels(null, new InitializeXPLevelsEventArgs { LevelList = levels });
	}

	/// <summary>
	/// Returns the race XP that a handler filled in, 0 when none is subscribed.
	/// </summary>
	public static float OnAskForRaceXP()
	{
		// All handlers write into this one object, so with several handlers the value left by the
		// last one is returned.
		var e = new AskForRaceXPEventArgs();
		if (AskForRaceXP != null)
			AskForRaceXP(null, e);
		return e.RaceXP;
	}
}

public class UpdatedXpEventArgs : EventArgs
{
	public float PrevXP;
	public float CurrentXP;
	public bool ReachedNextLevel;
	public bool ReachedMaxLevel;
}

public class UpdatedXpLevelEventArgs : EventArgs
{
	public int LevelDone;
	public XPLevel.Reward RewardDone;
}

public class StartRaceEventArgs : EventArgs
{
}

public class InitializeXPLevelsEventArgs : EventArgs
{
	public List<XPLevel> LevelList;
}

public class AskForRaceXPEventArgs : EventArgs
{
	public float RaceXP;
}
