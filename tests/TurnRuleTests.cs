// Rules the game rests on (turn end, year end, action costs, freezing, offers, decree choice, save and
// options), tested on the running scene through the game's own classes.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Shared steps for the rule tests. They drive a GameRun by its text commands and set the game's
/// singletons directly, so callers bring a run that is already at its first turn.
/// </summary>
internal static class TurnRuleSteps
{
    /// <summary>Selects carousel card n and builds it on the first free cell offered.</summary>
    public static void PlayCard(GameRun run, int n = 1)
    {
        string screen = run.Do($"key {n}", "screen");
        // Multiline makes ^ and $ work per line, and \r? accepts CRLF endings. The first line that
        // reads as coordinates, a type and then Idle gives the cell to build on.
        var m = Regex.Match(screen, @"^\s*\((-?\d+), (-?\d+)\) \w+ Idle\r?$", RegexOptions.Multiline);
        run.Do($"tile {m.Groups[1].Value} {m.Groups[2].Value}", "wait 2");
    }

    /// <summary>
    /// Starts the routine on the TurnManager and lets the run advance by the given seconds. A
    /// routine that outlasts them keeps running into the caller's next commands.
    /// </summary>
    public static void RunCoroutine(GameRun run, IEnumerator routine, float seconds)
    {
        TurnManager.Instance.StartCoroutine(routine);
        run.Do($"wait {seconds}");
    }

    /// <summary>Records the key of every random event as it acts, its effect unchanged.</summary>
    public static List<string> WatchEvents()
    {
        var fired = new List<string>();
        // The events list is private, so reflection reads it from the EventManager singleton. The
        // wrappers replace the shared actions, so every later firing in the run is recorded.
        var events = (List<GameEvent>)typeof(EventManager).GetField("events", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(EventManager.Instance);
        foreach (var e in events)
        {
            // Locals give each lambda its own event's action and key. The key is noted before the
            // old action runs, so the effect stays as it was.
            var act = e.action;
            string key = e.key;
            e.action = () => { fired.Add(key); act(); };
        }
        return fired;
    }

    /// <summary>
    /// Any share exactly equal to 1f is left out and the rest are sorted ascending, so index 0 is
    /// the lowest milestone: 0.5, 1 and 0.25 would give 0.25, 0.5.
    /// </summary>
    public static float[] Milestones() => TurnManager.Instance.milestonePercentages.Where(m => m != 1f).OrderBy(m => m).ToArray();

    /// <summary>Ends the last turn of the year with this gold (a card played first).</summary>
    public static string EndYear(GameRun run, int gold)
    {
        PlayCard(run);
        // Setting the turn index to the year's last turn makes Space end the year. The gold is set
        // after the build, and eight seconds cover the year-end sequence.
        TurnManager.Instance.currentNumberTurn = TurnManager.Instance.turns.Count - 1;
        GameManager.Instance.Gold = gold;
        return run.Do("key Space", "wait 8", "screen");
    }

    public static string NextYear(GameRun run) => run.Do("click EndYearContinue", "wait 2", "click BeginYearContinue", "wait 5", "screen");

    /// <summary>
    /// Multiline anchors ^ at each line of the dump, so a pattern counts lines such as map cells.
    /// </summary>
    public static int Count(string screen, string pattern) => Regex.Matches(screen, pattern, RegexOptions.Multiline).Count;

    /// <summary>
    /// Only active displays with firstTime false are kept. Drop true gives the owned decrees
    /// offered for removal, false gives the new ones. SortMode.None sets no order, so tests check a
    /// picked element by its Data.
    /// </summary>
    public static List<ArtifactUiChoiceDisplay> Choices(bool drop) => Object.FindObjectsByType<ArtifactUiChoiceDisplay>(FindObjectsSortMode.None)
        .Where(c => c.gameObject.activeInHierarchy && !c.firstTime && c.destroyArtifact == drop).ToList();
}

public class TurnEndRuleTests
{
    [Fact]
    public void EachMilestoneFiresOneRandomEventOnceAndNoneWithoutTax()
    {
        var run = GameRun.Start().ToFirstTurn();
        var fired = TurnRuleSteps.WatchEvents();
        var tm = TurnManager.Instance;
        var ms = TurnRuleSteps.Milestones();
        // A milestone's gold is its share times this tax, rounded up: a share of 0.25 and a tax of
        // 100 give 25.
        int tax = tm.EffectiveTaxes;

        TurnRuleSteps.RunCoroutine(run, tm.CheckMilestone(Mathf.CeilToInt(ms[0] * tax)), 1);
        Assert.Single(fired);
        Assert.Contains("Milestone reached!", run.Screen());
        // Once the first display finishes, the same gold again must fire nothing, since each
        // milestone fires only once.
        run.Do("wait 4");
        TurnRuleSteps.RunCoroutine(run, tm.CheckMilestone(Mathf.CeilToInt(ms[0] * tax)), 4);
        Assert.Single(fired);
        TurnRuleSteps.RunCoroutine(run, tm.CheckMilestone(Mathf.CeilToInt(ms[1] * tax)), 5);
        Assert.Equal(2, fired.Count);
        Assert.NotEqual(fired[0], fired[1]);

        // With the next tax skipped, even ten times the tax fires no event.
        ArtifactRuntimeManager.Instance.skipNextTax = true;
        TurnRuleSteps.RunCoroutine(run, tm.CheckMilestone(10 * tax), 5);
        Assert.Equal(2, fired.Count);
        run.AssertNoErrors();
    }

    [Fact]
    public void EndTurnFiresTheMilestoneReached()
    {
        var run = GameRun.Start().ToFirstTurn();
        var fired = TurnRuleSteps.WatchEvents();
        TurnRuleSteps.PlayCard(run);
        // Set after the build, the gold reaches exactly the lowest milestone when the turn ends,
        // and play then moves on to turn index 1.
        GameManager.Instance.Gold = Mathf.CeilToInt(TurnRuleSteps.Milestones()[0] * TurnManager.Instance.EffectiveTaxes);
        run.Do("key Space", "wait 8");
        Assert.Single(fired);
        Assert.Equal(1, TurnManager.Instance.currentNumberTurn);
        run.AssertNoErrors();
    }

    [Fact]
    public void RandomEventsChangeCostsActionsAndMap()
    {
        var run = GameRun.Start().ToFirstTurn();
        var em = EventManager.Instance;
        var am = ActionManager.Instance;
        string before = run.Screen();

        em.TriggerEventByName("event_mana_20");
        em.TriggerEventByName("event_two_random_cursed_empty");
        em.TriggerEventByName("event_frontier_mountain");
        em.TriggerEventByName("event_block_action");
        string after = run.Do("wait 4", "screen");
        Assert.Equal(1.2f, GameManager.Instance.actionManaMultiplier);
        Assert.Contains("ManaCost \"18\"", after);   // redraw: 15 mana + 20%
        // Subtracting the cursed lines counted before isolates the two cells this event cursed.
        Assert.Equal(2, TurnRuleSteps.Count(after, @"^\s*\(.*\) \w+ Cursed") - TurnRuleSteps.Count(before, @"^\s*\(.*\) \w+ Cursed"));
        Assert.True(TurnRuleSteps.Count(after, @"^\s*\(.*\) Mountain ") > TurnRuleSteps.Count(before, @"^\s*\(.*\) Mountain "));
        // The blocked cost reads --. After one TickTurn it still does, and only a second tick plus
        // RefreshButtons redrawing the labels clears it.
        Assert.Equal(1, TurnRuleSteps.Count(after, "ManaCost \"--\""));
        am.TickTurn();
        Assert.Equal(1, TurnRuleSteps.Count(run.Screen(), "ManaCost \"--\""));
        am.TickTurn();
        am.RefreshButtons();
        Assert.Equal(0, TurnRuleSteps.Count(run.Screen(), "ManaCost \"--\""));

        int cells = MapManager.Instance.graph.Count;
        em.TriggerEventByName("event_hide_3_empty_tiles");
        // The screen has one line per shown cell, so hiding three empty tiles leaves three fewer
        // coordinate lines than the graph's cell count.
        Assert.Equal(cells - 3, TurnRuleSteps.Count(run.Do("wait 4", "screen"), @"^\s*\(-?\d+, -?\d+\) "));
        run.AssertNoErrors();
    }
}

public class YearEndRuleTests
{
    [Fact]
    public void PaidYearScoresKeepsBestAndStartsTheNextYear()
    {
        var run = GameRun.Start().ToFirstTurn();
        // Spending mana and raising the multiplier lets the next year be checked to refill mana to
        // 100 and reset the multiplier to 1.
        GameManager.Instance.TrySpendMana(40);
        GameManager.Instance.ChangeActionManaMultiplier(1.2f);
        string screen = TurnRuleSteps.EndYear(run, 150);
        Assert.Contains("Well done!", screen);
        Assert.Contains("DiversityValue \"1\"", screen);     // one kind built
        Assert.Contains("EfficiencyValue \"0.8\"", screen);  // none of it active
        Assert.Contains("ChainMaxValue \"1\"", screen);
        Assert.Contains("YearScoreValue \"120\"", screen);   // 150 x 1 x 0.8 x 1
        Assert.Equal(120, PlayerPrefs.GetInt("BestScore", 0));

        screen = TurnRuleSteps.NextYear(run);
        Assert.Contains("YearText \"Year 2/ 7\"", screen);
        Assert.Contains("GoldText \"0 / 130\"", screen);
        Assert.Contains("ManaText \"100/100\"", screen);
        Assert.Equal(1f, GameManager.Instance.actionManaMultiplier);
        Assert.Equal(0, TurnManager.Instance.currentNumberTurn);
        Assert.Equal(2, TurnRuleSteps.Count(screen, "\"House\""));

        // The best score is raised both in ScoreManager and in PlayerPrefs, so a lower year score
        // must leave the stored 10000 in place.
        ScoreManager.Instance.bestScore = 10000;
        PlayerPrefs.SetInt("BestScore", 10000);
        Assert.Contains("Well done!", TurnRuleSteps.EndYear(run, 200));
        Assert.Equal(10000, PlayerPrefs.GetInt("BestScore", 0));
        run.AssertNoErrors();
    }

    [Fact]
    public void ScoreFactorsFollowDiversityAndActivity()
    {
        var run = GameRun.Start().ToFirstTurn();
        TurnRuleSteps.PlayCard(run, 1);
        // Cards 1 and 5 build two kinds, which lifts diversity from the 1 seen with one kind to
        // 1.05.
        TurnRuleSteps.PlayCard(run, 5);
        GameManager.Instance.Gold = 100;
        var r = TurnManager.Instance.CalculateScore();
        Assert.Equal(2, r.TotalBuilt);
        Assert.Equal(1.05f, r.DiversityFactor, 3);
        // Efficiency runs from 0.8 with none active to 1.2 with all active. One active out of two
        // gives 1.0, so 100 gold scores round(100 x 1.05 x 1.0 x 1) = 105.
        Assert.Equal(Mathf.Lerp(0.8f, 1.2f, r.ActiveCount / 2f), r.EfficiencyFactor, 3);
        Assert.Equal(Mathf.RoundToInt(100 * r.DiversityFactor * r.EfficiencyFactor * r.ChainFactor), r.YearScore);
        // CalculateScore also stores the year score in ScoreManager.actualScore.
        Assert.Equal(r.YearScore, ScoreManager.Instance.actualScore);
        run.AssertNoErrors();
    }

    [Fact]
    public void LastYearWonShowsTheLeaderboardAndRestarts()
    {
        var run = GameRun.Start().ToFirstTurn();
        // Setting the year to the run's length makes this the last year.
        TurnManager.Instance.year = GameManager.Instance.runDurationYears;
        string screen = TurnRuleSteps.EndYear(run, 600);
        Assert.Contains("Victory!", screen);
        // 480 is 600 x 0.8, the same factors the first year-end test shows after the same single
        // card.
        Assert.Contains("LeaderboardText \"1. Player (you) - 480\"", screen);
        Assert.Contains("EndYearContinueButton [button] \"Restart\"", screen);

        screen = run.Do("click EndYearContinue", "wait 2", "screen");
        Assert.Contains("HelpCloseButton", screen);
        Assert.Equal(1, TurnManager.Instance.year);
        run.AssertNoErrors();
    }

    [Fact]
    public void TaxDelaySkipsThisTaxThenDoublesTheNext()
    {
        var run = GameRun.Start().ToFirstTurn();
        // TaxDelay makes this year's tax 0, so ending the year with no gold passes.
        Assert.True(ArtifactManager.Instance.TryAddArtifactById(ArtifactId.TaxDelay));
        Assert.Contains("GoldText \"0 / 0\"", run.Do("wait 1", "screen"));
        Assert.Contains("Well done!", TurnRuleSteps.EndYear(run, 0));

        // The skipped tax doubles the next one: 260 is twice the 130 of a plain year 2, and 259
        // loses.
        Assert.Contains("GoldText \"0 / 260\"", TurnRuleSteps.NextYear(run));
        Assert.Contains("You lose", TurnRuleSteps.EndYear(run, 259));
        run.Do("click EndYearContinue", "wait 2");

        run = GameRun.Start().ToFirstTurn();
        ArtifactManager.Instance.TryAddArtifactById(ArtifactId.TaxDelay);
        TurnRuleSteps.EndYear(run, 0);
        TurnRuleSteps.NextYear(run);
        Assert.Contains("Well done!", TurnRuleSteps.EndYear(run, 260));
        // Once the doubled tax is paid, year 3 asks its plain 170 and both flags are clear.
        Assert.Contains("GoldText \"0 / 170\"", TurnRuleSteps.NextYear(run));
        Assert.False(ArtifactRuntimeManager.Instance.skipNextTax || ArtifactRuntimeManager.Instance.doubleNextTax);
        run.AssertNoErrors();
    }
}

public class ActionCostRuleTests
{
    [Fact]
    public void CostsFollowFreeBlockedDeltaFloorAndMultiplier()
    {
        var run = GameRun.Start().ToFirstTurn();
        var am = ActionManager.Instance;
        // The base costs of the five actions, in the order listed.
        Assert.Equal(new[] { 15, 25, 20, 35, 20 }, new[] { ActionId.RedrawCarousel, ActionId.MoveTile, ActionId.RerollTile,
            ActionId.EmpowerTileOnly, ActionId.EmpowerTileWithCurse }.Select(am.GetEffectiveCost));

        am.SetFree(ActionId.MoveTile, 1, 1);
        am.SetBlocked(ActionId.RerollTile, 1);
        am.SetCostDelta(ActionId.EmpowerTileOnly, -100);
        GameManager.Instance.ChangeActionManaMultiplier(1.2f);
        string screen = run.Screen();
        // Removing \r makes the dump's line endings match the \n in the expected text. The free
        // move shows cost 0 on the line below its button.
        Assert.Contains("MoveTileButton [button] \"Move tile\"\n  9. ManaCost \"0\"", screen.Replace("\r", ""));
        Assert.Matches("RerollTileButton \\[button, disabled.*\n.*ManaCost \"--\"", screen.Replace("\r", ""));
        Assert.Equal(0, am.GetEffectiveCost(ActionId.EmpowerTileOnly));   // a discount floors at 0
        // The 1.2 multiplier turns the base 15 into 18, while the free move stays at 0.
        Assert.Equal(18, am.GetEffectiveCost(ActionId.RedrawCarousel));
        Assert.Equal(0, am.GetEffectiveCost(ActionId.MoveTile));

        run.Do("click RerollTileButton");
        Assert.Null(am.CurrentCommand);
        run.AssertNoErrors();
    }

    [Fact]
    public void ActionsPayOnceCancelIsFreeAndLackOfManaStops()
    {
        var run = GameRun.Start().ToFirstTurn();
        var am = ActionManager.Instance;
        var gm = GameManager.Instance;
        ArtifactManager.Instance.TryAddArtifactById(ArtifactId.SameActionBonus);

        run.Do("click RedrawCarouselButton", "wait 3");
        Assert.Equal(85, gm.CurrentMana);
        Assert.Equal(10, am.GetEffectiveCost(ActionId.RedrawCarousel));   // the same action again: -5
        Assert.Equal(30, am.GetEffectiveCost(ActionId.MoveTile));         // another: +5

        am.SetFree(ActionId.RedrawCarousel, 1, 1);
        run.Do("click RedrawCarouselButton", "wait 3");
        Assert.Equal(85, gm.CurrentMana);
        Assert.Equal(10, am.GetEffectiveCost(ActionId.RedrawCarousel));   // the free use is spent

        // A pending MoveTile disables the other buttons. A right click cancels it and returns to
        // Idle with nothing paid.
        run.Do("click MoveTileButton");
        Assert.NotNull(am.CurrentCommand);
        Assert.Contains("RedrawCarouselButton [button, disabled", run.Screen());
        run.Do("rtile 0 0", "wait 1");
        Assert.Null(am.CurrentCommand);
        Assert.Equal(GameState.Idle, gm.gameState);
        Assert.Equal(85, gm.CurrentMana);

        // 9 mana is below the redraw's cost of 10, so after RefreshButtons the button is disabled
        // and clicking it changes neither the mana nor the carousel.
        gm.SetMana(9);
        am.RefreshButtons();
        Assert.Contains("RedrawCarouselButton [button, disabled", run.Screen());
        string names = string.Join(",", CarouselManager.Instance.carouselCards.Select(c => c.name));
        run.Do("click RedrawCarouselButton", "wait 3");
        Assert.Equal(9, gm.CurrentMana);
        Assert.Equal(names, string.Join(",", CarouselManager.Instance.carouselCards.Select(c => c.name)));
        run.AssertNoErrors();
    }
}

public class FreezeRuleTests
{
    [Fact]
    public void FrozenCardKeptOnRedrawAndNextTurn()
    {
        var run = GameRun.Start().ToFirstTurn();
        var cards = CarouselManager.Instance.carouselCards;
        bool Frozen(int i) => cards[i].Card.cardState == CardBase.CardState.frozen;
        string first = cards[0].name, second = cards[1].name;

        // A right click on the first card's name freezes it. The redraw then keeps it in slot 0
        // and replaces the second card.
        run.Do($"rclick {first}", "click RedrawCarouselButton", "wait 3");
        Assert.Equal(first, cards[0].name);
        Assert.True(Frozen(0));
        Assert.NotEqual(second, cards[1].name);
        // Card 2 is played so that the frozen card stays in the carousel through the end of the
        // turn.
        TurnRuleSteps.PlayCard(run, 2);
        run.Do("key Space", "wait 6");
        Assert.Equal(first, cards[0].name);
        run.AssertNoErrors();
    }
}

public class OfferRuleTests
{
    [Fact]
    public void OfferTiersPickAsTheirRulesSay()
    {
        var run = GameRun.Start().ToFirstTurn();
        Assert.Equal(4, TurnRuleSteps.Count(run.Screen(), @"Card - \w+ - Playable"));
        string screen = run.Do("click RedrawCarouselButton", "wait 3", "screen");
        // After the redraw, the sorted tiers read Good, Playable and two Rng, against four
        // Playable at the first turn.
        Assert.Equal("Good,Playable,Rng,Rng", string.Join(",", Regex.Matches(screen, @"Card - \w+ - (\w+)").Select(m => m.Groups[1].Value).OrderBy(t => t)));

        var picker = CardOfferPicker.Instance;
        var map = MapManager.Instance;
        int all = BuildingDatabase.Instance.buildings.Count(b => b != null);
        // Asking for five more cards than the database holds, all Rng, yields each building
        // exactly once.
        var every = picker.GenerateOfferWithTiers(all + 5, Enumerable.Repeat(CardOfferTier.Rng, all).ToList());
        Assert.Equal(all, every.Select(c => c.data).Distinct().Count());
        var placeable = every.Where(c => map.HasAnyValidPlacement(c.data)).Select(c => c.score).OrderByDescending(s => s).ToList();
        // The Good floor is the score at the goodTopPercent cut of the placeable scores, sorted
        // high to low: 10 placeable at 0.3 give ceil(3) - 1 = index 2, the third best.
        int goodFloor = placeable[Mathf.CeilToInt(placeable.Count * picker.goodTopPercent) - 1];

        // Three tiers are given for four cards. The test expects the Safe request and the unlisted
        // fourth card both to come back as Rng, on four different buildings.
        var offer = picker.GenerateOfferWithTiers(4, new List<CardOfferTier> { CardOfferTier.Good, CardOfferTier.Safe, CardOfferTier.Playable });
        Assert.Equal(4, offer.Select(c => c.data).Distinct().Count());
        Assert.Equal("Good,Playable,Rng,Rng", string.Join(",", offer.Select(c => c.tier).OrderBy(t => t)));
        Assert.True(offer.Where(c => c.tier != CardOfferTier.Rng).All(c => map.HasAnyValidPlacement(c.data)));
        Assert.True(offer.Single(c => c.tier == CardOfferTier.Good).score >= goodFloor);
        Assert.Empty(picker.GenerateOfferWithTiers(0));

        // With rngCanIncludeNotPlaceable off, asking for as many Rng cards as there are placeable
        // buildings returns only placeable ones.
        picker.rngCanIncludeNotPlaceable = false;
        var rng = picker.GenerateOfferWithTiers(placeable.Count, Enumerable.Repeat(CardOfferTier.Rng, placeable.Count).ToList());
        Assert.True(rng.All(c => map.HasAnyValidPlacement(c.data)));
        run.AssertNoErrors();
    }
}

public class DecreeCapRuleTests
{
    /// <summary>
    /// Adds unowned decrees with ids below IllegalAging, in GetUnownedArtifacts order, until the
    /// owned count reaches count. Decrees already owned count toward it, and the check before each
    /// add stops at exactly count when enough exist.
    /// </summary>
    private static void Own(int count)
    {
        var am = ArtifactManager.Instance;
        foreach (var a in am.GetUnownedArtifacts().Where(a => a.id < ArtifactId.IllegalAging))
        {
            if (am.OwnedArtifacts.Count >= count) break;
            am.AddArtifact(a);
        }
    }

    [Fact]
    public void AtTheCapOneDecreeIsDroppedForTheNew()
    {
        var run = GameRun.Start().ToFirstTurn();
        var am = ArtifactManager.Instance;
        // Owning twelve meets the cap of 12, so the choice lists each owned decree for dropping
        // besides the four new ones.
        Own(12);
        TurnRuleSteps.RunCoroutine(run, ArtifactChoiceManager.Instance.ShowAndWait(), 2);
        var drop = TurnRuleSteps.Choices(true);
        var take = TurnRuleSteps.Choices(false);
        Assert.Equal(12, drop.Count);
        Assert.Equal(4, take.Count);
        // Picking a new decree alone leaves Confirm disabled until a decree to drop is picked too.
        ArtifactChoiceManager.Instance.OnChoiceClicked(take[0]);
        Assert.Contains("DecreeOkButton [button, disabled", run.Screen());
        ArtifactChoiceManager.Instance.OnChoiceClicked(drop[3]);
        run.Do("click DecreeOkButton", "wait 2");
        Assert.Equal(12, am.OwnedArtifacts.Count);
        Assert.Contains(take[0].Data, am.OwnedArtifacts);
        Assert.DoesNotContain(drop[3].Data, am.OwnedArtifacts);
        Assert.Contains("DecreeCountText \"12/12\"", run.Screen());
        run.AssertNoErrors();
    }

    [Fact]
    public void CapPlusTwoLetsTwoMoreInBeforeDropping()
    {
        var run = GameRun.Start().ToFirstTurn();
        ArtifactManager.Instance.TryAddArtifactById(ArtifactId.ArtifactCapPlus2);
        // ArtifactCapPlus2 is one of the twelve owned and lifts the cap to 14, so no drop choices
        // appear.
        Own(12);
        Assert.Equal(14, ArtifactManager.Instance.CurrentArtifactCap);
        TurnRuleSteps.RunCoroutine(run, ArtifactChoiceManager.Instance.ShowAndWait(), 2);
        Assert.Empty(TurnRuleSteps.Choices(true));
        run.Do("click DecreeSkip", "wait 1");
        run.AssertNoErrors();
    }

    [Fact]
    public void ExtraChoiceForThreeChoicesAndRandomPicks()
    {
        var run = GameRun.Start().ToFirstTurn();
        var rt = ArtifactRuntimeManager.Instance;
        ArtifactManager.Instance.TryAddArtifactById(ArtifactId.Next3ArtifactGainsPlus1Choice);
        var offered = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            TurnRuleSteps.RunCoroutine(run, ArtifactChoiceManager.Instance.ShowAndWait(), 2);
            offered.Add(TurnRuleSteps.Choices(false).Count);
            run.Do("click DecreeSkip", "wait 1");
        }
        // The first three choices each offer one extra decree, 5 in all, and the fourth is back to
        // 4.
        Assert.Equal(new[] { 5, 5, 5, 4 }, offered);

        // After GainHouseRandomArtifacts the next choice is random: no card is clickable and
        // NextDecreeRandomText is shown. Confirm adds one decree, and one pick remains.
        ArtifactManager.Instance.TryAddArtifactById(ArtifactId.GainHouseRandomArtifacts);
        run.Do("wait 2");
        int owned = ArtifactManager.Instance.OwnedArtifacts.Count;
        TurnRuleSteps.RunCoroutine(run, ArtifactChoiceManager.Instance.ShowAndWait(), 2);
        Assert.True(TurnRuleSteps.Choices(false).All(c => !c.clickable));
        Assert.Contains("NextDecreeRandomText", run.Screen());
        run.Do("click DecreeOkButton", "wait 2");
        Assert.Equal(owned + 1, ArtifactManager.Instance.OwnedArtifacts.Count);
        Assert.Equal(1, rt.RandomArtifactPicksRemaining);
        run.AssertNoErrors();
    }
}

public class SaveRuleTests
{
    [Fact]
    public void AutosaveRoundTripsAndBadFilesLoadNothing()
    {
        var run = GameRun.Start().ToFirstTurn();
        Assert.False(SaveManager.TryLoad(out _));
        TurnRuleSteps.PlayCard(run);
        GameManager.Instance.Gold = 42;
        GameManager.Instance.TrySpendMana(30);
        run.Do("key Space", "wait 6");
        Assert.True(SaveManager.TryLoad(out var save));
        // The autosave holds year 1, turn index 1, gold 42, and mana 100 - 30 = 70 out of 100.
        Assert.Equal((1, 1, 42, 70, 100), (save.year, save.currentNumberTurn, save.gold, save.currentMana, save.maxMana));

        SaveManager.Save(new SaveData { year = 3, currentNumberTurn = 5, gold = 7, currentMana = 60, maxMana = 100 });
        Assert.True(SaveManager.TryLoad(out save));
        Assert.Equal((3, 5, 7), (save.year, save.currentNumberTurn, save.gold));

        // Text that is not JSON fails to load, and a resumed start over that file begins at year
        // 1.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "autosave.json"), "{ not json");
        Assert.False(SaveManager.TryLoad(out _));
        run = GameRun.Start(resume: true, keepData: true).ToFirstTurn();
        Assert.Contains("YearText \"Year 1/ 7\"", run.Screen());
        SaveManager.Delete();
        Assert.False(SaveManager.Exists() || SaveManager.TryLoad(out _));
        run.AssertNoErrors();
    }
}
