/*
 * Exercises XPSystem against a small level table. Scene saves starting progress through Database
 * and activates the component, Race sets the gameplay figures, and a dead end turns them into XP,
 * level-ups and coin rewards. Reports of new XP and a new level reach EventManager listeners one
 * frame after the dead end. Tests share static state such as Database, GameplayData, EventManager
 * and the prefs file, so the assembly runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class XPSystemTests : IDisposable
{
    protected GameObject xpSystem;

    public void Dispose() => xpSystem.SetActive(false);

    static XPLevel Level(int xp, XPLevel.Reward.Type type = XPLevel.Reward.Type.None, int info = 0) =>
        new XPLevel { xpRequired = xp, reward = new XPLevel.Reward { type = type, info = info } };

    // Level 0 is where a player starts; each later level holds what reaching it needs and pays.
    internal static List<XPLevel> Levels() => new List<XPLevel>
    {
        Level(0), Level(100, XPLevel.Reward.Type.Coins, 50), Level(1000, XPLevel.Reward.Type.Player, 1), Level(2000),
    };

    // The saved progress, then XPSystem on a GameObject as a loading scene activates it.
    internal static GameObject Scene(float xp, int level, List<XPLevel> levels = null)
    {
        Database.SaveXP(xp);
        Database.SaveLevelXP(level);
        Database.SaveCoins(0);
        // Three players; a Player reward's info indexes this list, so the Levels reward at level 2
        // unlocks index 1.
        CoreConfig.Instance.players = new List<string> { "Red", "Blue", "Green" };
        var go = new GameObject("XPSystem");
        // Kept inactive until xpLevels is set, so XPSystem wakes with the table; the frame after
        // lets its start-up run before Database is read.
        go.SetActive(false);
        go.AddComponent<XPSystem>().xpLevels = levels ?? Levels();
        go.SetActive(true);
        Engine.Frame();
        return go;
    }

    // A race whose XP is distance / 200 when the other figures are 0.
    internal static void Race(float distance, float explosions = 0, float combo = 0, float turbo = 0)
    {
        GameplayData.DistanceMeters = distance;
        GameplayData.ExplosionsMeters = explosions;
        GameplayData.ComboMeters = combo;
        GameplayData.TurboMeters = turbo;
    }

    static List<UpdatedXpEventArgs> DeadEnd()
    {
        var seen = new List<UpdatedXpEventArgs>();
        EventManager.UpdatedXpHandler handler = (s, e) => seen.Add(e);
        EventManager.UpdatedXp += handler;
        EventManager.OnDeadEnd();
        // Nothing is reported during OnDeadEnd itself; the report comes with the next frame.
        Assert.Empty(seen);
        Engine.Frame();
        EventManager.UpdatedXp -= handler;
        return seen;
    }

    [Fact]
    public void DeadEndAddsTheCappedRaceXPAndReportsItAFrameLater()
    {
        xpSystem = Scene(10, 0, new List<XPLevel> { Level(0), Level(100000), Level(200000) });
        Race(2000000, 70000, 30000, 20000);
        var e = Assert.Single(DeadEnd());
        // The factors alone would give 10000 + 7000 + 6000 + 8000 = 31000 XP; the figures are
        // capped, so only 25000 is added.
        Assert.Equal(10 + 9500 + 6500 + 5000 + 4000, Database.LoadXP());
        Assert.Equal((10f, 25010f, false, false), (e.PrevXP, e.CurrentXP, e.ReachedNextLevel, e.ReachedMaxLevel));
    }

    [Fact]
    public void AskForRaceXPAnswersEachFigureTimesItsFactor()
    {
        xpSystem = Scene(0, 0);
        Race(1000, 100, 100, 100);
        // Distance counts at 1/200 per meter, explosions at 0.1, combo at 0.2 and turbo at 0.4.
        Assert.Equal(5 + 10 + 20 + 40, EventManager.OnAskForRaceXP(), 3);
    }

    [Fact]
    public void LevelUpCarriesTheSurplusPaysCoinsAndReportsTheLevelAFrameLater()
    {
        xpSystem = Scene(80, 0);
        UpdatedXpLevelEventArgs level = null;
        EventManager.UpdatedXpLevelHandler handler = (s, e) => level = e;
        EventManager.UpdatedXpLevel += handler;
        Race(24000);
        var e = Assert.Single(DeadEnd());
        EventManager.UpdatedXpLevel -= handler;
        // 80 + 120 XP passes level 1's 100, so the level rises, 100 is carried and the 50-coin
        // reward is paid.
        Assert.Equal((80f, 100f, true, false), (e.PrevXP, e.CurrentXP, e.ReachedNextLevel, e.ReachedMaxLevel));
        Assert.Equal((1, 100f, 50), (Database.LoadLevelXP(), Database.LoadXP(), Database.LoadCoins()));
        Assert.Equal((1000f, XPLevel.Reward.Type.Player), (Database.RequiredXP, Database.RewardXP.type));
        // LevelDone is the level just left, 0, and RewardDone is the reward that was paid.
        Assert.Equal((0, XPLevel.Reward.Type.Coins, 50), (level.LevelDone, level.RewardDone.type, level.RewardDone.info));
    }

    [Fact]
    public void ASurplusPastTheNextLevelIsHeldAt88Percent()
    {
        xpSystem = Scene(0, 0);
        Race(300000);
        DeadEnd();
        // 1500 XP leaves 1400 past level 1, more than 88% of level 2's 1000, so 880 is kept and no
        // second level is reached.
        Assert.Equal((1, 880f), (Database.LoadLevelXP(), Database.LoadXP()));
    }

    [Fact]
    public void TheLastLevelCapsXPAndThenXPNoLongerChanges()
    {
        xpSystem = Scene(0, 2);
        Race(500000);
        var e = Assert.Single(DeadEnd());
        // 2500 XP exceeds the last requirement of 2000, so XP stops at 2000 on level 3, flagged as
        // the max level.
        Assert.Equal((2000f, true, true), (e.CurrentXP, e.ReachedNextLevel, e.ReachedMaxLevel));
        Assert.Equal((3, 2000f), (Database.LoadLevelXP(), Database.LoadXP()));
        // Race still holds 500000 m, yet the second dead end changes nothing.
        DeadEnd();
        Assert.Equal((3, 2000f), (Database.LoadLevelXP(), Database.LoadXP()));
    }

    [Fact]
    public void InitializeXPLevelsReplacesTheLevelList()
    {
        xpSystem = Scene(0, 0);
        var levels = new List<XPLevel> { Level(0), Level(10, XPLevel.Reward.Type.Coins, 7), Level(20, XPLevel.Reward.Type.Player, 0) };
        EventManager.OnInitializeXPLevels(levels);
        // RequiredXP and RewardXP come from the entry after the current level, and MaxLevelXP is
        // the last index.
        Assert.Equal((10f, 7, 2), (Database.RequiredXP, Database.RewardXP.info, Database.MaxLevelXP));
        Assert.Equal(new[] { 2, 0, 0 }, Database.UnlockPlayerLevelXP);
        Race(24000);
        DeadEnd();
        Assert.Same(levels, xpSystem.GetComponent<XPSystem>().xpLevels);
        // 120 XP passes 10 and pays the new list's 7 coins, so dead ends use the list the event
        // supplied.
        Assert.Equal(7, Database.LoadCoins());
    }

    [Fact]
    public void StartUnlocksEachCharacterAtTheLevelThatRewardsIt()
    {
        xpSystem = Scene(0, 0);
        Assert.Equal(new[] { 0, 2, 0 }, Database.UnlockPlayerLevelXP);
    }

    [Fact]
    public void ProgressIsSavedToThePrefsFile()
    {
        xpSystem = Scene(80, 0);
        Race(24000);
        DeadEnd();
        var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        var saved = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
        // The prefs file maps each key to its value stored as a string.
        Assert.Equal(("100", "1", "50"), (saved["XP"], saved["LevelXP"], saved["Coins"]));
    }
}
