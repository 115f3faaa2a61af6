/*
 * Turns a finished race's gameplay statistics into XP, saves it, and advances the saved level when
 * the requirement is met, paying coin rewards. xpLevels is indexed by level; each entry gives the
 * XP needed to reach that level and its reward. On enable, and again when InitializeXPLevels
 * supplies a new list, the requirement and reward of the next level and the maximum level index
 * are cached in Database. A DeadEnd event applies the race XP. UpdatedXP and UpdatedXpLevel are
 * then raised a frame later. AskForRaceXP returns the race XP without applying it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class XPSystem : MonoBehaviour
{
    [Header("Tip: Reward Info means coin amount or player index")]
    public List<XPLevel> xpLevels;
    /// <summary>
    /// Each statistic is multiplied by its factor and capped at the matching maximum; 100000
    /// distance meters gives 500 XP, below the 9500 cap.
    /// </summary>
    private readonly float distanceFactor = 0.005f;
    private readonly float explosionFactor = 0.1f;
    private readonly float comboFactor = 0.2f;
    private readonly float turboFactor = 0.4f;
    private readonly float distanceMax = 9500;
    private readonly float explosionMax = 6500;
    private readonly float comboMax = 5000;
    private readonly float turboMax = 4000;

    void OnEnable()
    {
        EventManager.DeadEnd += deadEndHandler;
        EventManager.InitializeXPLevels += initializeXPLevelsHandler;
        EventManager.AskForRaceXP += askForRaceXPHandler;

        // Uses the inspector list, which must be non-empty because getLevelXP falls back to its
        // last entry.
        Database.RequiredXP = getLevelXP(Database.LoadLevelXP() + 1);
        Database.RewardXP = getLevelReward(Database.LoadLevelXP() + 1);
        Database.MaxLevelXP = xpLevels.Count - 1;        
    }    

    void OnDisable()
    {
        EventManager.DeadEnd -= deadEndHandler;
        EventManager.InitializeXPLevels -= initializeXPLevelsHandler;
        EventManager.AskForRaceXP -= askForRaceXPHandler;
    }

    void Start()
    {
        initPlayerLevels();        
    }

    /// <summary>
    /// Maps each player index to the level that unlocks it, or 0 if no level does. reward.info is
    /// used as the player index and must be below the player count. If two levels unlock the same
    /// player, the later level wins.
    /// </summary>
    void initPlayerLevels()
    {
        int playerNum = CoreConfig.Instance.players.Count;

        Database.UnlockPlayerLevelXP = new int[playerNum];

        for (int i = 0; i < playerNum; i++)
        {
            Database.UnlockPlayerLevelXP[i] = 0;
        }

        for (int i = 0; i < xpLevels.Count; i++)
        {            
            if (xpLevels[i].reward.type == XPLevel.Reward.Type.Player)
            {
                Database.UnlockPlayerLevelXP[xpLevels[i].reward.info] = i;
            }
        }
    }

    void askForRaceXPHandler(object sender, AskForRaceXPEventArgs e)
    {
        e.RaceXP = getRaceXP();
    }

    void deadEndHandler(object sender, System.EventArgs e)
    {
        updateXP();
    }

    void initializeXPLevelsHandler(object sender, InitializeXPLevelsEventArgs e)
    {
        xpLevels = e.LevelList;
        Database.RequiredXP = getLevelXP(Database.LoadLevelXP() + 1);
        Database.RewardXP = getLevelReward(Database.LoadLevelXP() + 1);
        Database.MaxLevelXP = xpLevels.Count - 1;
        initPlayerLevels();
    }

    IEnumerator delayOnUpdateXP(float prevXP, float xp, bool reachedNextLevel, bool reachedMaxLevel = false)
    {
        // Because the event waits a frame, updateXP finishes first, so listeners see the saved XP,
        // the new level and the next requirement.
        yield return 0;
        EventManager.OnUpdatedXP(prevXP, xp, reachedNextLevel, reachedMaxLevel);
    }

    void updateXP()
    {
        float prevXP = Database.LoadXP();
        float currentXP = 0;

        if (Database.LoadLevelXP() < Database.MaxLevelXP)
        {
            // Race XP is recomputed from GameplayData at each call, not stored.
            if (prevXP + getRaceXP() < Database.RequiredXP)
            {
                currentXP = prevXP + getRaceXP();
                StartCoroutine(delayOnUpdateXP(prevXP, currentXP, false, false));
            }
            else
            {
                // On the level before the last, XP is clamped to the requirement and the max-level
                // flag is raised.
                if (Database.LoadLevelXP() == Database.MaxLevelXP - 1)
                {
                    currentXP = Database.RequiredXP;
                    StartCoroutine(delayOnUpdateXP(prevXP, currentXP, true, true));
                }
                else
                {
                    // Surplus carries over: prev 80, race 50, required 100 leaves 30.
                    currentXP = prevXP + getRaceXP() - Database.RequiredXP;
                    float nextLevelXP = getLevelXP(Database.LoadLevelXP() + 2);

                    if (currentXP >= nextLevelXP)
                    {
                        // If the surplus would also fill the following level, it is held at 88% of
                        // that requirement, so a race gains at most one level: next 25 gives 22.
                        currentXP = nextLevelXP - (nextLevelXP * 0.12f);
                    }
                    StartCoroutine(delayOnUpdateXP(prevXP, currentXP, true, false));
                }
                // Runs after the event coroutine is scheduled but before the event fires.
                increaseLevel();                    
            }
        }
        else
        {            
            currentXP = prevXP;  // max level
        }
        Database.SaveXP(currentXP);
        Database.SaveToDisk();
    }

    float getDistanceXp()
    {
        float result = GameplayData.DistanceMeters * distanceFactor;
        return result > distanceMax ? distanceMax : result;
    }

    float getExplosionXP()
    {
        float result = GameplayData.ExplosionsMeters * explosionFactor;
        return result > explosionMax ? explosionMax : result ;
    }

    float getComboXP()
    {
        float result = GameplayData.ComboMeters * comboFactor;
        return result > comboMax ? comboMax : result;
    }

    float getTurboXP()
    {
        float result = GameplayData.TurboMeters * turboFactor;
        return result > turboMax ? turboMax : result;
    }

    float getRaceXP()
    {
        return getDistanceXp() + getExplosionXP() + getComboXP() + getTurboXP();
    }

    IEnumerator delayOnUpdateLevel(int levelDone, XPLevel.Reward rewardDone)
    {        
        yield return 0;
        EventManager.OnUpdatedXpLevel(levelDone, rewardDone);
        // Logs the new level number, since the level is already saved, with the checkpoint total,
        // suffixed "_ftue" while the first race isn't done.
        AlleTro.Bridge.logEventGoogleAnalytics("LevelUpXP", (Database.LoadLevelXP() + 1).ToString(), Database.LoadTotalCheckpoints() + (Database.LoadFirstRaceDone() ? string.Empty : "_ftue"));
    }

    void increaseLevel()
    {
        int levelDone = Database.LoadLevelXP();
        // The finished level and its reward are captured before the save moves the cached values
        // one level on.
        XPLevel.Reward rewardDone = Database.RewardXP;

        Database.SaveLevelXP(Database.LoadLevelXP() + 1);
        Database.RequiredXP = getLevelXP(Database.LoadLevelXP() + 1);
        Database.RewardXP = getLevelReward(Database.LoadLevelXP() + 1);

        // The new level's entry is the one rewardDone came from.
        giveReward(Database.LoadLevelXP());
        StartCoroutine(delayOnUpdateLevel(levelDone, rewardDone));
    }

    void giveReward(int numLevel)
    {
        // Only coin rewards change data here; player unlocks are looked up through
        // UnlockPlayerLevelXP.
        switch (xpLevels[numLevel].reward.type)
        {
            case XPLevel.Reward.Type.Coins:
                Database.SaveCoins(Database.LoadCoins() + xpLevels[numLevel].reward.info);
                break;
            case XPLevel.Reward.Type.Player:
                break;
            case XPLevel.Reward.Type.None:
                break;
        }
    }

    XPLevel.Reward getLevelReward(int lv)
    {
        if (lv < xpLevels.Count)
        {
            return xpLevels[lv].reward;
        }
        // Past the end of the list, a default reward is returned.
        return new XPLevel.Reward();
    }

    float getLevelXP(int lv)
    {
        if (lv >= xpLevels.Count)
        {            
            // Past the end of the list, the last level's requirement is repeated.
            return xpLevels[xpLevels.Count - 1].xpRequired;
        }
        return xpLevels[lv].xpRequired;
    }
}
