using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class NewRunTests
{
    [Fact]
    public void NewRunShowsHelpMapBeginYearCardsAndFirstDecree()
    {
        var run = GameRun.Start();
        var screen = run.Screen();
        Assert.Contains("HelpCloseButton", screen);
        // Each map cell is listed as "(x, y) Type ..." at the start of its own line, so Multiline
        // anchors one match per cell.
        var cells = Regex.Matches(screen, @"^\s*\(-?\d+, -?\d+\) (\w+)", RegexOptions.Multiline);
        // Seed 1 gives 19 cells, and only the four named in the PlaySteps note are not prairie.
        Assert.Equal(19, cells.Count);
        Assert.Equal(4, cells.Count(m => m.Groups[1].Value != "Prairie"));

        screen = run.Do("click HelpClose", "wait 3", "screen");
        Assert.Contains("\"Year 1 / 7\"", screen);
        Assert.Contains("100 gold", screen);

        screen = run.Do("click BeginYearContinue", "wait 6", "screen");
        Assert.Equal(4, Regex.Matches(screen, @"Card - \w+ - \w+").Count);
        Assert.Contains("\"House\"", screen);
        Assert.Equal(4, Regex.Matches(screen, @"DecreeChoice\(Clone\)").Count);
        Assert.Contains("Reroll (2)", screen);
        run.AssertNoErrors();
    }
}

// Shared steps of the tests below (seed 1: the map has water at (1, 2), a crop field at (-1, 1), forest at
// (2, 0) and underwater at (-1, -1); the first offer is clockworks, sawmill, well, wheat farm and a house).
internal static class PlaySteps
{
    /// <summary>
    /// The house is read from its own field, apart from the buildings list, so it needs this
    /// branch.
    /// </summary>
    public static BuildingData Data(string name) =>
        name == "house" ? BuildingDatabase.Instance.house : BuildingDatabase.Instance.buildings.First(b => b.buildingName == name);

    /// <summary>
    /// Map cells sit on the z = 0 plane, so a cell position is keyed with z set to 0.
    /// </summary>
    public static TileNode Node(int x, int y) => MapManager.Instance.graph[new UnityEngine.Vector3Int(x, y, 0)];

    /// <summary>
    /// Counts every listed cell, whatever its type or state, by matching only the coordinate
    /// prefix.
    /// </summary>
    public static int CellCount(string screen) => Regex.Matches(screen, @"^\s*\(-?\d+, -?\d+\) ", RegexOptions.Multiline).Count;

    /// <summary>Plays, as a player would (number key, then a cell), the first offered card that has a valid cell.</summary>
    public static void PlayAnyCard(GameRun run)
    {
        var cards = CarouselManager.Instance.carouselCards;
        for (int i = 0; i < cards.Count; i++)
        {
            // Number keys are 1-based while carousel slots are 0-based, so slot i is played with
            // key Alpha{i + 1}.
            var data = cards[i].Card.GetBuildingData();
            // Cards with no valid cell are skipped, so a run whose offer starts with an
            // unplaceable card still finds a play.
            var cell = MapManager.Instance.graph.Values.Where(n => MapManager.Instance.CanPlaceHere(data, n))
                .OrderBy(n => n.position.sqrMagnitude).FirstOrDefault();     // nearest the centre: on screen
            if (cell == null) continue;
            run.Do($"key Alpha{i + 1}", $"tile {cell.cellPosition.x} {cell.cellPosition.y}");
            // Checks that the clicks really built something, with the building name as the failure
            // message.
            Assert.True(TurnManager.Instance.BuildingConstructedThisTurn, data.buildingName);
            return;
        }
        Assert.Fail("no offered card can be played");
    }
}

public class TutorialTests
{
    [Fact]
    public void TutorialRunsItsMapDialogsScriptedOffersAndLockedCellsToTheEnd()
    {
        var run = GameRun.Start(tutorial: true);
        var screen = run.Screen();
        Assert.Equal(19, PlaySteps.CellCount(screen));
        // The tutorial map is fixed, so exact cells can be asserted without a seed.
        Assert.Equal("(1, 0) Water Idle", GameRun.Cell(screen, 1, 0));
        Assert.Equal("(-2, 0) Mountain Idle", GameRun.Cell(screen, -2, 0));

        screen = run.Do("click HelpClose", "wait 3", "screen");
        Assert.Contains("DialogOkButton", screen);
        Assert.DoesNotContain("BeginYearContinue", screen);

        // Turn 1: the scripted offer, only the fishery can be taken, and only (0, 0) takes it
        screen = run.Do("click DialogOk", "wait 8", "click DecreeChoice", "wait 2", "key Alpha1", "key Alpha3", "tile 1 1", "screen");
        // The scripted first offer, in slot order, so key Alpha3 below selects the fishery.
        Assert.Equal(new[] { "carrot_farm", "woodcutter", "fishery", "well" },
            Regex.Matches(screen, @"Card - (\w+) -").Select(m => m.Groups[1].Value));
        Assert.Contains("Card - carrot_farm - Playable [clickable, blocked]", screen);
        Assert.Equal("(0, 0) Prairie Idle", GameRun.Cell(screen, 0, 0));
        // (1, 1) is dimmed because the tutorial locks every cell but (0, 0), so the "tile 1 1"
        // click above builds nothing.
        Assert.Equal("(1, 1) Prairie Idle dim", GameRun.Cell(screen, 1, 1));
        // Alpha5 is the house card, which sits past the four carousel slots.
        screen = run.Do("tile 0 0", "key Alpha5", "tile 0 -1", "key Space", "wait 5", "screen");
        Assert.Equal("(0, 0) Prairie Idle fishery", GameRun.Cell(screen, 0, 0));
        Assert.Equal("(0, -1) Prairie Idle house", GameRun.Cell(screen, 0, -1));
        // 10 gold of the 100 tax after one turn, paid by the house.
        Assert.Contains("GoldText \"10 / 100\"", screen);
        Assert.Contains("Card - smokehouse - Playable [clickable]", screen);

        // Turn 2: the smokehouse, the fishery rerouted to it, then the reward turn offers the two scripted decrees
        screen = run.Do("key Alpha1", "tile -1 -1", "tile 0 0", "key Space", "wait 5", "screen");
        // The "tile 0 0" click after the smokehouse clicks the fishery, which reroutes its output
        // (see ChainTests).
        Assert.Equal("(-1, -1) Prairie Idle smokehouse", GameRun.Cell(screen, -1, -1));
        Assert.Equal(2, Regex.Matches(screen, @"DecreeChoice\(Clone\)").Count);

        // Turn 3: decree, hover the house, freeze the miller, make (1, -2) a crop field, build the wheat farm there
        run.Do("click DecreeChoice", "click DecreeOk", "wait 4", "point 0 -1", "wait 1", "rclick miller",
            "click RerollTileButton", "tile 1 -2", "click TileTypeButton", "wait 1", "key Alpha3", "tile 1 -2", "key Space", "wait 5");
        // Turn 4: the frozen miller on (0, -2), then the closing dialog
        screen = run.Do("key Alpha4", "tile 0 -2", "key Space", "wait 5", "screen");
        // The tile reroll turned (1, -2) into a crop field, which the wheat farm needs.
        Assert.Equal("(1, -2) CropField Idle wheat_farm", GameRun.Cell(screen, 1, -2));
        Assert.Equal("(0, -2) Prairie Idle miller", GameRun.Cell(screen, 0, -2));
        Assert.Contains("DialogOkButton", screen);
        Assert.True(TutorialFlowManager.Instance.IsActive);
        run.Do("click DialogOk", "wait 1");
        Assert.False(TutorialFlowManager.Instance.IsActive);
        // Ending the tutorial clears the lock, leaving no cell singled out.
        Assert.Null(MapManager.Instance.TutorialLockedCell);
        run.AssertNoErrors();
    }
}

public class ContinueTests
{
    [Fact]
    public void ContinueRestoresYearTurnGoldAndManaFromTheAutosave()
    {
        var run = GameRun.Start().ToFirstTurn();
        // Builds the well and the house beside it, then Q spends 15 mana (100 to 85).
        run.Do("key Alpha3", "tile 0 0", "key Alpha5", "tile 1 0", "key Q");
        TurnManager.Instance.year = 3;                  // a run in its third year (tax 170)
        run.Do("key Space", "wait 5");

        // keepData keeps the autosave that the previous run wrote when its turn ended.
        run = GameRun.Start(resume: true, keepData: true);
        var screen = run.Do("click HelpClose", "wait 8", "screen");
        Assert.Contains("YearText \"Year 3/ 7\"", screen);
        Assert.Contains("GoldText \"10 / 170\"", screen);
        Assert.Contains("ManaText \"85/100\"", screen);
        // The autosave was written after turn 0 ended, so play resumes on turn 1.
        Assert.Equal(1, TurnManager.Instance.currentNumberTurn);
        Assert.Equal(4, Regex.Matches(screen, @"Card - \w+ - \w+").Count);
        run.AssertNoErrors();
    }
}

public class SelectCardTests
{
    [Fact]
    public void SelectingACardShowsPreviewValidCellsDetailsAndChain()
    {
        var run = GameRun.Start().ToFirstTurn();
        var screen = run.Do("click Card - wheat_farm", "screen");
        Assert.True(CarouselManager.Instance.mousePreviewBuilding.activeSelf);
        // Slot 3 is the wheat farm, the fourth card of the seed-1 offer.
        Assert.Same(CarouselManager.Instance.carouselCards[3], MapClickHandler.Instance.cardSelected);
        Assert.Equal("(-1, 1) CropField Idle", GameRun.Cell(screen, -1, 1));
        // 18 of 19 cells are dimmed: only the crop field at (-1, 1) takes a wheat farm.
        Assert.Equal(18, Regex.Matches(screen, @"^\s*\(.*\) .* dim$", RegexOptions.Multiline).Count);
        Assert.Contains("CardTitle \"Wheat Farm\"", screen);
        Assert.Contains("ChainMainNode [hover] sprite CropField", screen);

        // By its number key: the sawmill takes every prairie; its chain is wood -> planks
        screen = run.Do("key Alpha2", "screen");
        Assert.Contains("CardTitle \"Sawmill\"", screen);
        Assert.Equal("(0, 0) Prairie Idle", GameRun.Cell(screen, 0, 0));
        Assert.Equal("(-1, 1) CropField Idle dim", GameRun.Cell(screen, -1, 1));
        Assert.Equal("(1, 2) Water Idle dim", GameRun.Cell(screen, 1, 2));
        Assert.Matches(@"ChainNodeUp1Button[^\n]*\n[^\n]*Text ""Wood""", screen);
        Assert.Matches(@"ChainNodeDown1Button[^\n]*\n[^\n]*\n[^\n]*Text ""Planks""", screen);

        // The chain viewer follows planks: made by the sawmill, used by the aging cellar and the clockworks
        screen = run.Do("click ChainNodeDown1Button", "screen");
        Assert.Matches(@"ChainNodeUp1Button[^\n]*\n[^\n]*Text ""Sawmill""", screen);
        Assert.Contains("Text \"Aging Cellar\"", screen);
        Assert.Contains("Text \"Clockworks\"", screen);
        run.AssertNoErrors();
    }
}

public class BuildTests
{
    [Fact]
    public void BuildFollowsPlacementRulesExploresAndTakesOneCarouselCardATurn()
    {
        var run = GameRun.Start().ToFirstTurn();
        var screen = run.Do("key Alpha4", "tile 0 2", "screen");        // a wheat farm needs a crop field
        Assert.Equal("(0, 2) Prairie Idle dim", GameRun.Cell(screen, 0, 2));
        Assert.False(TurnManager.Instance.BuildingConstructedThisTurn);

        screen = run.Do("key Alpha3", "tile 0 2", "screen");            // the well on the edge explores the ring
        Assert.Equal("(0, 2) Prairie Idle well", GameRun.Cell(screen, 0, 2));
        // The well on (0, 2) revealed two new cells, taking the map from 19 to 21.
        Assert.Equal(21, PlaySteps.CellCount(screen));
        Assert.NotNull(GameRun.Cell(screen, -1, 3));
        Assert.NotNull(GameRun.Cell(screen, 0, 3));
        Assert.True(TurnManager.Instance.BuildingConstructedThisTurn);
        Assert.True(CarouselManager.Instance.carouselCards[2].isOffscreen);     // the well leaves the carousel

        screen = run.Do("key Alpha2", "tile 0 1", "screen");            // a second carousel card is refused
        Assert.Contains("already played a card this turn", screen);
        Assert.Equal("(0, 1) Prairie Idle", GameRun.Cell(screen, 0, 1));

        screen = run.Do("key Alpha5", "tile 1 -2", "screen");           // once a building stands, next to one
        Assert.Equal("(1, -2) Prairie Idle dim", GameRun.Cell(screen, 1, -2));
        // The house card is the fifth card and is exempt from the one-card-a-turn rule, but it
        // must stand next to a building, as (0, 1) does.
        screen = run.Do("tile 0 1", "screen");                          // the house card is used up
        Assert.Equal("(0, 1) Prairie Idle house", GameRun.Cell(screen, 0, 1));
        Assert.DoesNotContain("Card(Clone)", screen);

        // The neighbour type: a fishery needs water beside it
        Assert.True(MapManager.Instance.CanPlaceHere(PlaySteps.Data("fishery"), PlaySteps.Node(1, 1)));
        Assert.False(MapManager.Instance.CanPlaceHere(PlaySteps.Data("fishery"), PlaySteps.Node(0, 0)));
        run.AssertNoErrors();
    }
}

public class ChainTests
{
    /// <summary>
    /// Builds straight through the map manager, skipping the clicks and the one-card-a-turn check.
    /// </summary>
    private static void Build(string name, int x, int y) =>
        Assert.True(MapManager.Instance.TryToBuildBuilding(PlaySteps.Data(name), new UnityEngine.Vector3Int(x, y, 0)), name);

    /// <summary>
    /// GetComponentsInChildren(true) also returns inactive children, so the dot is found even while
    /// hidden.
    /// </summary>
    private static UnityEngine.Color Dot(int x, int y) =>
        PlaySteps.Node(x, y).buildingGameObject.GetComponentsInChildren<UnityEngine.SpriteRenderer>(true)
            .First(s => s.name == "OutputDot1").color;

    [Fact]
    public void ProducersBindAConsumerFeedItAndCycleOnClick()
    {
        var run = GameRun.Start().ToFirstTurn();
        Build("fishery", 0, 2);             // beside the water
        Build("house", 0, 1);               // the fishery binds the house
        Build("smokehouse", -1, 2);         // beside the fishery only: a better target, not fed yet

        var screen = run.Do("point 0 2", "screen");
        Assert.Contains("Fishery | Production: active | Outputs: 1/1", screen);
        Assert.Contains("click the building to change where it goes", screen);
        // Yellow means the fishery feeds the house it bound first.
        Assert.Equal(UnityEngine.Color.yellow, Dot(0, 2));
        screen = run.Do("point -1 2", "screen");
        Assert.Contains("Smokehouse | Production: inactive", screen);

        // Clicking the fishery sends its fish to the smokehouse, which now produces
        screen = run.Do("tile 0 2", "point -1 2", "screen");
        Assert.Contains("Smokehouse | Production: active", screen);
        // Green after the click: the output now goes to the smokehouse.
        Assert.Equal(UnityEngine.Color.green, Dot(0, 2));
        // Rerouting moves the fish away, leaving the house with no active provider.
        Assert.False(PlaySteps.Node(0, 1).buildingGameObject.GetComponent<HouseBuilding>().HasActiveProviders());
        run.AssertNoErrors();
    }

    [Fact]
    public void AChainAnimationReplayedMidwayLeavesSizeAndColourAsTheyWere()
    {
        var run = GameRun.Start().ToFirstTurn();
        Build("fishery", 0, 2);
        Build("house", 0, 1);               // the chain plays: the fishery, then the house
        var sprite = PlaySteps.Node(0, 1).buildingGameObject.GetComponent<HouseBuilding>().spriteRenderer;
        var scale = sprite.transform.localScale;
        var colour = sprite.color;
        run.Do("wait 0.5");                 // a second later: the house mid-punch and mid-flash
        Build("well", 0, 0);                // a second branch replays the house
        run.Do("wait 5");
        // A replay started mid-punch must end at the size and colour from before the first play,
        // not at the mid-animation values.
        Assert.Equal(scale, sprite.transform.localScale);
        Assert.Equal(colour, sprite.color);
        run.AssertNoErrors();
    }
}

public class EndTurnTests
{
    [Fact]
    public void EndTurnNeedsACardPaysHousesRerollsUnfrozenCardsAndSaves()
    {
        var run = GameRun.Start().ToFirstTurn();
        var screen = run.Do("key Space", "screen");
        Assert.Contains("Play a card before ending the turn.", screen);
        Assert.Equal(0, TurnManager.Instance.currentNumberTurn);

        // Builds the well and the house beside it, then freezes the clockworks, which is slot 0.
        run.Do("key Alpha3", "tile 0 0", "key Alpha5", "tile 1 0", "rclick Card - clockworks");
        var cards = CarouselManager.Instance.carouselCards.Select(c => c.Card).ToList();
        screen = run.Do("click EndTurnButton", "wait 5", "screen");
        Assert.Contains("GoldText \"10 / 100\"", screen);           // the house fed by the well
        Assert.Equal(1, TurnManager.Instance.currentNumberTurn);
        var now = CarouselManager.Instance.carouselCards.Select(c => c.Card).ToList();
        Assert.Same(cards[0], now[0]);                              // the frozen card stays
        // The three unfrozen slots get new cards at the turn end.
        Assert.All(Enumerable.Range(1, 3), i => Assert.NotSame(cards[i], now[i]));
        string save = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "autosave.json");
        Assert.Contains("\"currentNumberTurn\": 1", System.IO.File.ReadAllText(save));

        // The second turn is a reward turn: ending it opens the decree choice
        PlaySteps.PlayAnyCard(run);
        screen = run.Do("key Space", "wait 5", "screen");
        Assert.Contains("DecreeChoiceTitle", screen);
        run.AssertNoErrors();
    }
}

public class YearEndTests
{
    /// <summary>Plays every turn of the year up to the tax turn, taking the first decree on the reward turn.</summary>
    private static void PlayToTaxTurn(GameRun run)
    {
        // Loops until the current turn is the tax turn, then plays a card there without ending it.
        while (TurnManager.Instance.turns[TurnManager.Instance.currentNumberTurn] != TurnType.Taxes)
        {
            PlaySteps.PlayAnyCard(run);
            // Read before Space, because ending the turn advances currentNumberTurn and the decree
            // choice belongs to the turn just ended.
            bool reward = TurnManager.Instance.turns[TurnManager.Instance.currentNumberTurn] == TurnType.Reward;
            run.Do("key Space", "wait 5");
            if (reward) run.Do("click DecreeChoice", "click DecreeOk", "wait 4");
        }
        PlaySteps.PlayAnyCard(run);
    }

    [Fact]
    public void AWonYearScoresAndStartsTheNextALostOneRestarts()
    {
        var run = GameRun.Start().ToFirstTurn();
        run.Do("key Q", "wait 3");                                      // mana spent: 85
        PlayToTaxTurn(run);
        GameManager.Instance.Gold = 150;                                // the tax of 100 is paid
        var screen = run.Do("key Space", "wait 5", "screen");
        // Index 7 holds the tax turn, so a year has eight turns.
        Assert.Equal(TurnType.Taxes, TurnManager.Instance.turns[7]);
        Assert.Contains("Well done", screen);
        int score = ScoreManager.Instance.actualScore;
        // The year score is at least the 150 gold here; the best score is saved to PlayerPrefs.
        Assert.True(score >= 150, screen);
        Assert.Equal(score, UnityEngine.PlayerPrefs.GetInt("BestScore"));
        Assert.Contains($"\"{score}\"", screen);

        screen = run.Do("click EndYearContinue", "wait 3", "screen");
        Assert.Contains("130 gold", screen);                           // the begin-year panel of year 2
        screen = run.Do("click BeginYearContinue", "wait 6", "screen");
        Assert.Contains("YearText \"Year 2/ 7\"", screen);
        Assert.Contains("GoldText \"0 / 130\"", screen);
        Assert.Contains("ManaText \"100/100\"", screen);
        Assert.Contains("Card(Clone)", screen);                        // a new house card
        Assert.Equal(0, TurnManager.Instance.currentNumberTurn);

        // Year 2's tax turn without the gold: the run is lost and restarts at year 1
        TurnManager.Instance.currentNumberTurn = TurnManager.Instance.turns.Count - 1;
        // The jump to the last turn makes this the tax turn; gold is 0 from the start of year 2,
        // short of the 130 tax.
        PlaySteps.PlayAnyCard(run);
        screen = run.Do("key Space", "wait 5", "screen");
        Assert.Contains("You lose", screen);
        screen = run.Do("click EndYearContinue", "wait 1", "screen");
        Assert.Contains("HelpCloseButton", screen);
        Assert.Equal(1, TurnManager.Instance.year);
        Assert.Equal(0, ScoreManager.Instance.actualScore);
        run.AssertNoErrors();
    }
}

public class FreezeTests
{
    private static CardBase.CardState[] States() =>
        CarouselManager.Instance.carouselCards.Select(c => c.Card.cardState).ToArray();

    [Fact]
    public void RightClickFreezesOneCardAtATimeUnlessADecreeForbidsIt()
    {
        var run = GameRun.Start().ToFirstTurn();
        var idle = CardBase.CardState.idle;
        var frozen = CardBase.CardState.frozen;
        run.Do("rclick Card - sawmill");
        // Freezing one card leaves the other three idle.
        Assert.Equal(new[] { idle, frozen, idle, idle }, States());
        run.Do("rclick Card - well");
        // Freezing a second card thaws the first, so only one card is frozen at a time.
        Assert.Equal(new[] { idle, idle, frozen, idle }, States());
        run.Do("rclick Card - well");
        // Right-clicking the frozen card again thaws it.
        Assert.Equal(new[] { idle, idle, idle, idle }, States());

        // A frozen card that is played leaves its freeze: its slot is redrawn at the next turn
        run.Do("rclick Card - sawmill");
        TurnRuleSteps.PlayCard(run, 1);
        run.Do("key Space", "wait 6");
        TurnRuleSteps.PlayCard(run, 2);
        run.Do("key Space", "wait 6", "click DecreeChoice", "click DecreeOkButton", "wait 6");
        Assert.Equal(new[] { idle, idle, idle, idle }, States());
        // The played card's slot was refilled, so no card is left off screen.
        Assert.DoesNotContain(CarouselManager.Instance.carouselCards, c => c.isOffscreen);
        run.Do("rclick Card - well");
        Assert.Equal(new[] { frozen, idle, idle, idle }, States());

        // Once this decree is owned, right-click freezes nothing and shows a message instead.
        Assert.True(ArtifactManager.Instance.TryAddArtifactById(ArtifactId.FreeRerollNoFreeze));
        var screen = run.Do("rclick Card - tavern", "screen");
        Assert.Contains("A decree forbids freezing cards.", screen);
        Assert.Equal(new[] { idle, idle, idle, idle }, States());
        run.AssertNoErrors();
    }
}
