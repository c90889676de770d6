/*
 * Shared UI colors as static readonly Color values, some built from Color32 bytes and some from
 * 0–1 floats.
 */
using UnityEngine;

public static class Constants
{
    /// <summary>
    /// Color32 converts implicitly to Color, dividing each byte by 255.
    /// </summary>
    public static readonly Color COLOR_TAXES = new Color32(0xEF, 0x4A, 0x4A, 0xFF);
    public static readonly Color COLOR_HOUSE_BUILDING = new Color(0.992f, 0.847f, 0.553f);
    public static readonly Color COLOR_ACTION = new Color(0.643f, 0.933f, 0.62f);
    public static readonly Color COLOR_RESOURCE_BUILDING = new Color32(0xE3, 0xE3, 0xE3, 0xFF);

    public static readonly Color COLOR_REWARD = new Color32(0xF7, 0xD7, 0x74, 0xFF);

    public static readonly Color COLOR_BACK_CARD = new Color(65f / 255f, 65f / 255f, 65f / 255f);
    public static readonly Color FREEZE_BG_COLOR = new Color(0.8f, 0.9529f, 1f, 1f);
    
}
