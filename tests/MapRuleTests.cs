// Rules the map rests on (placement, exploration, production chains, tile states, house gold, decree
// context), checked on the running scene through the game's own classes. Seed 1's map: Forest (2, 0),
// Water (1, 2), CropField (-1, 1), UnderWater (-1, -1), the other 15 cells Prairie.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

internal static class MapRuleSteps
{
    /// <summary>Seed 1 at its first turn, the first decree dropped again so that no decree is owned.</summary>
    public static GameRun Fresh()
    {
        var run = GameRun.Start().ToFirstTurn();
        // A copy is iterated because RemoveArtifact changes the owned collection being walked.
        foreach (var a in ArtifactManager.Instance.OwnedArtifacts.ToList()) ArtifactManager.Instance.RemoveArtifact(a);
        // Every cell used in the tests below assumes this map, so a changed generator fails here
        // first.
        Assert.Equal(TileType.Forest, Node(2, 0).tileType);
        return run;
    }

    public static Vector3Int Cell(int x, int y) => new Vector3Int(x, y, 0);
    public static TileNode Node(int x, int y) => MapManager.Instance.graph[Cell(x, y)];
    public static BuildingData Data(string name) =>
        name == "house" ? BuildingDatabase.Instance.house : BuildingDatabase.Instance.buildings.First(b => b.buildingName == name);
    public static bool CanPlace(string name, int x, int y) => MapManager.Instance.CanPlaceHere(Data(name), Node(x, y));
    public static bool TryBuild(string name, int x, int y) => MapManager.Instance.TryToBuildBuilding(Data(name), Cell(x, y));

    public static T Build<T>(string name, int x, int y) where T : BuildingBase
    {
        Assert.True(TryBuild(name, x, y), $"{name} on ({x}, {y})");
        return Node(x, y).buildingGameObject.GetComponent<T>();
    }

    public static void Decree(ArtifactId id) => Assert.True(ArtifactManager.Instance.TryAddArtifactById(id), id.ToString());
    public static void Drop(ArtifactId id) =>
        ArtifactManager.Instance.RemoveArtifact(ArtifactManager.Instance.OwnedArtifacts.First(a => a.id == id));
    public static int Cursed() => MapManager.Instance.graph.Values.Count(n => n.state == TileState.Cursed);
    /// <summary>
    /// Only the first output resource's gold is read.
    /// </summary>
    public static int Gold(string building) => Data(building).outputResources[0].goldGain;
    public static int Income(HouseBuilding house) => house.ComputeGoldBreakdown().finalGoldIncome;
    public static HashSet<Vector3Int> Neighbours(int x, int y) =>
        Node(x, y).neighbors.Select(n => Vector3Int.RoundToInt(n.cellPosition)).ToHashSet();
}

public class PlacementRuleTests
{
    [Fact]
    public void TileTypeNeighbourTypeAdjacencyAndRowParity()
    {
        var run = MapRuleSteps.Fresh();
        // Neighbours by row parity: even row 0, odd row -1 (negative), as HexGridUtility gives them
        Assert.Equal(new[] { (1, 0), (0, 1), (-1, 1), (-1, 0), (-1, -1), (0, -1) }.Select(p => MapRuleSteps.Cell(p.Item1, p.Item2)).ToHashSet(),
            MapRuleSteps.Neighbours(0, 0));
        // On the odd row the diagonal neighbours are x and x + 1. On even row 0 above they are x -
        // 1 and x.
        Assert.Equal(new[] { (1, -1), (1, 0), (0, 0), (-1, -1), (0, -2), (1, -2) }.Select(p => MapRuleSteps.Cell(p.Item1, p.Item2)).ToHashSet(),
            MapRuleSteps.Neighbours(0, -1));

        // The woodcutter stands on Prairie next to Forest (2, 0): odd rows 1 and -1 see it diagonally, (0, 0) does not
        Assert.True(MapRuleSteps.CanPlace("woodcutter", 1, 1));
        Assert.True(MapRuleSteps.CanPlace("woodcutter", 1, -1));
        Assert.False(MapRuleSteps.CanPlace("woodcutter", 0, 0));
        Assert.False(MapRuleSteps.CanPlace("woodcutter", 2, 0));     // on the forest itself
        Assert.False(MapRuleSteps.CanPlace("house", 1, 2));          // a house not on water
        // TryBuild refuses where CanPlace does and leaves the cell empty.
        Assert.False(MapRuleSteps.TryBuild("woodcutter", 0, 0));
        Assert.Null(MapRuleSteps.Node(0, 0).buildingGameObject);

        // Free placement before the first building, next to a building after
        Assert.True(MapRuleSteps.CanPlace("sawmill", -2, -1));
        MapRuleSteps.Build<ResourceBuilding>("woodcutter", 1, 0);
        Assert.False(MapRuleSteps.CanPlace("sawmill", -2, -1));
        Assert.False(MapRuleSteps.TryBuild("sawmill", -2, -1));
        // (0, 0) is next to the woodcutter on (1, 0).
        Assert.True(MapRuleSteps.CanPlace("sawmill", 0, 0));
        Assert.False(MapRuleSteps.TryBuild("sawmill", 1, 0));        // occupied
        // A cell outside the graph makes TryBuild return false rather than throw.
        Assert.False(MapRuleSteps.TryBuild("sawmill", 9, 9));        // no such cell
        // A screen line reads "(x, y) tile state building".
        Assert.Contains("(1, 0) Prairie Idle woodcutter", run.Screen());
        run.AssertNoErrors();
    }

    [Fact]
    public void TutorialLockAndIgnoreRulesDecreeCursingOneNeighbour()
    {
        var run = MapRuleSteps.Fresh();
        // While set, only this cell accepts a building, even if another placement is valid.
        MapManager.Instance.TutorialLockedCell = MapRuleSteps.Cell(0, 0);
        Assert.False(MapRuleSteps.TryBuild("sawmill", -1, 0));       // valid, but not the locked cell
        MapRuleSteps.Build<ResourceBuilding>("sawmill", 0, 0);
        // Cleared so that the builds below are not held to the locked cell.
        MapManager.Instance.TutorialLockedCell = null;

        // Without the decree a broken rule refuses; with it the building stands and one neighbour is cursed
        Assert.False(MapRuleSteps.TryBuild("woodcutter", -1, 0));
        MapRuleSteps.Decree(ArtifactId.IgnorePlacementRules);
        MapRuleSteps.Build<ResourceBuilding>("woodcutter", -1, 0);   // no forest around
        // One cell, as DecreeContextRuleTests finds cursedTilesOnInvalidPlacement to be 1.
        Assert.Equal(1, MapRuleSteps.Node(-1, 0).neighbors.Count(n => n.state == TileState.Cursed));
        Assert.Equal(1, MapRuleSteps.Cursed());
        // (1, 0) is next to Forest (2, 0) and to the sawmill on (0, 0).
        MapRuleSteps.Build<ResourceBuilding>("woodcutter", 1, 0);    // a valid placement curses nothing
        Assert.Equal(1, MapRuleSteps.Cursed());
        run.AssertNoErrors();
    }
}

public class ExplorationRuleTests
{
    [Fact]
    public void BuildRevealsRingUnlessBlockedAndDoubleRevealCursesEveryNth()
    {
        var run = MapRuleSteps.Fresh();
        var map = MapManager.Instance;
        MapRuleSteps.Build<ResourceBuilding>("sawmill", 1, -2);      // edge cell: 3 of its 6 neighbours are new
        // The 19 cells of the seed-1 map plus the 3 new ones.
        Assert.Equal(22, map.graph.Count);
        Assert.Equal(6, MapRuleSteps.Neighbours(1, -2).Count);
        // Only newly revealed tiles count.
        Assert.Equal(3, map.RevealedTilesThisYear);
        Assert.Contains("(1, -3) ", run.Screen());

        // Set by hand and cleared again after one build, so the builds that follow reveal
        // normally.
        TurnManager.Instance.explorationBlockedThisYear = true;
        MapRuleSteps.Build<ResourceBuilding>("sawmill", 0, -2);      // (-1, -3) would be new
        Assert.Equal(22, map.graph.Count);
        TurnManager.Instance.explorationBlockedThisYear = false;

        // 6 more tiles from the ring beyond, every 4th tile revealed in the run cursed (the 4th, 8th and 12th)
        MapRuleSteps.Decree(ArtifactId.ExplorationDoubleRevealButCursed);
        MapRuleSteps.Build<ResourceBuilding>("sawmill", -1, -2);     // 3 new around
        // 3 from the first build, 0 while blocked, then 3 + 6 bonus: 12 in the run.
        Assert.Equal(12, map.TotalRevealedTiles);
        // 22 + 3 + 6 = 31.
        Assert.Equal(31, map.graph.Count);
        Assert.Equal(3, MapRuleSteps.Cursed());
        run.AssertNoErrors();
    }

    [Fact]
    public void ExplorationDecreeLowersTheTaxPerTenTilesUpToItsCap()
    {
        var run = MapRuleSteps.Fresh();
        var map = MapManager.Instance;
        // Each edge cell below has 3 unrevealed neighbours
        void Explore(int x, int y) => map.ExploreAndGenerateMissingTilesAround(MapRuleSteps.Cell(x, y));
        Explore(1, -2);                                              // before the decree: does not count
        MapRuleSteps.Decree(ArtifactId.TaxReducingByExploration);    // -2% per 10 tiles, up to -20%
        Explore(-1, -2);
        Explore(-1, 2);
        Explore(1, 2);
        // This counts all 12 tiles of the year, including the 3 from before the decree. Only the 9
        // after it count towards the tax.
        Assert.Equal(12, map.RevealedTilesThisYear);
        Assert.Contains("GoldText \"0 / 100\"", run.Screen());   // 9 tiles
        Explore(2, 0);
        Assert.Contains("GoldText \"0 / 98\"", run.Screen());    // 12 tiles
        Explore(-2, 0);
        // 15 tiles since the decree still give one step of 10: 98.
        Assert.Equal(98, TurnManager.Instance.EffectiveTaxes);      // 15: the 2 left over count towards the next 10
        map.ExploreAndGenerateMissingTilesAround(MapRuleSteps.Cell(0, 0), 9);
        // However many tiles are added, the tax stops at 80, the -20% cap.
        Assert.Equal(80, TurnManager.Instance.EffectiveTaxes);
        run.AssertNoErrors();
    }
}

public class ProductionRuleTests
{
    [Fact]
    public void ProducersBindFeedAndCycleTheirConsumer()
    {
        var run = MapRuleSteps.Fresh();
        var woodcutter = MapRuleSteps.Build<ResourceBuilding>("woodcutter", 1, 0);
        Assert.True(woodcutter.isProducing);                          // no inputs: always producing
        var sawmill = MapRuleSteps.Build<ResourceBuilding>("sawmill", 1, 1);
        var house = MapRuleSteps.Build<HouseBuilding>("house", 0, 1);  // next to both
        Assert.True(woodcutter.ProvidesOutputTo(sawmill));
        Assert.False(woodcutter.ProvidesOutputTo(house));            // one consumer on a calm tile
        Assert.True(sawmill.isProducing);
        Assert.True(sawmill.ProvidesOutputTo(house));

        woodcutter.CycleBoundConsumer();                             // wood now goes to the house: the sawmill starves
        Assert.True(woodcutter.ProvidesOutputTo(house));
        Assert.False(sawmill.isProducing);
        Assert.False(sawmill.ProvidesOutputTo(house));
        // With the wood bound to the house, the house's level 1 gold is exactly the woodcutter's
        // output gold.
        Assert.Equal(MapRuleSteps.Gold("woodcutter"), house.ComputeGoldBreakdown().resourceLevel1Gold);
        woodcutter.CycleBoundConsumer();
        // With two candidate consumers, cycling twice returns the wood to the sawmill.
        Assert.True(sawmill.isProducing);

        // The aging cellar unfed makes nothing, unless Illegal Aging lets it work at -40%
        var cellar = MapRuleSteps.Build<ResourceBuilding>("aging_cellar", 0, 0);
        Assert.False(cellar.isProducing);
        MapRuleSteps.Decree(ArtifactId.IllegalAging);
        Assert.True(cellar.isProducing && cellar.ProvidesOutputTo(house));
        var line = house.ComputeGoldBreakdown().providerLines.Single(l => l.provider == "aging_cellar");
        // -40% is a factor 0.6, rounded to even: 5 gold would give 3.
        Assert.Equal(Mathf.RoundToInt(MapRuleSteps.Gold("aging_cellar") * 0.6f), line.finalGold);
        run.AssertNoErrors();
    }
}

public class TileStateRuleTests
{
    [Fact]
    public void CursedAndEmpoweredTilesChangeProductionAndGold()
    {
        var run = MapRuleSteps.Fresh();
        int baseIncome = GameManager.Instance.baseIncome, wood = MapRuleSteps.Gold("woodcutter"), planks = MapRuleSteps.Gold("sawmill");
        var woodcutter = MapRuleSteps.Build<ResourceBuilding>("woodcutter", 1, 0);
        var house = MapRuleSteps.Build<HouseBuilding>("house", 0, 0);
        var sawmill = MapRuleSteps.Build<ResourceBuilding>("sawmill", 0, -1); // next to both; the wood goes to the house
        Assert.False(sawmill.isProducing);
        // The sawmill is starved, so the house gets only base income and wood.
        Assert.Equal(baseIncome + wood, MapRuleSteps.Income(house));

        // Empowered producer: two consumers, so the sawmill is fed and feeds the house
        EmpowerCommandBase.ApplyEmpowerToTile(MapRuleSteps.Cell(1, 0));
        // Empowered lifts the woodcutter from one consumer to two.
        Assert.Equal(2, woodcutter.GetCurrentMaxConsumers());
        Assert.True(sawmill.isProducing);
        Assert.Equal(baseIncome + wood + planks, MapRuleSteps.Income(house));

        // Cursed producer: nothing made, nothing bound
        EmpowerCommandBase.ApplyCurseToTile(MapRuleSteps.Cell(0, -1));
        Assert.False(sawmill.isProducing);
        Assert.Equal(0, sawmill.BoundConsumersCount);
        Assert.Equal(baseIncome + wood, MapRuleSteps.Income(house));
        Assert.Contains("(0, -1) Prairie Cursed sawmill", run.Screen());

        // Empowered house: x1.2 on what its providers bring; cursed house: no gold, no provider
        EmpowerCommandBase.ApplyEmpowerToTile(MapRuleSteps.Cell(0, 0));
        // Only the providers' gold is multiplied, not the base income: 5 wood would give 6.
        Assert.Equal(baseIncome + Mathf.RoundToInt(wood * 1.2f), MapRuleSteps.Income(house));
        EmpowerCommandBase.ApplyCurseToTile(MapRuleSteps.Cell(0, 0));
        // A cursed house gets nothing, base income included.
        Assert.Equal(0, MapRuleSteps.Income(house));
        Assert.False(woodcutter.ProvidesOutputTo(house));

        // The decree making cursed tiles act as empowered: both work again, the house at x1.2
        MapRuleSteps.Decree(ArtifactId.GameplayCursedActAsEmpower);
        // Consumption is refreshed after the decree is added, and only then is production checked.
        TurnManager.Instance.RefreshAllTilesConsumption();
        Assert.True(sawmill.isProducing);
        // Each provider's gold is rounded on its own before the sum.
        Assert.Equal(baseIncome + Mathf.RoundToInt(wood * 1.2f) + Mathf.RoundToInt(planks * 1.2f), MapRuleSteps.Income(house));
        run.AssertNoErrors();
    }
}

public class GoldRuleTests
{
    [Fact]
    public void HouseBreakdownAppliesLevelAndAdjacencyMultipliers()
    {
        var run = MapRuleSteps.Fresh();
        int baseIncome = GameManager.Instance.baseIncome, planks = MapRuleSteps.Gold("sawmill");
        MapRuleSteps.Build<ResourceBuilding>("woodcutter", 1, 0);
        MapRuleSteps.Build<ResourceBuilding>("sawmill", 1, 1);
        var house = MapRuleSteps.Build<HouseBuilding>("house", 0, 1);  // fed planks only; next to Water (1, 2)
        var b = house.ComputeGoldBreakdown();
        Assert.Equal(baseIncome, b.baseIncome);
        // Planks count as a level 2 resource.
        Assert.Equal(planks, b.resourceLevel2Gold);
        Assert.Equal(baseIncome + planks, b.finalGoldIncome);

        MapRuleSteps.Decree(ArtifactId.HouseBaseIncome);             // +3
        MapRuleSteps.Decree(ArtifactId.ResourceL2Multiplier);        // x1.5 on planks
        int subtotal = baseIncome + 3 + Mathf.RoundToInt(planks * 1.5f);
        Assert.Equal(subtotal, MapRuleSteps.Income(house));
        MapRuleSteps.Decree(ArtifactId.ResourceL1Multiplier);        // no level 1 resource delivered
        // The wood goes to the sawmill, not the house, so the level 1 multiplier has nothing to
        // act on.
        Assert.Equal(subtotal, MapRuleSteps.Income(house));

        MapRuleSteps.Decree(ArtifactId.HousesAdjacentWater);         // x1.5
        MapRuleSteps.Decree(ArtifactId.HouseNotOnPlain);             // on Prairie: no effect
        // The adjacency factor applies to the whole subtotal and is rounded once.
        Assert.Equal(Mathf.RoundToInt(subtotal * 1.5f), MapRuleSteps.Income(house));

        MapRuleSteps.Decree(ArtifactId.HouseAdjacentCursed);         // x1.5 once a neighbour is cursed
        // (0, 2) is a neighbour of the house on odd row 1.
        EmpowerCommandBase.ApplyCurseToTile(MapRuleSteps.Cell(0, 2));
        b = house.ComputeGoldBreakdown();
        // Factors are multiplied together and rounded once, subtotal * 2.25, not rounded after
        // each step.
        Assert.Equal(Mathf.RoundToInt(subtotal * 1.5f * 1.5f), b.finalGoldIncome);
        // usedArtifacts lists only the decrees that changed this house's gold.
        Assert.Contains(ArtifactId.HouseAdjacentCursed, b.usedArtifacts);
        Assert.Contains(ArtifactId.ResourceL2Multiplier, b.usedArtifacts);
        Assert.DoesNotContain(ArtifactId.ResourceL1Multiplier, b.usedArtifacts);

        MapRuleSteps.Decree(ArtifactId.HouseSameLine);               // x1.3 once another house stands on row 1
        MapRuleSteps.Build<HouseBuilding>("house", -1, 1);
        b = house.ComputeGoldBreakdown();
        Assert.Equal(Mathf.RoundToInt(subtotal * 1.5f * 1.5f * 1.3f), b.finalGoldIncome);
        run.AssertNoErrors();
    }
}

public class DecreeContextRuleTests
{
    [Fact]
    public void ContextIsRebuiltFromOwnedDecrees()
    {
        var run = MapRuleSteps.Fresh();
        var am = ArtifactManager.Instance;
        var ctx = am.BuildContext();
        // With no decree owned, the base income is GameManager's, unchanged.
        Assert.Equal(GameManager.Instance.baseIncome, ctx.baseHouseIncome);
        Assert.Equal(1f, ctx.resourceLevel1Multiplier);
        Assert.False(ctx.ignorePlacementRules);

        foreach (var id in new[] { ArtifactId.HouseBaseIncome, ArtifactId.ResourceL1Multiplier, ArtifactId.IgnorePlacementRules,
                     ArtifactId.ExplorationDoubleRevealButCursed, ArtifactId.TaxGlobalReduction })
            MapRuleSteps.Decree(id);
        // Adding a decree already owned returns false.
        Assert.False(am.TryAddArtifactById(ArtifactId.HouseBaseIncome)); // owned once only
        am.BuildContext();
        ctx = am.BuildContext();                                     // built afresh each time, not stacked
        Assert.Equal(GameManager.Instance.baseIncome + 3f, ctx.baseHouseIncome);
        Assert.Equal(1.5f, ctx.resourceLevel1Multiplier);
        Assert.True(ctx.ignorePlacementRules);
        Assert.Equal(1, ctx.cursedTilesOnInvalidPlacement);
        Assert.Equal(6, ctx.explorationRevealCountBonus);
        Assert.Equal(4, ctx.explorationCurseEveryN);
        // TaxGlobalReduction takes the tax from 100 to 90.
        Assert.Contains("GoldText \"0 / 90\"", run.Screen());

        // Drop uses First, which throws if the decree is not owned.
        MapRuleSteps.Drop(ArtifactId.HouseBaseIncome);
        MapRuleSteps.Drop(ArtifactId.TaxGlobalReduction);
        Assert.Equal(GameManager.Instance.baseIncome, am.BuildContext().baseHouseIncome);
        Assert.Contains("GoldText \"0 / 100\"", run.Screen());
        run.AssertNoErrors();
    }
}
