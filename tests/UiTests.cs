/*
 * Drives the game through GameRun's text commands and checks the numbered screen dump they return.
 * It covers the actions and their mana, the decree choice, map tooltips, the calendar, the HUD,
 * options, the camera, feedback and analytics, and several public utilities. UiSteps finds a
 * line's number in the dump so tests can click or hover that line by number, lists the carousel's
 * cards, cuts out the map part, and plays turns up to the decree choice. Some tests change
 * process-wide state such as PlayerPrefs, the screen resolution and Console.Out, and they put the
 * last two back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// Actions, decree choice, map tooltip, calendar, HUD, options, camera, feedback, public calls.
internal static class UiSteps
{
    /// <summary>The number of the first line of the last screen that contains text.</summary>
    public static int Num(string screen, string text)
    {
        // Each dump line starts with its number and a dot. Regex.Escape keeps text such as
        // "(Clone)" literal, and the first line that contains it wins.
        var m = Regex.Match(screen, @"^\s*(\d+)\. .*" + Regex.Escape(text), RegexOptions.Multiline);
        Assert.True(m.Success, "not on screen: " + text);
        return int.Parse(m.Groups[1].Value);
    }

    /// <summary>
    /// Card names in dump order, joined by commas, so a redraw shows up as a changed string.
    /// </summary>
    public static string Cards(string screen) =>
        string.Join(",", Regex.Matches(screen, @"Card - (\w+)").Select(m => m.Groups[1].Value));

    /// <summary>
    /// Everything from "map:" to the end, so map comparisons ignore the UI lines above it.
    /// </summary>
    public static string MapLines(string screen) => screen.Substring(screen.IndexOf("map:", StringComparison.Ordinal));

    /// <summary>Selects the carousel cards in turn until one builds on a highlighted free cell.</summary>
    public static void PlayAnyCard(GameRun run)
    {
        // Tries keys 1 to 4 and stops once a building stands this turn.
        for (int k = 1; k <= 4 && !TurnManager.Instance.BuildingConstructedThisTurn; k++)
        {
            // $ requires the line to end right after type and state, so a cell that already holds
            // a building, whose line names it, is passed over. If a card gives no such line, the
            // loop moves on to the next key.
            var m = Regex.Match(run.Do("key " + k, "screen"), @"^\s*\((-?\d+), (-?\d+)\) \w+ \w+$", RegexOptions.Multiline);
            if (m.Success) run.Do($"tile {m.Groups[1].Value} {m.Groups[2].Value}");
        }
        Assert.True(TurnManager.Instance.BuildingConstructedThisTurn);
    }

    /// <summary>Plays the first turn and the reward turn (the calendar's second): the decree choice opens.</summary>
    public static GameRun ToReward(int seed)
    {
        // Seeded so the map repeats. Two turns are played, each with a building, and the second
        // ends on the decree choice.
        var run = GameRun.Start(seed).ToFirstTurn();
        PlayAnyCard(run);
        run.Do("key Space", "wait 3");
        PlayAnyCard(run);
        run.Do("key Space", "wait 3");
        return run;
    }
}

public class ActionTests
{
    [Fact]
    public void ActionsSpendManaRedrawSwapRerollEmpowerCurseAndCancelOnRightClick()
    {
        var run = GameRun.Start().ToFirstTurn();
        string before = run.Screen();
        var screen = run.Do("key Q", "wait 2", "screen");                  // redraw: instant, 15 mana
        Assert.Contains("ManaText \"85/100\"", screen);
        Assert.NotEqual(UiSteps.Cards(before), UiSteps.Cards(screen));

        screen = run.Do("click MoveTile", "tile 1 2", "tile 0 0", "wait 1", "screen"); // swap water and prairie, 25
        Assert.Equal("(0, 0) Water Idle", GameRun.Cell(screen, 0, 0));
        Assert.Equal("(1, 2) Prairie Idle", GameRun.Cell(screen, 1, 2));
        // 60 is 85 less the move's cost of 25.
        Assert.Contains("ManaText \"60/100\"", screen);

        screen = run.Do("key E", "tile 0 1", "screen");                    // reroll: the panel offers the other types
        // While a reroll waits for its pick, the redraw button is disabled.
        Assert.Contains("RedrawCarouselButton [button, disabled", screen);
        Assert.Contains("TileTypeButton(Clone) [button] sprite Mountain", screen);
        Assert.DoesNotContain("TileTypeButton(Clone) [button] sprite Prairie", screen);
        screen = run.Do("rtile 0 0", "screen");                            // right click cancels, nothing paid
        Assert.DoesNotContain("TileTypeButton", screen);
        Assert.Contains("RedrawCarouselButton [button] ", screen);
        Assert.Null(ActionManager.Instance.CurrentCommand);

        screen = run.Do("key E", "tile 0 1", "screen");
        // The Mountain option is clicked by its line number. The reroll costs 20, leaving 40.
        screen = run.Do("click " + UiSteps.Num(screen, "sprite Mountain"), "wait 1", "screen");
        Assert.Equal("(0, 1) Mountain Idle", GameRun.Cell(screen, 0, 1));
        Assert.Contains("ManaText \"40/100\"", screen);

        screen = run.Do("key T", "tile 1 0", "wait 1", "screen");          // empower, a random other tile cursed, 20
        Assert.Equal("(1, 0) Prairie Empowered", GameRun.Cell(screen, 1, 0));
        // Exactly one cell is cursed.
        Assert.Single(Regex.Matches(screen, @"^\s*\(-?\d+, -?\d+\) \w+ Cursed", RegexOptions.Multiline));
        Assert.Contains("ManaText \"20/100\"", screen);
        Assert.Contains("EmpowerTileButton [button, disabled", screen);    // 35 > 20: out of reach
        Assert.Contains("ManaCost \"35\"", screen);

        // With 20 mana left, key R on (-1, 0) changes nothing: the cell stays Idle and no mana is
        // spent.
        screen = run.Do("key R", "tile -1 0", "wait 1", "screen");
        Assert.Equal("(-1, 0) Prairie Idle", GameRun.Cell(screen, -1, 0));
        Assert.Contains("ManaText \"20/100\"", screen);
        run.AssertNoErrors();
    }
}

public class DecreeChoiceTests
{
    [Fact]
    public void RewardTurnDecreeChoiceMinimisesRestoresConfirmsOrSkips()
    {
        var run = UiSteps.ToReward(9);
        var screen = run.Screen();
        // Four decrees are offered, and Confirm stays disabled until one is picked.
        Assert.Equal(4, Regex.Matches(screen, @"DecreeChoice\(Clone\) \[clickable\]").Count);
        Assert.Contains("DecreeOkButton [button, disabled] \"Confirm\"", screen);

        // Minimising hides the choices, and maximising brings back all four.
        screen = run.Do("click DecreeMinimize", "wait 1", "screen");
        Assert.DoesNotContain("DecreeChoice(Clone)", screen);
        screen = run.Do("click DecreeMaximize", "wait 1", "screen");
        Assert.Equal(4, Regex.Matches(screen, @"DecreeChoice\(Clone\) \[clickable\]").Count);

        // The decree is found by its title's line number, which is used for both the hover and the
        // click.
        int n = UiSteps.Num(screen, "\"Tax Exemption\"");
        screen = run.Do("hover " + n, "screen");
        Assert.Contains("10% lower", screen);                               // the decree's tooltip
        screen = run.Do("click " + n, "screen");
        Assert.Contains("DecreeOkButton [button] \"Confirm\"", screen);
        screen = run.Do("click DecreeOk", "wait 2", "screen");
        Assert.DoesNotContain("DecreeChoice(Clone)", screen);
        // The count goes from the starting 1 to 2 out of a cap of 12, and the HUD icon shows the
        // same tooltip on hover.
        Assert.Contains("DecreeCountText \"2/12\"", screen);
        Assert.Contains("DecreeIcon(Clone) [hover] \"Tax Exemption\"", screen);
        Assert.Matches("GoldText \"\\d+ / 90\"", screen);                   // its effect: the tax is 10% lower
        screen = run.Do("hover " + UiSteps.Num(screen, "DecreeIcon(Clone) [hover] \"Tax Exemption\""), "screen");
        Assert.Contains("10% lower", screen);
        run.AssertNoErrors();

        // The same seed reaches the same choice again. Skipping leaves the count at 1/12 and play
        // at turn index 2.
        run = UiSteps.ToReward(9);
        screen = run.Do("click DecreeSkip", "wait 2", "screen");
        Assert.DoesNotContain("DecreeChoice(Clone)", screen);
        Assert.Contains("DecreeCountText \"1/12\"", screen);
        Assert.Equal(2, TurnManager.Instance.currentNumberTurn);
        run.AssertNoErrors();
    }
}

public class MapTooltipTests
{
    [Fact]
    public void PointingAtCellsShowsTileStateProductionOutputsAndHouseGold()
    {
        var run = GameRun.Start().ToFirstTurn();
        run.Do("key 3", "tile 0 0", "key 5", "tile 1 0");                   // a well, a house beside it
        var screen = run.Do("point 0 0", "screen");
        Assert.Contains("MapTooltipText \"Prairie | Calm | Well | Production: active | Outputs: 1/1", screen);
        screen = run.Do("point 1 0", "screen");
        Assert.Contains("• Base income 5 G", screen);
        Assert.Contains("• well -> water (L1): 5 G", screen);
        // The house's total of 10 G is its base 5 plus 5 from the well's water.
        Assert.Contains("Total: 10 G\"", screen);
        screen = run.Do("point 2 0", "screen");
        Assert.Contains("MapTooltipText \"Forest | Calm\"", screen);
        screen = run.Do("hover OptionsButton", "screen");                   // over the UI: no map tooltip
        Assert.DoesNotContain("MapTooltipText", screen);
        run.AssertNoErrors();
    }
}

public class CalendarTests
{
    /// <summary>
    /// Finds the 8 calendar icons in sibling order, checks that exactly one is outlined, and
    /// returns that icon's index, the current turn's.
    /// </summary>
    private static int Outlined()
    {
        var icons = UnityEngine.Object.FindObjectsByType<CalendarIcon>(FindObjectsSortMode.None)
            .OrderBy(i => i.transform.GetSiblingIndex()).ToList();
        Assert.Equal(8, icons.Count);
        Assert.Single(icons, i => i.GetComponent<Outline>().enabled);
        return icons.FindIndex(i => i.GetComponent<Outline>().enabled);
    }

    [Fact]
    public void CalendarShowsAnIconPerTurnOutlinesTheCurrentOneAndFades()
    {
        var run = GameRun.Start();
        // Without ToFirstTurn, the help and year-start panels are closed by hand, so the calendar
        // is read as the year starts.
        var screen = run.Do("click HelpClose", "wait 3", "click BeginYearContinue", "screen");
        Assert.Equal(8, Regex.Matches(screen, @"CalendarIcon\(Clone\) \[hover\]").Count);
        Assert.Equal(0, Outlined());
        // Icon 8 is the tax turn, and hovering it says so in the tooltip.
        screen = run.Do("hover " + UiSteps.Num(screen, "CalendarIcon(Clone) [hover] \"8\""), "screen");
        Assert.Contains("TooltipText \"Tax turn: at its end the king collects his tax.\"", screen);

        // Three seconds later the icons have faded out of the dump.
        screen = run.Do("wait 3", "screen");                               // faded
        Assert.DoesNotContain("CalendarIcon", screen);
        run.Do("wait 3", "click DecreeChoice", "wait 2");
        UiSteps.PlayAnyCard(run);
        // Space starts the next turn, which shows the icons again with the outline moved to index
        // 1.
        screen = run.Do("key Space", "screen");                            // shown again at the next turn
        Assert.Equal(8, Regex.Matches(screen, @"CalendarIcon\(Clone\)").Count);
        Assert.Equal(1, Outlined());
        run.Do("wait 2");
        CalendarUI.Instance.GetComponent<CalendarAutoFade>().ShowAtTurnStart();    // as a turn starts, in play
        // Hovering keeps the calendar shown through a wait that would otherwise fade it. With the
        // pointer on OptionsButton it is gone a second later.
        screen = run.Do("hover CalendarIcon", "wait 3", "screen");
        Assert.Equal(8, Regex.Matches(screen, @"CalendarIcon\(Clone\)").Count); // hovered: it stays shown
        screen = run.Do("hover OptionsButton", "wait 1", "screen");
        Assert.DoesNotContain("CalendarIcon", screen);
        run.AssertNoErrors();
    }

}

public class HudTests
{
    [Fact]
    public void HudShowsYearGoldAgainstTaxManaAndDecreeCount()
    {
        var run = GameRun.Start().ToFirstTurn();
        var screen = run.Screen();
        Assert.Contains("YearText \"Year 1/ 7\"", screen);
        // At the start: year 1 of 7, no gold against a tax of 100, full mana, and one decree out
        // of 12.
        Assert.Contains("GoldText \"0 / 100\"", screen);
        Assert.Contains("ManaText \"100/100\"", screen);
        Assert.Contains("DecreeCountText \"1/12\"", screen);
        Assert.Equal(1f, ManaBar.Instance.image.fillAmount);

        // A well, a house it feeds and a redraw are played, then the turn ends. The mana bar's
        // fill follows the mana: 85 out of 100 is 0.85.
        screen = run.Do("key 3", "tile 0 0", "key 5", "tile 1 0", "key Q", "key Space", "wait 4", "screen");
        Assert.Contains("GoldText \"10 / 100\"", screen);                   // the fed house earned 10
        Assert.Contains("ManaText \"85/100\"", screen);
        Assert.Equal(0.85f, ManaBar.Instance.image.fillAmount, 3);
        run.AssertNoErrors();
    }
}

public class OptionsTests
{
    [Fact]
    public void OptionsAreAppliedKeptInPlayerPrefsAndLoadedAtTheNextStart()
    {
        // The screen resolution is process-wide, so the finally block sets it back whatever the
        // outcome.
        try
        {
            var run = GameRun.Start().ToFirstTurn();
            var screen = run.Do("click OptionsButton", "screen");
            // The panel opens on the audio tab, with master volume at 0.25.
            Assert.Contains("MasterVolumeSlider [slider 0.25]", screen);
            Assert.DoesNotContain("ResolutionDropdown", screen);            // audio tab only
            run.Do("set MasterVolume 0.8", "click VideoTab", "set ResolutionDropdown 1600 x 900", "set WindowModeDropdown Windowed");
            Assert.False(PlayerPrefs.HasKey("ResolutionIndex") || PlayerPrefs.HasKey("WindowMode"));   // saved on Apply only
            // Apply stores and applies the video choices, and 1600 x 900 windowed then shows in
            // UnityEngine.Screen.
            run.Do("click VideoApplyButton", "click GameplayTab", "set GoldAnimation 2");
            screen = run.Screen();
            Assert.DoesNotContain("MasterVolumeSlider", screen);
            Assert.Contains("GoldAnimationSpeedSlider [slider 2]", screen);
            Assert.Equal(1600, UnityEngine.Screen.width);
            Assert.Equal(FullScreenMode.Windowed, UnityEngine.Screen.fullScreenMode);
            // The gameplay slider's value is stored as soon as it is set, with no Apply.
            Assert.Equal(2f, PlayerPrefs.GetFloat("GoldGainAnimationSpeed"));
            screen = run.Do("click OptionsClose", "screen");
            Assert.DoesNotContain("OptionsTitle", screen);
            run.AssertNoErrors();

            // keepData starts a new run over the same PlayerPrefs, so the settings load from
            // there.
            run = GameRun.Start(keepData: true).ToFirstTurn();
            UnityEngine.Object.FindObjectsByType<SettingsLoader>(FindObjectsSortMode.None)[0].audioMixer.GetFloat("Master", out float db);
            // The mixer gets the slider's value in decibels: 20 x log10(0.8) is about -1.94 dB.
            Assert.Equal(20f * Mathf.Log10(0.8f), db, 3);
            Assert.Contains("MasterVolumeSlider [slider 0.8]", run.Do("click OptionsButton", "screen"));
            screen = run.Do("click VideoTab", "screen");
            // The stored choices come back as resolution index 2 and window mode 1, Windowed.
            Assert.Contains("ResolutionDropdown [dropdown 2] \"1600 x 900\"", screen);
            Assert.Contains("WindowModeDropdown [dropdown 1] \"Windowed\"", screen);
            Assert.Equal(1, PlayerPrefs.GetInt("WindowMode"));
            Assert.Contains("GoldAnimationSpeedSlider [slider 2]", run.Do("click GameplayTab", "screen"));
            run.AssertNoErrors();
        }
        finally
        {
            UnityEngine.Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
        }
    }
}

public class CameraTests
{
    [Fact]
    public void DragMovesAndScrollZoomsTheMainCameraWithoutBuilding()
    {
        var run = GameRun.Start().ToFirstTurn();
        var cam = Camera.main;
        Vector3 start = cam.transform.position;
        // Card 1 is selected before the drag, so the lack of a build afterwards shows the drag was
        // not taken as a map click. The camera moves left, not vertically.
        run.Do("key 1", "drag 200 0");                                     // a drag is not a click on the map
        Assert.True(cam.transform.position.x < start.x - 0.1f);
        Assert.Equal(start.y, cam.transform.position.y, 3);
        Assert.False(TurnManager.Instance.BuildingConstructedThisTurn);

        // Scrolling down sets the orthographic size to 10, and scrolling up by 5 stops at 5.
        run.Do("scroll -1");
        Assert.Equal(10f, cam.orthographicSize, 3);
        run.Do("scroll 5");
        Assert.Equal(5f, cam.orthographicSize, 3);                          // clamped at the closest zoom
        var screen = run.Do("tile 0 0", "screen");                          // clicks still find their cell
        // After the move and zoom, the click still builds the selected clockworks on (0, 0).
        Assert.Equal("(0, 0) Prairie Idle clockworks", GameRun.Cell(screen, 0, 0));
        run.AssertNoErrors();
    }
}

public class FeedbackTests
{
    [Fact]
    public void FeedbackOpensTheFormAnalyticsRecordTheRunAndVersionAndDebugTextsShow()
    {
        var run = GameRun.Start().ToFirstTurn();
        var output = new StringWriter();
        var console = Console.Out;
        // Console.Out is swapped so the opened address can be read back, and it is restored in
        // finally whatever happens.
        Console.SetOut(output);
        try { run.Do("click Feedback"); }
        finally { Console.SetOut(console); }
        Assert.Contains("OpenURL: https://feedback.example/forms/game-feedback", output.ToString());

        string runId = GameAnalyticsManager.Instance.RunId;
        // Filtering by this run's id leaves out events logged by earlier runs in the same process.
        var events = OnlineServices.AnalyticsEvents
            .Where(e => e.Any(p => p.Key == "run_id" && (string)p.Value == runId)).ToList();
        // Four card offers, four decree offers and one choice, which matches the id of the first
        // owned decree.
        Assert.Equal(4, events.Count(e => e.Name == "card_offered"));
        Assert.Equal(4, events.Count(e => e.Name == "artifact_offered"));
        var chosen = Assert.Single(events, e => e.Name == "artifact_chosen");
        Assert.Equal(ArtifactManager.Instance.OwnedArtifacts[0].id.ToString(), chosen["artifact_id"]);

        var screen = run.Screen();
        Assert.Contains("VersionText \"v1.0.0\"", screen);
        Assert.Contains("DebugGameStateText \"Idle\"", screen);
        Assert.Matches("DebugSeedText \"Seed : -?\\d+\"", screen);
        Assert.Matches("DebugChronometerText \"00:00:\\d\\d\"", screen);
        run.AssertNoErrors();
    }
}

public class PublicCallsTests
{
    [Fact]
    public void MapSnapshotRoundTripsTheRunningMapAndReseedRepeatsTheMap()
    {
        var run = GameRun.Start(7).ToFirstTurn();
        run.Do("key 5", "tile 0 0", "key R", "tile 0 0", "wait 1");          // a house on an empowered cell
        string map = UiSteps.MapLines(run.Screen());
        Assert.Matches(@"\(0, 0\) \w+ Empowered house", map);
        // The snapshot of this seed's map holds 19 tiles.
        var snapshot = MapSnapshotUtility.CaptureCurrentMap();
        Assert.Equal(19, snapshot.tiles.Count);

        MapManager.Instance.SetTileType(new Vector3Int(1, 0, 0), TileType.Mountain);
        Assert.NotEqual(map, UiSteps.MapLines(run.Screen()));
        // Changing one cell alters the map lines, and applying the snapshot restores them exactly.
        MapSnapshotUtility.ApplyMapSnapshot(snapshot);
        Assert.Equal(map, UiSteps.MapLines(run.Screen()));
        run.AssertNoErrors();

        // Starting again with seed 7 repeats the map text, while seed 1 gives a different map.
        string first = UiSteps.MapLines(GameRun.Start(7).Screen());
        Assert.Equal(first, UiSteps.MapLines(GameRun.Start(7).Screen()));
        Assert.NotEqual(first, UiSteps.MapLines(GameRun.Start(1).Screen()));
    }

    [Fact]
    public void ClonerCopiesDataAndDatabaseFindsProducersAndUsers()
    {
        var run = GameRun.Start();
        var sawmill = BuildingDatabase.Instance.buildings.First(b => b.buildingName == "sawmill");
        var clone = ScriptableObjectCloner.Clone(sawmill);
        // The clone is a new object with the same values, and its list entries still point to the
        // same assets.
        Assert.NotSame(sawmill, clone);
        Assert.Equal("sawmill", clone.buildingName);
        Assert.Equal(sawmill.allowedTileTypes, clone.allowedTileTypes);
        Assert.Same(sawmill.inputResources[0], clone.inputResources[0]);   // asset references kept, as Unity does
        // Editing the clone, even one entry of its input list, leaves the original unchanged, so
        // the list itself is copied.
        clone.buildingName = "copy";
        clone.inputResources[0] = null;
        Assert.Equal("sawmill", sawmill.buildingName);
        Assert.NotNull(sawmill.inputResources[0]);

        var db = ResourceBuildingDatabase.Instance;
        var planks = sawmill.outputResources[0];
        // Planks are found as made by the sawmill and used by clockworks and aging_cellar, but not
        // by the sawmill. The lookup dictionaries hold the same buildings in the same order.
        Assert.Contains(sawmill, db.FindBuildingsGeneratingResource(planks));
        var users = db.FindBuildingsUsingResource(planks).Select(b => b.buildingName).ToList();
        Assert.Contains("clockworks", users);
        Assert.Contains("aging_cellar", users);
        Assert.DoesNotContain("sawmill", users);
        Assert.Equal(users, db.buildingsUsingResource[planks].Select(b => b.buildingName));
        Assert.Equal(db.FindBuildingsGeneratingResource(planks), db.buildingsGeneratingResource[planks]);
        run.AssertNoErrors();
    }

    [Fact]
    public void DialogBoxTakesTheSecondButtonAndTheInput()
    {
        var run = GameRun.Start().ToFirstTurn();
        var box = DialogBox.Instance;
        // ShowAndWait runs as a coroutine on the box, so the panel appears at once and the test
        // answers it through the screen.
        box.StartCoroutine(box.ShowAndWait("Name the town", "Choose a name", okButtonLabel: "Keep",
            secondButtonLabel: "Rename", inputPlaceholder: "Town name", inputDefault: "Hexton"));
        var screen = run.Screen();
        Assert.Contains("DialogTitle \"Name the town\"", screen);
        Assert.Contains("DialogOkButton [button] \"Keep\"", screen);
        Assert.Contains("DialogSecondButton [button] \"Rename\"", screen);
        Assert.Contains("Hexton", screen);

        // The typed name and the second-button click are kept after the panel closes.
        screen = run.Do("set DialogInput Rivertown", "click DialogSecond", "screen");
        Assert.DoesNotContain("DialogTitle", screen);
        Assert.True(box.SecondButtonClicked);
        Assert.Equal("Rivertown", box.InputValue);

        // A plain notice has no second button and no input, and OK resets SecondButtonClicked to
        // false and InputValue to empty.
        box.StartCoroutine(box.ShowAndWait("Notice", "Plain", okButtonLabel: "OK"));
        screen = run.Screen();
        Assert.DoesNotContain("DialogSecondButton", screen);
        Assert.DoesNotContain("DialogInput", screen);
        run.Do("click DialogOk");
        Assert.False(box.SecondButtonClicked);
        Assert.Equal("", box.InputValue);
        run.AssertNoErrors();
    }
}
