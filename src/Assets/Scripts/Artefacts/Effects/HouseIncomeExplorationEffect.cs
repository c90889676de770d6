/*
 * Sets income per reveal step and its cap from value and value2, with a fixed step of 20 revealed
 * tiles.
 */
using UnityEngine;

public class HouseIncomeExplorationEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseIncomePerRevealStep = data.value;
        ctx.houseIncomePerRevealStepMax = data.value2;
        ctx.revealTilesPerHouseIncomeStep = 20;           // palier = 20 tuiles
    }
}
