/*
 * Holds one year's scoring breakdown as plain public fields: gold paid, build counts, efficiency,
 * diversity and chain factors, and the final year score.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

public class YearScoreResult
{
    public int Year;
    public int GoldPaid;
    public int TotalBuilt;
    public int DiversityCount;
    public int ActiveCount;
    public float Efficiency;
    public float DiversityFactor;
    public float EfficiencyFactor;
    public int MaxChainLevel;
    public float ChainFactor;
    public int YearScore;
}
