/*
 * Sets tax reduction per step and its cap from value and maxValue, stepping every 10 revealed
 * tiles.
 */
using UnityEngine;

public class TaxReducingByExplorationEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.taxReductionPerRevealedTile = data.value;
        ctx.taxReductionPerRevealedTileMax = data.maxValue;
        ctx.revealTilesPerTaxStep = 10;
    }
}
