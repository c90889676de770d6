/*
 * Serializable records for ActionManager persistence, each keyed by ActionId: cost deltas, blocks
 * with remaining turns, free-use grants and base costs.
 */
using System; 


/* ─────────────────────────────────────────────────────────── */
/*   Structures de persistance                                 */
/* ─────────────────────────────────────────────────────────── */

[Serializable] public class ActionCostOverride
{
    public ActionId actionId;      // enum
    public int      costDelta;     // delta
}

[Serializable] public class ActionBlockState
{
    public ActionId actionId;       
    public int      turnsLeft;      // tours restants
}

[Serializable]
public class ActionFreeState
{
    public ActionId actionId;
    public int      turnsLeft;      // 0/-1 = infini tant que usesLeft>0
    public int      usesLeft = 1;   // 1 = prochain usage ; 0 = épuisé
}

[Serializable]
public class ActionBaseCost
{
    public ActionId actionId;
    /// <summary>
    /// New entries start at a cost of 1 unless a value is assigned.
    /// </summary>
    public int      baseCost = 1;
}
