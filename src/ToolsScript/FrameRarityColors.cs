/*
 * Singleton that supplies card frame colours: a rarity colour per resource level and one colour
 * for houses. Duplicate instances destroy their GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class FrameRarityColors : MonoBehaviour
{
    public static FrameRarityColors Instance { get; private set; }

    [Header("Rarity colors (index = level - 1)")]
    [SerializeField] private List<Color> rarityColors = new List<Color>();

    [Header("House color")]
    [SerializeField] private Color houseColor = Color.white;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    public Color GetRarityColor(int resourceLevel)
    {
        if (resourceLevel <= 0)
            return Color.white;

        // Level 1 maps to entry 0; level 0 or below, or above the list size, returns white.
        if (resourceLevel > rarityColors.Count)
            return Color.white;

        return rarityColors[resourceLevel - 1];
    }

    public Color GetHouseColor()
    {
        return houseColor;
    }
}
