/*
 * Holds the run score and the best score kept in PlayerPrefs, and turns a year's results into
 * points. The points are gold paid times a multiplier of 1 plus three bonuses: type diversity, the
 * share of buildings that are active, and the longest chain. Each bonus is capped by an inspector
 * setting. IncrementRunScore adds to the run total, and SaveScore stores it as the best when it is
 * higher.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{

    public static ScoreManager Instance { get; private set; }

    [Header("Scoring Settings")]
    [Range(0f, 1f)] public float diversityPerType = 0.10f;
    [Range(0f, 2f)] public float diversityMaxBonus = 0.8f;
    [Range(0f, 2f)] public float efficiencyMaxBonus = 0.4f;
    [Range(0f, 2f)] public float chainMaxBonus = 0.5f;
    [Min(1)] public int targetChainLength = 4;

    public int actualScore;
    public int bestScore;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Start()
    {
        bestScore = PlayerPrefs.GetInt("BestScore", 0);
        Debug.Log($"Retrieve best score : {bestScore}");
    }

    /// <summary>
    /// Example with the defaults: 100 gold, 5 types, 3 of 4 buildings active and a chain of 2 give
    /// diversity 0.5, efficiency 0.3 and focus 0.25, so the multiplier is 2.05 and the result is
    /// 205.
    /// </summary>
    public int CalculateAnnualScore(
        int goldPaid,
        int diversityCount,
        int activeBuildings,
        int totalBuildings,
        int maxChainLength)
    {
        // Base points = gold spent
        float basePoints = Mathf.Max(0, goldPaid);

        // Diversity bonus
        float diversityBonus = Mathf.Clamp01(diversityCount * diversityPerType);
        // Clamp01 has already capped the bonus at 1, so the real ceiling is the smaller of 1 and
        // diversityMaxBonus.
        diversityBonus = Mathf.Min(diversityBonus, diversityMaxBonus);

        // Efficiency bonus
        float efficiency = (totalBuildings > 0) ? (float)activeBuildings / totalBuildings : 0f;
        float efficiencyBonus = efficiency * efficiencyMaxBonus;

        // Focus bonus
        float focusBonus = Mathf.Clamp01((float)maxChainLength / Mathf.Max(1, targetChainLength)) * chainMaxBonus;

        // Final score
        float multiplier = 1f + diversityBonus + efficiencyBonus + focusBonus;
        return Mathf.RoundToInt(basePoints * multiplier);
    }

    public void IncrementRunScore(int score)
    {
        actualScore += score;
        SaveScore();
    }

    public void SaveScore()
    {
        if (actualScore > bestScore)
        {
            PlayerPrefs.SetInt("BestScore", actualScore);
            PlayerPrefs.Save();
            Debug.Log($"Saving new best score : {actualScore}");
        }
    }
}
