/*
 * Tile kinds are bit flags, so allowed tiles combine with |, and All covers all six kinds.
 */
using System;

[Flags]
public enum TileType
{
    None = 0,
    Prairie = 1 << 0,
    Forest = 1 << 1,
    Mountain = 1 << 2,
    Water = 1 << 3,
    CropField = 1 << 4,
    UnderWater = 1 << 5,
    All = Prairie | Forest | Mountain | Water | CropField | UnderWater
}
