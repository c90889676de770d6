/*
 * Builds a card offer of building choices for the player. Each slot gets a tier, either from a
 * caller's list or drawn from tierWeights. Each non-null building that passes the containsName
 * filter is scored once per offer, from whether it fits anywhere on the MapManager graph and how
 * many resource links it would make with neighboring buildings. Each tier then draws one unused
 * building from its own pool, and slots left empty are topped up with fallback picks. The slots
 * may then be shuffled, and a text report of the result and the top scores is written to the
 * report field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardOfferPicker : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first instance; other scripts such as CarouselChanceDisplayManager read
    /// it and see null until that Awake has run.
    /// </summary>
    public static CardOfferPicker Instance { get; private set; }

    /// <summary>
    /// Relative odds for the generated tiers: best maps to Good, neutral to Playable and wild to
    /// Rng in PickTierFromWeights.
    /// </summary>
    [Serializable]
    public struct TierWeights
    {
        public float best;
        public float neutral;
        public float wild;
    }

    [Header("Tier Weights (Best/Neutral/Wild)")]
    public TierWeights tierWeights = new TierWeights { best = 1f, neutral = 1f, wild = 1f };
    public bool useWeightsInsteadOfDefaultPattern = true;

    [Tooltip("Cap anti snowball: max de slots 'Good' par offer (4 slots).")]
    [Range(0, 4)]
    public int maxGoodPerOffer = 2;

    [Header("Offer Options")]
    [Tooltip("SAFE n'est pas forcément la première carte affichée.")]
    public bool shuffleOfferSlots = true;

    [Tooltip("RNG tier peut inclure des non-plaçables (score -50). Si false => RNG = only placeable.")]
    public bool rngCanIncludeNotPlaceable = true;

    [Header("Filter (debug)")]
    public string containsName = "";

    [Header("Safe")]
    [Tooltip("Safe = random parmi le TOP N (trié par score, placeable only)")]
    public int safeTopCount = 2;

    [Header("Good")]
    [Range(0.1f, 1f)]
    [Tooltip("Good = tirage pondéré dans le top X% des cartes posables")]
    public float goodTopPercent = 0.5f;

    [Header("Scoring Weights")]
    public int placeableBonus = 8;
    /// <summary>
    /// Used instead of placeableBonus. An unplaceable building gets no link points either, so with
    /// defaults it ends at -50.
    /// </summary>
    public int notPlaceablePenalty = -50;

    [Header("Step 2 - Immediate links")]
    public int linkBonus = 6;
    /// <summary>
    /// The cap becomes a link count by integer division: 12 / 6 = 2 links, so at most 12 points. A
    /// cap below the bonus allows no links at all.
    /// </summary>
    public int linkCap = 12;

    public int potentialLinkBonus = 2;
    /// <summary>
    /// Same rule: 6 / 2 = 3 blocked links, so at most 6 points.
    /// </summary>
    public int potentialLinkCap = 6;

    [Header("Step 3 - Unlock blocked buildings (WIP)")]
    public int unlockBonus = 12;
    /// <summary>
    /// Same rule: 36 / 12 = 3 unlocks, so at most 36 points.
    /// </summary>
    public int unlockCap = 36;

    [Header("Debug (read-only)")]
    [TextArea(10, 40)]
    public string report;

    private void Awake()
    {
        // A second picker destroys its whole GameObject, not just this component, and the first
        // one stays as Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    private CardOfferTier PickTierFromWeights()
    {
        float b = Mathf.Max(0f, tierWeights.best);
        float n = Mathf.Max(0f, tierWeights.neutral);
        float w = Mathf.Max(0f, tierWeights.wild);

        float sum = b + n + w;
        if (sum <= 0f)
            return CardOfferTier.Rng;

        // Draws r in [0, sum) and walks the three bands in order. Example: weights 1, 1, 2 give
        // sum 4. r = 2.5 is not below 1 and becomes 1.5, which is not below 1 either, so the slot
        // is Rng.
        float r = (float)(GameRng.NextDouble() * sum);

        // Best -> Good
        if (r < b) return CardOfferTier.Good;
        r -= b;

        // Neutral -> Playable
        if (r < n) return CardOfferTier.Playable;

        // Wild -> Rng
        return CardOfferTier.Rng;
    }

    private List<CardOfferTier> BuildPatternFromWeights(int count)
    {
        var pattern = new List<CardOfferTier>(count);

        for (int i = 0; i < count; i++)
        {
            CardOfferTier tier = PickTierFromWeights();
            // Counting the Good entries already in the list keeps the cap per offer. With
            // maxGoodPerOffer 2, a third Good draw is stored as Playable.
            if (tier == CardOfferTier.Good && pattern.Count(t => t == CardOfferTier.Good) >= maxGoodPerOffer)
                tier = CardOfferTier.Playable;
            pattern.Add(tier);
        }
        return pattern;
    }

    /// <summary>
    /// Applied to every slot tier in GenerateOfferWithTiers, so a Safe request is both filled and
    /// labelled as Rng.
    /// </summary>
    private static CardOfferTier SanitizeTier(CardOfferTier t)
    {
        // IMPORTANT: l’IA ne produit jamais Safe
        return (t == CardOfferTier.Safe) ? CardOfferTier.Rng : t;
    }

    /// <summary>
    /// Returns at most count cards, with no building repeated. It returns fewer when not enough
    /// distinct buildings pass the filter, and an empty list when IsReady fails or count is 0 or
    /// less. Tiers in tiersOverride beyond count are dropped, and a shorter list is padded with
    /// Rng.
    /// </summary>
    public List<OfferCard> GenerateOfferWithTiers(
        int count,
        List<CardOfferTier> tiersOverride = null,
        bool? shuffleSlotsOverride = null
    )
    {
        if (!IsReady(out var err))
        {
            report = err;
            return new List<OfferCard>();
        }
        if (tiersOverride != null && tiersOverride.Count > 0)
        {
            // Safe requests are logged with the full list and a stack trace so the caller can be
            // found; they are still turned into Rng below.
            if (tiersOverride.Any(t => t == CardOfferTier.Safe))
            {
                Debug.LogWarning(
                    "[CardOfferPicker] Safe vient d'un tiersOverride !",
                    this
                );
                
                Debug.LogWarning(
                    "[CardOfferPicker] tiersOverride = " + string.Join(", ", tiersOverride),
                    this
                );

                Debug.LogWarning(
                    System.Environment.StackTrace
                );
            }
        }

        // Negative counts become 0 and huge ones 999, which also bounds the padding loop below.
        count = Mathf.Clamp(count, 0, 999);

        if (count == 0)
        {
            report = "GenerateOfferWithTiers(count=0) => empty.";
            return new List<OfferCard>();
        }

        // Determine tier list to use
        var tiers = (tiersOverride != null && tiersOverride.Count > 0)
            ? tiersOverride
            : BuildPatternFromWeights(count);

        // Ensure size & sanitize (no Safe in pool, no Safe as RNG)
        tiers = tiers
            .Take(count)
            .Select(SanitizeTier)
            .ToList();

        while (tiers.Count < count)
            tiers.Add(CardOfferTier.Rng);

        // Scores are computed once per offer against the current map, so every slot sees the same
        // scores.
        var all = BuildScoredCandidates();

        var selectedCards = new List<OfferCard>(tiers.Count);
        var used = new HashSet<BuildingData>();

        foreach (var tier in tiers)
        {
            // Null means no unused candidate remains; the slot is skipped and the fill loop below
            // tries again.
            var pickedData = PickOneForTier(tier, all, used);
            if (pickedData == null)
                continue;

            // grab score for report/debug
            int score = 0;
            // ScoredCandidate is a struct, so a miss yields a default with null data and the score
            // stays 0.
            var sc = all.FirstOrDefault(x => x.data == pickedData);
            if (sc.data != null) score = sc.score;

            selectedCards.Add(new OfferCard
            {
                data = pickedData,
                tier = tier,
                score = score
            });

            used.Add(pickedData);
        }
        // Fills the slots left empty with placeable-first picks labelled Rng, and stops as soon as
        // the pool is exhausted.
        while (selectedCards.Count < count)
        {
            var extra = PickFallback(all, used);
            if (extra == null) break;

            int score = 0;
            var sc = all.FirstOrDefault(x => x.data == extra);
            if (sc.data != null) score = sc.score;

            selectedCards.Add(new OfferCard
            {
                data = extra,
                tier = CardOfferTier.Rng,
                score = score
            });

            used.Add(extra);
        }

        // The per-call override wins over shuffleOfferSlots. The shuffle happens after all tiers
        // are filled, so slot position no longer follows tier order.
        if ((shuffleSlotsOverride ?? shuffleOfferSlots) && selectedCards.Count > 1)
            ShuffleInPlace(selectedCards);

        // Receives the padded and sanitized tier list, not the caller's original.
        BuildReportWithOffer(tiers, all, selectedCards);

        return selectedCards;
    }

    private BuildingData PickOneForTier(
        CardOfferTier tier,
        List<ScoredCandidate> all,
        HashSet<BuildingData> used)
    {
        // Rebuilt on every call so that cards already chosen in this offer are excluded.
        var pool = all.Where(x => x.data != null && !used.Contains(x.data)).ToList();
        if (pool.Count == 0)
            return null;

        // pools “sémantiques”
        var placeableOnly = pool.Where(x => x.placeable).ToList();
        var placeableSorted = placeableOnly.OrderByDescending(x => x.score).ToList();
        var allSorted = pool.OrderByDescending(x => x.score).ToList();

        switch (tier)
        {
            case CardOfferTier.Safe:
                // Safe = parmi TOP N (par score) placeable-only, sinon fallback all
                {
                    if (placeableSorted.Count == 0)
                        return PickUniform(allSorted); // fallback

                    // Example: safeTopCount 2 with 5 placeables takes the two best. Among them,
                    // only candidates scoring above 0 are kept when any exist.
                    int n = Mathf.Clamp(safeTopCount, 1, placeableSorted.Count);
                    var topSafe = placeableSorted.Take(n).ToList();

                    // filtre supplémentaire: éviter score négatif si possible
                    var nonNegative = topSafe.Where(x => x.score > 0).ToList();
                    var safePool = nonNegative.Count > 0 ? nonNegative : topSafe;

                    return PickUniform(safePool);
                }

            case CardOfferTier.Good:
                // Good = pondéré dans top X% des placeables
                {
                    if (placeableSorted.Count == 0)
                        return PickUniform(allSorted); // fallback doux

                    // Example: 5 placeables with goodTopPercent 0.5 give ceil(2.5) = 3 top cards,
                    // and a score-weighted draw is made among them.
                    int n = Mathf.Clamp(
                        Mathf.CeilToInt(placeableSorted.Count * goodTopPercent),
                        1,
                        placeableSorted.Count);

                    var topGood = placeableSorted.Take(n).ToList();
                    return PickWeighted(topGood);
                }

            case CardOfferTier.Playable:
                // Playable = uniform dans placeable-only
                {
                    if (placeableSorted.Count == 0)
                        return PickUniform(allSorted); // fallback
                    return PickUniform(placeableSorted);
                }

            case CardOfferTier.Rng:
            default:
                // RNG = parmi tout (pool déjà filtré "used")
                if (!rngCanIncludeNotPlaceable)
                {
                    // Placeable only unless none remain, the same fallback as Playable.
                    if (placeableSorted.Count == 0)
                        return PickUniform(allSorted);
                    return PickUniform(placeableSorted);
                }
                // Uniform over every unused candidate, so an unplaceable building at -50 is as
                // likely as the best one.
                return PickUniform(pool);
        }
    }

    /// <summary>
    /// Fallback si pool vide dans un tier: essaie placeable, sinon all.
    /// </summary>
    private BuildingData PickFallback(List<ScoredCandidate> all, HashSet<BuildingData> used)
    {
        // Uses the same unused filter as PickOneForTier, picking uniformly among placeable
        // candidates first and among all of them otherwise.
        var pool = all.Where(x => x.data != null && !used.Contains(x.data)).ToList();
        if (pool.Count == 0)
            return null;

        var placeableOnly = pool.Where(x => x.placeable).ToList();
        if (placeableOnly.Count > 0)
            return placeableOnly[GameRng.Next(placeableOnly.Count)].data;

        return pool[GameRng.Next(pool.Count)].data;
    }

    private BuildingData PickUniform(List<ScoredCandidate> pool)
    {
        if (pool == null || pool.Count == 0) return null;
        return pool[GameRng.Next(pool.Count)].data;
    }

    /// <summary>
    /// Weighted pick: weights = score - minScore + 1
    /// </summary>
    private BuildingData PickWeighted(List<ScoredCandidate> pool)
    {
        if (pool == null || pool.Count == 0) return null;
        int minScore = pool.Min(x => x.score);

        long total = 0;
        var weights = new long[pool.Count];

        for (int i = 0; i < pool.Count; i++)
        {
            // The lowest score always gets weight 1. Example: scores 20, 14, 8 give weights 13, 7,
            // 1 and a total of 21. r = 15 is not below 13 but is below 20, so the second card is
            // picked.
            long w = Mathf.Max(1, pool[i].score - minScore + 1);
            weights[i] = w;
            total += w;
        }

        if (total <= 0)
            return pool[0].data;

        // NextDouble is in [0, 1), so r lies in [0, total). The return after the loop hands back
        // the last card if rounding ever lets r reach total.
        long r = (long)(GameRng.NextDouble() * total);
        long acc = 0;

        for (int i = 0; i < pool.Count; i++)
        {
            acc += weights[i];
            if (r < acc)
                return pool[i].data;
        }

        return pool[pool.Count - 1].data;
    }

    private void ShuffleInPlace<T>(List<T> list)
    {
        // Fisher–Yates
        for (int i = list.Count - 1; i > 0; i--)
        {
            // j is drawn from [0, i], which gives every ordering the same chance when Next is
            // uniform.
            int j = GameRng.Next(i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }

    // ===== Candidates + scoring =====

    private List<ScoredCandidate> BuildScoredCandidates()
    {
        // Null entries are dropped, and the name filter lowercases both sides before matching.
        var allBuildings = BuildingDatabase.Instance.buildings
            .Where(b => b != null)
            .Where(b => string.IsNullOrEmpty(containsName) ||
                        b.buildingName.ToLower().Contains(containsName.ToLower()))
            .ToList();

        var list = new List<ScoredCandidate>(allBuildings.Count);
        foreach (var b in allBuildings)
        {
            list.Add(ScoreBuilding(b));
        }
        return list;
    }

    private ScoredCandidate ScoreBuilding(BuildingData b)
    {
        var c = new ScoredCandidate { data = b };

        // Placement is checked against the whole map. Unplaceable buildings skip link counting and
        // keep 0 links.
        c.placeable = MapManager.Instance.HasAnyValidPlacement(b);
        c.placeableScore = c.placeable ? placeableBonus : notPlaceablePenalty;

        CountBestLinksOverAllPlacements(b, out c.linksNow, out c.potentialLinks);

        var linksNowCapped = Mathf.Min(c.linksNow,
            Mathf.FloorToInt((float)(linkCap / Mathf.Max(1, linkBonus))));
        c.linksScore = linksNowCapped * linkBonus;

        var potCapped = Mathf.Min(c.potentialLinks,
            Mathf.FloorToInt((float)(potentialLinkCap / Mathf.Max(1, potentialLinkBonus))));
        c.potentialLinksScore = potCapped * potentialLinkBonus;

        c.unlocksCount = CountUnlocksIfPlacedSomewhere(b);

        var unlocksCapped = Mathf.Min(c.unlocksCount,
            Mathf.FloorToInt((float)(unlockCap / Mathf.Max(1, unlockBonus))));
        c.unlocksScore = unlocksCapped * unlockBonus;

        // Example with defaults: a placeable building with 3 immediate links and 1 blocked one
        // scores 8 + min(3, 2) * 6 + 1 * 2 = 22, plus any unlock points.
        c.score = c.placeableScore + c.linksScore + c.potentialLinksScore + c.unlocksScore;
        return c;
    }

    /// <summary>
    /// Tries every empty node where the building may be placed and keeps the highest immediate and
    /// potential counts separately, so the two maxima can come from different nodes.
    /// </summary>
    private void CountBestLinksOverAllPlacements(
        BuildingData candidate,
        out int bestLinksNow,
        out int bestPotential)
    {
        bestLinksNow = 0;
        bestPotential = 0;

        if (!MapManager.Instance.HasAnyValidPlacement(candidate))
            return;

        foreach (var kv in MapManager.Instance.graph)
        {
            var node = kv.Value;
            if (node == null) continue;
            // Occupied tiles are skipped, and CanPlaceHere decides the rest.
            if (node.buildingGameObject != null) continue;

            if (!MapManager.Instance.CanPlaceHere(candidate, node))
                continue;

            CountLinksIfPlacedAt(candidate, node, out int linksNow, out int potential);

            if (linksNow > bestLinksNow) bestLinksNow = linksNow;
            if (potential > bestPotential) bestPotential = potential;
        }
    }

    /// <summary>
    /// Counts up to one link in each direction per occupied neighbor, so a neighbor that both feeds
    /// and consumes the candidate adds 2.
    /// </summary>
    private void CountLinksIfPlacedAt(BuildingData candidate, TileNode placedNode, out int linksNow, out int potential)
    {
        linksNow = 0;
        potential = 0;

        if (placedNode.neighbors == null)
            return;

        bool candidateOutputs = candidate.outputResources != null && candidate.outputResources.Length > 0;
        bool candidateInputs = candidate.inputResources != null && candidate.inputResources.Length > 0;

        foreach (var n in placedNode.neighbors)
        {
            if (n == null || n.buildingGameObject == null) continue;

            var other = n.buildingGameObject.GetComponent<BuildingBase>();
            if (other == null || other.buildingData == null) continue;

            var otherData = other.buildingData;
            bool otherOutputs = otherData.outputResources != null && otherData.outputResources.Length > 0;
            bool otherInputs = otherData.inputResources != null && otherData.inputResources.Length > 0;

            if (candidateOutputs && otherInputs)
            {
                if (HasResourceMatch(candidate.outputResources, otherData.inputResources))
                {
                    // The candidate would be the producer, so its capacity comes from the tile it
                    // would sit on. A Cursed tile gives 0 slots and no link.
                    int maxProducerSlots = GetMaxProducerSlotsForTileState(placedNode.state);
                    if (maxProducerSlots > 0)
                        linksNow++;
                }
            }

            if (otherOutputs && candidateInputs)
            {
                if (HasResourceMatch(otherData.outputResources, candidate.inputResources))
                {
                    // The neighbor is the producer, so its slots decide: if it has a free slot the
                    // link counts now, and if it is full the link counts as potential.
                    int maxProducerSlots = GetMaxProducerSlotsFromExistingBuilding(other, n);
                    // Neighbors without a ResourceBuilding report 0 used, so they count as having
                    // room whenever their tile allows a slot.
                    int usedProducerSlots = GetUsedProducerSlotsFromExistingBuilding(other);

                    if (maxProducerSlots > 0)
                    {
                        if (usedProducerSlots < maxProducerSlots)
                            linksNow++;
                        else
                            potential++;
                    }
                }
            }
        }
    }

    private bool HasResourceMatch(ResourceData[] outputs, ResourceData[] inputs)
    {
        if (outputs == null || inputs == null) return false;
        if (outputs.Length == 0 || inputs.Length == 0) return false;

        foreach (var o in outputs)
        {
            if (o == null) continue;

            foreach (var i in inputs)
            {
                if (i == null) continue;

                // A match is the same asset, or the same non-empty name with the output level at
                // least the input level. A level 2 output feeds a level 1 input, but not the
                // reverse.
                if (o == i)
                    return true;

                if (!string.IsNullOrEmpty(o.resourceName) &&
                    o.resourceName == i.resourceName &&
                    o.ResourceLevel >= i.ResourceLevel)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private int GetMaxProducerSlotsForTileState(TileState state)
    {
        // Cursed gives 0 slots, Empowered 2, and every other state 1.
        if (state == TileState.Cursed) return 0;
        if (state == TileState.Empowered) return 2;
        return 1;
    }

    private int GetMaxProducerSlotsFromExistingBuilding(BuildingBase bb, TileNode node)
    {
        var rb = bb.GetComponent<ResourceBuilding>();
        // A ResourceBuilding's live capacity takes precedence over the tile rule.
        if (rb != null)
            return rb.GetCurrentMaxConsumers();

        return GetMaxProducerSlotsForTileState(node.state);
    }

    private int GetUsedProducerSlotsFromExistingBuilding(BuildingBase bb)
    {
        var rb = bb.GetComponent<ResourceBuilding>();
        if (rb != null)
            return rb.BoundConsumersCount;

        return 0;
    }

    private int CountUnlocksIfPlacedSomewhere(BuildingData candidate)
    {
        return 0;
    }

    private void BuildReportWithOffer(
        List<CardOfferTier> tiers,
        List<ScoredCandidate> candidates,
        List<OfferCard> offer)
    {
        // Tiers are listed in generation order, while the slots below are listed in final,
        // possibly shuffled, order.
        report = "Offer tiers asked: " + string.Join(", ", tiers) + "\n";
        report += $"Offer result (shuffled={shuffleOfferSlots}):\n";

        // log lisible dans l'ordre affiché
        for (int i = 0; i < offer.Count; i++)
        {
            var e = offer[i];
            report += $"  Slot {i + 1}: [{e.tier}] {(e.data ? e.data.buildingName : "null")} (score={e.score})\n";
        }

        report += "------------------------------------\n";
        report += "Top 25 scores:\n";

        // Lists the top 25 candidates by score, with each score part, after the offer.
        foreach (var entry in candidates.OrderByDescending(x => x.score).Take(25).ToList())
        {
            report += $"{entry.data.buildingName}  score={entry.score}  placeable={(entry.placeable ? "YES" : "NO")}\n";
            report += $"  placeableScore={entry.placeableScore}\n";
            report += $"  linksNow={entry.linksNow} (+{entry.linksScore})  potential={entry.potentialLinks} (+{entry.potentialLinksScore})\n";
            report += $"  unlocks={entry.unlocksCount} (+{entry.unlocksScore})\n\n";
        }
    }

    /// <summary>
    /// Checks run in order and the first failure's message is returned. An empty graph means no map
    /// has been built yet.
    /// </summary>
    private bool IsReady(out string err)
    {
        err = null;

        if (BuildingDatabase.Instance == null)
        {
            err = "Missing BuildingDatabase.Instance";
            return false;
        }

        if (MapManager.Instance == null)
        {
            err = "Missing MapManager.Instance";
            return false;
        }

        if (MapManager.Instance.graph == null)
        {
            err = "MapManager.Instance.graph is null";
            return false;
        }

        if (MapManager.Instance.graph.Count == 0)
        {
            err = "Map graph empty (start game first)";
            return false;
        }

        return true;
    }

    /// <summary>
    /// One offered card: the tier it was drawn for (Rng for fallback fills) and its score at offer
    /// time.
    /// </summary>
    [Serializable]
    public struct OfferCard
    {
        public BuildingData data;
        public CardOfferTier tier;
        public int score;

        public override string ToString()
        {
            return $"[{tier}] {(data ? data.buildingName : "null")} (score={score})";
        }
    }

    /// <summary>
    /// score is the sum of the four *Score parts, while the count fields hold the counts before
    /// each cap.
    /// </summary>
    private struct ScoredCandidate
    {
        public BuildingData data;
        public int score;

        public bool placeable;
        public int placeableScore;

        public int linksNow;
        public int linksScore;

        public int potentialLinks;
        public int potentialLinksScore;

        public int unlocksCount;
        public int unlocksScore;
    }
    /// <summary>
    /// Does not read the tierWeights field. The values returned are what
    /// CarouselChanceDisplayManager shows.
    /// </summary>
    public TierWeights GetCurrentTierWeights()
    {
        // Juste des poids visuels (multiplicateurs)
        // Ici : 1,1,1 = pas de bonus affiché particulier
        return new TierWeights
        {
            best = 1f,
            neutral = 1f,
            wild = 1f
        };
    }
}
