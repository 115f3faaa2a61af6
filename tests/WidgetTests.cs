/*
 * Drives the UI widgets that show XP, level, next reward and highscore figures, and checks their
 * label text, sprites and scale. Progress comes from XPSystemTests: Scene saves XP and a level and
 * starts XPSystem on its four-level table, and Race sets the run figures that a dead end turns
 * into XP. Each widget is built inactive, configured and then activated. Dispose deactivates the
 * XPSystem and the objects listed in parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static XPSystemTests;

public class WidgetTests : IDisposable
{
    GameObject xpSystem;
    readonly List<GameObject> parts = new List<GameObject>();

    public void Dispose()
    {
        xpSystem?.SetActive(false);
        parts.ForEach(part => part.SetActive(false));
    }

    // The widget on its GameObject with the UILabel it looks up, its fields set before it wakes.
    T Widget<T>(Action<T> set = null) where T : MonoBehaviour, new()
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        parts.Add(go);
        go.AddComponent<UILabel>();
        var widget = go.AddComponent<T>();
        set?.Invoke(widget);
        go.SetActive(true);
        return widget;
    }

    static string Text(Component widget) => widget.GetComponent<UILabel>().text;

    static void DeadEnd(float distance)
    {
        // XPSystem reports a dead end only on the frame after OnDeadEnd, so frames are run before
        // any label is read.
        Race(distance);
        EventManager.OnDeadEnd();
        Engine.Frame();
        Engine.Frame();
    }

    [Fact]
    public void UIXPShowsXPOverRequiredThenMaxLevel()
    {
        xpSystem = Scene(30, 2);
        var xp = Widget<UIXP>();
        Assert.Equal("30 / 2000", Text(xp));
        // 1000000 m is 5000 XP, past the 2000 of the last level, so level 3, the highest, is
        // reached.
        DeadEnd(1000000);
        Assert.Equal("MAX LEVEL", Text(xp));
    }

    [Fact]
    public void UIXPOnTheScoreScreenCountsTwiceOnALevelUp()
    {
        xpSystem = Scene(80, 0);
        var xp = Widget<UIXP>(w => w.uiScreen = UIScreen.Score);
        Assert.Equal("80 / 100", Text(xp));
        Race(24000);
        EventManager.OnDeadEnd();
        var shown = new List<string>();
        for (int i = 0; i < 60; i++)
        {
            Engine.Frame();
            shown.Add(Text(xp));
        }
        // 80 + 120 XP first fills level 0's 100, so the count reaches 0 / 1000 only after more
        // than ten frames and then ends on the 100 carried over.
        Assert.True(shown.IndexOf("0 / 1000") > 10);
        Assert.Equal("100 / 1000", shown[59]);
    }

    [Fact]
    public void UILevelXPShowsTheLevelFromOne()
    {
        xpSystem = Scene(80, 0);
        var menu = Widget<UILevelXP>();
        var levelUp = Widget<UILevelXP>(w => w.uiScreen = UIScreen.LevelUpXP);
        // The menu shows the stored level plus one, while the LevelUpXP screen stays empty until a
        // level-up is reported.
        Assert.Equal(("1", ""), (Text(menu), Text(levelUp)));
        DeadEnd(24000);
        Assert.Equal(("2", "2"), (Text(menu), Text(levelUp)));
    }

    [Fact]
    public void UIProgressXPWidthIsTheShareOfRequiredXP()
    {
        xpSystem = Scene(25, 0);
        var bar = Widget<UIProgressXP>().transform;
        Assert.Equal(0.25f, bar.localScale.x, 3);
        DeadEnd(300000);
        // 300000 m is 1500 XP; the surplus over 100 is held at 880, and 880 / 1000 gives 0.88.
        Assert.Equal(0.88f, bar.localScale.x, 3);
    }

    [Fact]
    public void UIRequiredXPFollowsTheLevel()
    {
        xpSystem = Scene(0, 0);
        var required = Widget<UIRequiredXP>();
        Assert.Equal("100", Text(required));
        DeadEnd(24000);
        Assert.Equal("1000", Text(required));
    }

    [Fact]
    public void TheNextRewardShowsCoinsACharacterOrNothing()
    {
        xpSystem = Scene(0, 0);
        var widgets = new List<Func<string>>();
        foreach (var screen in new[] { UIScreen.Menu, UIScreen.LevelUpXP })
        {
            var panel = new GameObject("RewardPanel");
            var info = Widget<UINextRewardInfo>(w => w.uiScreen = screen);
            var coin = new GameObject("Coin").AddComponent<UISprite>();
            var player = new GameObject("Player").AddComponent<UILabel>();
            Widget<UINextRewardType>(w => (w.uiScreen, w.spriteCoin, w.labelPlayer) = (screen, coin, player));
            Widget<UINextReward>(w => w.obj = panel);
            parts.Add(panel);
            // Sums up one screen as panel visibility, info text, then coin if the sprite is
            // enabled, else the player label text if enabled, else none; an empty info text leaves
            // two spaces.
            widgets.Add(() => panel.activeSelf + " " + Text(info) + " " + (coin.enabled ? "coin" : player.enabled ? player.text : "none"));
        }
        Assert.Equal("True +50 coin", widgets[0]());
        DeadEnd(24000);
        // At level 1 the menu looks ahead to level 2's character, while LevelUpXP shows the 50
        // coins just earned.
        Assert.Equal(("True  NEW CHARACTER", "True +50 coin"), (widgets[0](), widgets[1]()));
        DeadEnd(200000);
        // 200000 m adds 1000 XP to the 100 carried and reaches level 2, whose next level pays
        // nothing, so both panels hide while LevelUpXP names the character level 2 gave.
        Assert.Equal(("False  none", "False  NEW CHARACTER\nAVAILABLE!"), (widgets[0](), widgets[1]()));
    }

    [Fact]
    public void TheRaceHudCountsDownToTheHighscoreThenShinesPastIt()
    {
        PlayerPrefs.SetInt("Highscore", 500);
        (GameplayData.TotalMeters, GameplayData.SaveMeCount) = (123.4f, 0);
        var gold = new Color(1, 0.8f, 0);
        var number = Widget<UIGameplayHighscoreNumber>(w => w.invictus = gold);
        var title = Widget<UIGameplayHighscoreTitle>();
        var sprite = Widget<UISprite>();
        // Deactivated so TweenScale and UIHighscoreShinning are added and configured before either
        // wakes.
        sprite.gameObject.SetActive(false);
        sprite.gameObject.AddComponent<TweenScale>().to = new Vector3(2, 2, 1);
        sprite.gameObject.AddComponent<UIHighscoreShinning>();
        sprite.gameObject.SetActive(true);
        EventManager.OnStartRace();
        Engine.Frame();
        Engine.Frame();
        // 500 - 123.4 = 376.6 meters still to go, shown as 377; the shine sprite stays disabled.
        Assert.Equal(("377", "SCORE TO BEAT", false), (Text(number), Text(title), sprite.enabled));
        EventManager.OnInvictusScore();
        Engine.Frame();
        // Past the highscore the number shows the meters run, 123.4 as 124, and the sprite takes
        // the tween's target scale.
        Assert.Equal(("124", "NEW HIGH SCORE", true, 2f), (Text(number), Text(title), sprite.enabled, sprite.transform.localScale.x));
        Assert.Equal(gold, number.GetComponent<UILabel>().color);
    }

    [Fact]
    public void TheSaveMeScreenShowsTheMetersLeftUntilTheHighscoreIsPassed()
    {
        PlayerPrefs.SetInt("Highscore", 500);
        GameplayData.TotalMeters = 379.8f;
        var saveMe = Widget<UISaveMeHighscore>(w => (w.amount, w.elements) = (w.GetComponent<UILabel>(), new GameObject("Elements")));
        // 500 - 379.8 = 120.2 meters left, shown as 121.
        Assert.Equal((true, "121"), (saveMe.elements.activeSelf, Text(saveMe)));
        // Reactivating after TotalMeters changes makes the widget check again; 600 is past the 500
        // highscore.
        saveMe.gameObject.SetActive(false);
        GameplayData.TotalMeters = 600;
        saveMe.gameObject.SetActive(true);
        Assert.False(saveMe.elements.activeSelf);
    }
}
