// The game's assets, built in code in their plainest form: Unity's asset files (sprites, the ScriptableObjects of
// resources, buildings and decrees, the values serialised in the scene) are not part of the repository.
// Create makes the assets once per scene build; each Fill sets the data fields of one of the scene's components
// (what Unity's inspector would have set; private serialised fields are set by reflection, as Unity does).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public static class GameAssets
{
    // name, level, gold a house earns from it
    static readonly (string name, int level, int gold)[] ResourceTable =
    {
        ("carrot", 1, 5), ("wood", 1, 5), ("ore", 1, 5), ("water", 1, 5), ("stone", 1, 5), ("wheat", 1, 5),
        ("fish", 1, 5), ("pearl", 1, 6),
        ("planks", 2, 12), ("flour", 2, 12), ("smoked_fish", 2, 12), ("iron", 2, 12),
        ("bread", 3, 25), ("whisky", 3, 25), ("gears", 3, 25),
        ("pocketwatch", 4, 50), ("feast", 4, 50)
    };

    const TileType Prairie = TileType.Prairie;
    const TileType AnyTile = TileType.All;

    // name, tiles it stands on, tile one neighbour must be (All: any), resources in, resource out
    static readonly (string name, TileType allowed, TileType neighbour, string[] inputs, string output)[] BuildingTable =
    {
        ("carrot_farm", Prairie | TileType.CropField, AnyTile, new string[0], "carrot"),
        ("woodcutter", Prairie, TileType.Forest, new string[0], "wood"),
        ("mine", Prairie, TileType.Mountain, new string[0], "ore"),
        ("well", Prairie, AnyTile, new string[0], "water"),
        ("quarry", TileType.Mountain, AnyTile, new string[0], "stone"),
        ("wheat_farm", TileType.CropField, AnyTile, new string[0], "wheat"),
        ("fishery", Prairie, TileType.Water, new string[0], "fish"),
        ("pearl_diver", TileType.UnderWater, AnyTile, new string[0], "pearl"),
        ("sawmill", Prairie, AnyTile, new[] { "wood" }, "planks"),
        ("miller", Prairie, AnyTile, new[] { "wheat" }, "flour"),
        ("smokehouse", Prairie, AnyTile, new[] { "fish" }, "smoked_fish"),
        ("foundry", Prairie | TileType.Mountain, AnyTile, new[] { "ore" }, "iron"),
        ("bakery", Prairie, AnyTile, new[] { "flour", "water" }, "bread"),
        ("aging_cellar", Prairie | TileType.Mountain, AnyTile, new[] { "wheat", "planks" }, "whisky"),
        ("clockworks", Prairie, AnyTile, new[] { "iron", "planks" }, "gears"),
        ("pocketwatchfactory", Prairie, AnyTile, new[] { "gears" }, "pocketwatch"),
        ("tavern", Prairie, AnyTile, new[] { "bread", "smoked_fish" }, "feast")
    };

    // The five action buttons, in ActionManager's order
    static readonly (ActionId id, bool instant, KeyCode key, int cost, string tooltip)[] ActionTable =
    {
        (ActionId.RedrawCarousel, true, KeyCode.Q, 15, "action_redraw_carousel"),
        (ActionId.MoveTile, false, KeyCode.W, 25, "action_move_tile"),
        (ActionId.RerollTile, false, KeyCode.E, 20, "action_reroll_tile"),
        (ActionId.EmpowerTileOnly, false, KeyCode.R, 35, "action_empower_tile"),
        (ActionId.EmpowerTileWithCurse, false, KeyCode.T, 20, "action_empower_tile_with_curse")
    };

    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    static List<ResourceData> resources;
    static List<BuildingData> buildings;
    static BuildingData house;
    static List<ArtifactData> artifacts;

    public static void Create(GameObject resourceBuildingPrefab, GameObject housePrefab)
    {
        resources = ResourceTable.Select(r => MakeResource(r.name, r.level, r.gold)).ToList();
        buildings = BuildingTable.Select(b => MakeBuilding(b.name, b.allowed, b.neighbour,
            b.inputs.Select(FindResource).ToArray(), new[] { FindResource(b.output) }, resourceBuildingPrefab)).ToList();
        house = MakeBuilding("house", Prairie | TileType.Forest | TileType.Mountain | TileType.CropField, AnyTile,
            new ResourceData[0], new ResourceData[0], housePrefab);
        house.description = "Earns gold each turn from the buildings that feed it.";
        artifacts = MakeArtifacts();
    }

    /// <summary>A blank placeholder sprite with this name, made once.</summary>
    public static Sprite Sprite(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite sprite) || sprite == null)
        {
            var texture = new Texture2D(100, 100) { name = name };
            sprite = UnityEngine.Sprite.Create(texture, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            sprites[name] = sprite;
        }
        return sprite;
    }

    public static void Fill(BuildingDatabase db)
    {
        EnsureCreated();
        db.buildings = new List<BuildingData>(buildings);
        db.house = house;
    }

    public static void Fill(ResourceDatabase db)
    {
        EnsureCreated();
        db.resources = new List<ResourceData>(resources);
    }

    // A sprite for every tile type but None (the reroll panel offers every key but All and the tile's own type)
    public static void Fill(TileDatabase db)
    {
        db.tilesSprites = new SerializedDictionary<TileType, Sprite>();
        foreach (TileType type in Enum.GetValues(typeof(TileType)))
        {
            if (type != TileType.None)
                db.tilesSprites[type] = Sprite(type.ToString());
        }
    }

    public static void Fill(ArtifactsDatabase db)
    {
        EnsureCreated();
        db.artifacts = new List<ArtifactData>(artifacts);
    }

    // A year: a building turn, the reward (decree choice) turn, building turns, and the king's tax last
    public static void Fill(TurnManager tm)
    {
        tm.turns = new List<TurnType>
        {
            TurnType.ResourceBuilding, TurnType.Reward, TurnType.ResourceBuilding, TurnType.ResourceBuilding,
            TurnType.ResourceBuilding, TurnType.ResourceBuilding, TurnType.ResourceBuilding, TurnType.Taxes
        };
        tm.milestonePercentages = new[] { 1f, 1.25f, 1.5f };
        // A tax rising each year (the script's default starts at 200, above year 2's 130)
        tm.taxesByYear = new[] { 100, 130, 170, 220, 280, 360, 450 };
    }

    // Its map (MapManager.PaintTutorialMap): turn 1 the fishery on (0, 0) beside the water at (1, 0), the house
    // on (0, -1); turn 2 the smokehouse on (-1, -1); turn 3 the wheat farm on (1, -2) once it is a crop field,
    // with the miller frozen; turn 4 the miller on (0, -2)
    public static void Fill(TutorialFlowManager t)
    {
        SetField(t, "turn1Cards", new[] { "carrot_farm", "woodcutter", "fishery", "well" });
        SetField(t, "turn1MustPickIndex", 2);
        SetField(t, "turn2Cards", new[] { "smokehouse", "sawmill", "well", "carrot_farm" });
        SetField(t, "turn2MustPickIndex", 0);
        SetField(t, "turn3Cards", new[] { "woodcutter", "well", "wheat_farm", "miller" });
        SetField(t, "turn3MustPickIndex", 2);
        SetField(t, "tutorialArtifactOffer", new[] { ArtifactId.HousesAdjacentWater, ArtifactId.ResourceL2Multiplier });
        SetField(t, "tutorialForcedArtifactIndex", 0);
    }

    // index 0..4: RedrawCarousel, MoveTile, RerollTile, EmpowerTileOnly, EmpowerTileWithCurse
    public static void Fill(ActionButtonUi button, int index)
    {
        var action = ActionTable[index];
        button.actionId = action.id;
        SetField(button, "commandTypeName", action.id.ToString());
        SetField(button, "instantCommand", action.instant);
        SetField(button, "requiredStates", new List<GameState> { GameState.Idle });
        SetField(button, "nextState", GameState.Idle);
        SetField(button, "tooltipText", action.tooltip);
        SetField(button, "shortcutKey", action.key);
    }

    // The base mana cost of each action (its buttons are linked by the scene); the cost map is rebuilt from them
    public static void Fill(ActionManager m)
    {
        SetField(m, "baseCosts", ActionTable.Select(a => new ActionBaseCost { actionId = a.id, baseCost = a.cost }).ToList());
        SetField(m, "_baseCostById", null);
    }

    // Nothing to fill: MapManager's fields are references to scene objects (tilemap, container)
    public static void Fill(MapManager m)
    {
    }

    // Card frames by the level of the building's output (index = level - 1), and the house's
    public static void Fill(FrameRarityColors colors)
    {
        SetField(colors, "rarityColors", new List<Color>
        {
            new Color(0.8f, 0.8f, 0.8f), new Color(0.35f, 0.75f, 0.35f), new Color(0.3f, 0.5f, 0.95f), new Color(0.7f, 0.35f, 0.9f)
        });
        SetField(colors, "houseColor", Constants.COLOR_HOUSE_BUILDING);
    }

    public static void Fill(BeginYearPanelManager panel)
    {
        panel.yearTitleLocalized = new LocalizedString("general_ui", "year_title");
    }

    public static void Fill(CalendarIcon icon)
    {
        icon.iconBuilding = Sprite("calendar_building");
        icon.iconTaxes = Sprite("calendar_taxes");
    }

    public static void Fill(SimpleChainViewerNode node)
    {
        node.resourceBackground = Sprite("resource_background");
    }

    public static void Fill(SimpleChainViewerMainNode node)
    {
        node.resourceBackground = Sprite("resource_background");
    }

    static ResourceData MakeResource(string name, int level, int gold)
    {
        var r = ScriptableObject.CreateInstance<ResourceData>();
        r.name = name;
        r.resourceName = name;
        r.resourceIcon = Sprite(name);
        r.rawMaterial = level == 1;
        r.goldGain = gold;
        SetField(r, "resourceLevel", level);
        return r;
    }

    static BuildingData MakeBuilding(string name, TileType allowed, TileType neighbour, ResourceData[] inputs,
        ResourceData[] outputs, GameObject prefab)
    {
        var b = ScriptableObject.CreateInstance<BuildingData>();
        b.name = name;
        b.buildingName = name;
        b.allowedTileTypes = allowed;
        b.requiredNeighborTileType = neighbour;
        b.buildingPrefab = prefab;
        b.buildingIcon = Sprite(name);
        b.inputResources = inputs;
        b.outputResources = outputs;
        string made = string.Join(" and ", outputs.Select(o => o.resourceName));
        b.description = inputs.Length == 0
            ? $"Produces {made}."
            : $"Turns {string.Join(" and ", inputs.Select(i => i.resourceName))} into {made}.";
        return b;
    }

    static ResourceData FindResource(string name)
    {
        return resources.First(r => r.resourceName == name);
    }

    // One decree for each id whose effect or runtime handling changes the game. Left out: HouseDeckEmpty,
    // HouseFullDiscard, ActionMoveFreeChance, ActionRerollFreeChance, ExtraDrawPerTurn, ExtraDrawIfNoDiscard,
    // TaxPerDiscard (their context fields are read by nothing).
    static List<ArtifactData> MakeArtifacts()
    {
        var list = new List<ArtifactData>();

        void Add(ArtifactId id, float value, float value2 = 0f, float maxValue = 0f, bool booleanValue = false, bool notFirst = false)
        {
            var a = ScriptableObject.CreateInstance<ArtifactData>();
            a.name = id.ToString();
            a.id = id;
            a.displayName = Text($"artifact.{id}.name");
            a.conditionDescription = Text($"artifact.{id}.condition");
            a.description = Text($"artifact.{id}.effect");
            a.malusDescription = Text($"artifact.{id}.malus");
            a.value = value;
            a.value2 = value2;
            a.maxValue = maxValue;
            a.booleanValue = booleanValue;
            a.forbidFirstPick = notFirst;
            list.Add(a);
        }

        // House income (multipliers unless said)
        Add(ArtifactId.HouseBaseIncome, 3f);                     // +3 base income
        Add(ArtifactId.HousesAdjacentWater, 1.5f);
        Add(ArtifactId.HousesAdjacentWaterForest, 2f);
        Add(ArtifactId.HouseAdjacentEmpowered, 1.5f);
        Add(ArtifactId.HouseAdjacentCursed, 1.5f);
        Add(ArtifactId.HouseAdjacentMultiplesBiomes, 3f, 1.5f);  // 3 kinds of tile around: x1.5
        Add(ArtifactId.HouseFullySurrounded, 2f);
        Add(ArtifactId.HouseNotAdjacentToHouse, 1.3f);
        Add(ArtifactId.HouseNotOnPlain, 1.5f);
        Add(ArtifactId.HouseSameLine, 1.3f);
        Add(ArtifactId.HouseBestRow, 1.3f);
        Add(ArtifactId.HouseGoldenRatioAll, 1.618f, 3f);         // houses on 3 kinds of tile: x1.618
        Add(ArtifactId.HouseAllTier4Buildings, 3f);
        Add(ArtifactId.House6CarrotInputs_x10, 10f);
        Add(ArtifactId.HouseBuiltAfterTurn3, 1.5f);
        Add(ArtifactId.HouseNoFrozen, 1.2f);
        Add(ArtifactId.HouseIncomeExploration, 1.1f, 2f);        // x1.1 per 20 tiles explored, up to x2

        // Resources
        Add(ArtifactId.ResourceL1Multiplier, 1.5f);
        Add(ArtifactId.ResourceL2Multiplier, 1.5f);
        Add(ArtifactId.ResourceL3Multiplier, 1.5f);
        Add(ArtifactId.ResourceL4Multiplier, 1.5f);
        Add(ArtifactId.IllegalAging, 0.6f);                      // the aging cellar works unfed, at -40%

        // Actions and cards
        Add(ArtifactId.SameActionBonus, 5f, 5f);                 // same action -5 mana, another +5
        Add(ArtifactId.YearlyRandomFreeActionWithRandomBlockedAction, 1f, booleanValue: true);
        Add(ArtifactId.FreeRerollNoFreeze, 1f, booleanValue: true);

        // Map and exploration
        Add(ArtifactId.GameplayCursedActAsEmpower, 1f, booleanValue: true);
        Add(ArtifactId.IgnorePlacementRules, 1f, booleanValue: true);    // one neighbour cursed per rule broken
        Add(ArtifactId.ExplorationDoubleRevealButCursed, 6f, 4f); // 6 more tiles revealed, every 4th cursed

        // Taxes
        Add(ArtifactId.TaxGlobalReduction, 0.1f);                // -10%
        Add(ArtifactId.TaxReducingByExploration, 0.02f, maxValue: 0.2f); // -2% per 10 tiles, up to -20%
        Add(ArtifactId.TaxDelay, 1f, booleanValue: true, notFirst: true);

        // Gains and one-shots
        Add(ArtifactId.GainHouseImmediateGoldLoss, 1f, notFirst: true);
        Add(ArtifactId.GainHouseMapCursed, 50f);                 // 50% of the tiles cursed
        Add(ArtifactId.GainHouseRandomArtifacts, 2f);            // the next 2 decree choices are random
        Add(ArtifactId.GainHouseOnExploration, 20f);             // a house once 20 tiles are explored
        Add(ArtifactId.ArtifactCapPlus2, 2f);
        Add(ArtifactId.Next3ArtifactGainsPlus1Choice, 3f);
        Add(ArtifactId.ExtraYearPocketWatch, 3f, 1f);            // 3 producing pocket watch factories: +1 year

        // ArtifactRuntimeManager.OnTilesRevealed needs the trigger and {value} in the condition itself
        var exploration = list.First(a => a.id == ArtifactId.GainHouseOnExploration);
        exploration.trigger = ArtifactTrigger.OnExploration;
        exploration.conditionDescription = "Explore {value} tiles";
        return list;
    }

    // A decree's text from the decrees table, or empty when it has none
    static string Text(string key)
    {
        string s = LocalizationSettings.StringDatabase.GetLocalizedString("decrees", key);
        return s.StartsWith("No translation found") ? "" : s;
    }

    static void EnsureCreated()
    {
        if (resources == null)
            throw new InvalidOperationException("GameAssets.Create must be called before GameAssets.Fill.");
    }

    static void SetField(object target, string field, object value)
    {
        FieldInfo info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (info == null)
            throw new MissingFieldException(target.GetType().Name, field);
        info.SetValue(target, value);
    }
}
