// The start: does the engine's part. It loads the scene's objects as Unity would, plays one race
// from the given meters and prints what the player sees.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

// The four race figures in argument order: distance, explosions, combo and turbo meters, which the
// race loop scales step by step.
var race = new float[4];
// Accepts exactly four or eight arguments, and the first four must parse as invariant-culture
// floats, so 12.5 is accepted and 12,5 is not. Each parse writes straight into race; the last four
// arguments only feed the spreadsheet run at the end.
if ((args.Length != 4 && args.Length != 8)
    || !args.Take(4).Select((a, i) => float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out race[i])).All(ok => ok))
{
    Console.Error.WriteLine("usage: dotnet run --project example -- DISTANCE EXPLOSIONS COMBO TURBO [SHEET_URL SSID SHEET PASSWORD]");
    return 1;
}

// The scene as its inspector holds it: the characters, and the level table of XPSystem.
CoreConfig.Instance.players = new List<string> { "Rookie", "Drifter", "Champion" };
// Builds one row of the level table: the total XP that reaches the level and its single reward.
XPLevel Level(int xp, XPLevel.Reward.Type type, int info) => new XPLevel { xpRequired = xp, reward = new XPLevel.Reward { type = type, info = info } };
var xpSystem = new GameObject("XPSystem");
// Kept inactive until the table is assigned, so XPSystem first wakes with xpLevels already filled
// rather than before it is set.
xpSystem.SetActive(false);
xpSystem.AddComponent<XPSystem>().xpLevels = new List<XPLevel>
{
    Level(0, XPLevel.Reward.Type.None, 0), Level(500, XPLevel.Reward.Type.Coins, 100), Level(1500, XPLevel.Reward.Type.Player, 1),
    Level(3000, XPLevel.Reward.Type.None, 0), Level(5000, XPLevel.Reward.Type.Player, 2), Level(8000, XPLevel.Reward.Type.Coins, 500),
};
xpSystem.SetActive(true);

// One group of GameObjects per screen; Show switches a whole group at once.
var screens = Enum.GetValues<UIScreen>().ToDictionary(s => s, s => new List<GameObject>());
// Each entry reads its widget's state when Print runs, not when it is built, so printing after
// frames shows what the scripts wrote.
var views = new List<(UIScreen screen, string name, Func<string> view)>();
// An inactive GameObject in a group that is shown and hidden together.
GameObject Part(List<GameObject> group, string name)
{
    var part = new GameObject(name);
    // Inactive so each script's fields (uiScreen, obj, sprites) can be set before its Awake and
    // OnEnable run, which happens the first time Show turns the group on.
    part.SetActive(false);
    group.Add(part);
    return part;
}
void Show(UIScreen screen, bool shown) => screens[screen].ForEach(part => part.SetActive(shown));
void Print(UIScreen screen)
{
    Console.WriteLine("[" + screen + " screen]");
    foreach (var v in views.Where(v => v.screen == screen)) Console.WriteLine("  " + v.name + ": " + v.view());
}

// Every screen gets the same widget set, each pairing a label or sprite with the script that fills
// it; the scripts that take a uiScreen get this screen.
foreach (var screen in Enum.GetValues<UIScreen>())
{
    var parts = screens[screen];
    var go = Part(parts, "XP");
    var xp = go.AddComponent<UILabel>();
    go.AddComponent<UIXP>().uiScreen = screen;
    go = Part(parts, "Level");
    var level = go.AddComponent<UILabel>();
    go.AddComponent<UILevelXP>().uiScreen = screen;
    go = Part(parts, "Progress");
    go.AddComponent<UISprite>();
    go.AddComponent<UIProgressXP>();
    // The view reads the bar's width back from this transform's localScale.x.
    var bar = go.transform;
    go = Part(parts, "Required");
    var required = go.AddComponent<UILabel>();
    go.AddComponent<UIRequiredXP>();
    var panel = Part(parts, "RewardPanel");
    // NextReward's obj is the RewardPanel part, and the view reports whether that panel ends up
    // active.
    Part(parts, "NextReward").AddComponent<UINextReward>().obj = panel;
    go = Part(parts, "RewardInfo");
    var info = go.AddComponent<UILabel>();
    go.AddComponent<UINextRewardInfo>().uiScreen = screen;
    var coin = Part(parts, "Coin").AddComponent<UISprite>();
    var player = Part(parts, "Player").AddComponent<UILabel>();
    var type = Part(parts, "RewardType").AddComponent<UINextRewardType>();
    (type.uiScreen, type.spriteCoin, type.labelPlayer) = (screen, coin, player);
    views.Add((screen, "XP", () => xp.text));
    views.Add((screen, "Level", () => level.text));
    views.Add((screen, "Progress bar width", () => bar.localScale.x.ToString("0.00", CultureInfo.InvariantCulture)));
    views.Add((screen, "Required XP", () => required.text));
    // The coin sprite takes precedence; otherwise the player label's text is shown on one line,
    // else nothing.
    views.Add((screen, "Next reward", () => (panel.activeSelf ? "shown" : "hidden") + ", info \"" + info.text + "\", "
        + (coin.enabled ? "coin sprite" : player.enabled ? "\"" + player.text.Replace("\n", " ") + "\"" : "nothing")));
}

// The race HUD and the save-me screen.
var hud = new List<GameObject>();
var number = Part(hud, "HighscoreNumber").AddComponent<UILabel>();
var numberScript = number.gameObject.AddComponent<UIGameplayHighscoreNumber>();
(numberScript.invictus, numberScript.loser) = (new Color(1, 0.8f, 0), new Color(1, 1, 1));
var title = Part(hud, "HighscoreTitle").AddComponent<UILabel>();
title.gameObject.AddComponent<UIGameplayHighscoreTitle>();
var shine = Part(hud, "HighscoreShinning").AddComponent<UISprite>();
shine.gameObject.AddComponent<TweenScale>().to = new Vector3(1.5f, 1.5f, 1);
shine.gameObject.AddComponent<UIHighscoreShinning>();
var saveMe = new GameObject("SaveMe");
saveMe.SetActive(false);
var saveMeScript = saveMe.AddComponent<UISaveMeHighscore>();
(saveMeScript.amount, saveMeScript.elements) = (new GameObject("SaveMe/Amount").AddComponent<UILabel>(), new GameObject("SaveMe/Elements"));

// Every screen is loaded once, then only the menu stays.
foreach (var screen in screens.Keys) Show(screen, true);
// One frame with every screen active runs each widget's Start and Update, as at scene load; hiding
// Score and LevelUpXP afterwards leaves only the menu up.
Engine.Frame();
Show(UIScreen.Score, false);
Show(UIScreen.LevelUpXP, false);
Print(UIScreen.Menu);

// The race: the meters rise over ten frames.
Show(UIScreen.Menu, false);
// Both are read before the race so that crossing the high score and a level-up can be detected
// afterwards.
int highscore = Database.LoadHighscore(), levelBefore = Database.LoadLevelXP();
GameplayData.SaveMeCount = 0;
// Reset so the first step's comparison starts from 0 meters.
GameplayData.TotalMeters = 0;
// The HUD is activated before StartRace is raised, so its scripts are already awake and enabled
// when the event fires.
hud.ForEach(part => part.SetActive(true));
EventManager.OnStartRace();
Engine.Frame();
Console.WriteLine("[Race] high score " + highscore);
// Each step sets every meter to step tenths of its final value: DISTANCE 1000 gives 100, 200, up
// to 1000, and the total is the sum scaled the same way.
for (int step = 1; step <= 10; step++)
{
    (GameplayData.DistanceMeters, GameplayData.ExplosionsMeters, GameplayData.ComboMeters, GameplayData.TurboMeters) =
        (race[0] * step / 10, race[1] * step / 10, race[2] * step / 10, race[3] * step / 10);
    var before = GameplayData.TotalMeters;
    GameplayData.TotalMeters = race.Sum() * step / 10;
    // Raised once, on the step where the total first goes above the old high score. With a high
    // score of 250 and a sum of 1000, step 2 gives 200 and step 3 gives 300, so it fires at step
    // 3. A sum at or below the high score never raises it.
    if (before <= highscore && GameplayData.TotalMeters > highscore) EventManager.OnInvictusScore();
    Engine.Frame();
    Console.WriteLine("  " + GameplayData.TotalMeters + " m | " + title.text + ": " + number.text + (shine.enabled ? " | shining" : ""));
}
// Activating here runs the save-me script's Awake and OnEnable with the race's final meters,
// before its elements and amount are read.
saveMe.SetActive(true);
Console.WriteLine("[Save-me screen] " + (saveMeScript.elements.activeSelf ? saveMeScript.amount.text + " m to beat the high score" : "high score beaten"));
saveMe.SetActive(false);
hud.ForEach(part => part.SetActive(false));

// Race over: the score screen counts up the new XP.
Console.WriteLine("Race XP: " + EventManager.OnAskForRaceXP());
// The score screen is shown before DeadEnd is raised, so its scripts are enabled when the race-end
// event arrives.
Show(UIScreen.Score, true);
EventManager.OnDeadEnd();
// Only a beaten high score is written, rounded up, so 1000.2 m is stored as 1001; SaveToDisk then
// writes it to the prefs file.
if (GameplayData.TotalMeters > highscore)
{
    // The gameplay keeps the best distance, under the key Database reads.
    PlayerPrefs.SetInt("Highscore", Mathf.CeilToInt(GameplayData.TotalMeters));
    Database.SaveToDisk();
}
// Gives the score screen's scripts sixty frames of Update and coroutine steps before its labels
// are printed.
for (int i = 0; i < 60; i++) Engine.Frame();
Print(UIScreen.Score);
// The level-up screen is shown only when the saved level rose during this race.
if (Database.LoadLevelXP() > levelBefore)
{
    Show(UIScreen.LevelUpXP, true);
    Print(UIScreen.LevelUpXP);
}
Show(UIScreen.Score, false);
Show(UIScreen.LevelUpXP, false);
Show(UIScreen.Menu, true);
Print(UIScreen.Menu);
Console.WriteLine("Saved: XP " + Database.LoadXP() + ", level " + Database.LoadLevelXP() + ", coins " + Database.LoadCoins());

// With the spreadsheet arguments, a GoogleSpreadsheet is configured while inactive, handed to the
// test component, then activated.
if (args.Length == 8)
{
    var sheet = new GameObject("Sheet");
    sheet.SetActive(false);
    var spreadsheet = sheet.AddComponent<AlleTro.GoogleSpreadsheet>();
    (spreadsheet.webServiceUrl, spreadsheet.spreadsheetId, spreadsheet.worksheetName, spreadsheet.password) = (args[4], args[5], args[6], args[7]);
    sheet.AddComponent<GoogleSpreadsheetTest>().gss1 = spreadsheet;
    sheet.SetActive(true);
    // At least three seconds of frames, sleeping 10 ms each, so the HTTP request can complete and
    // its callbacks can run in a later frame.
    for (int i = 0; i < 300; i++)
    {
        Engine.Frame();
        Thread.Sleep(10);
    }
}
return 0;
