/*
 * Runs a check on a tile as if it had a different type, then restores the real type even if the
 * check throws; a null node returns false.
 */
using System;

public static class TileNodeExtensions
{
    public static bool WithTempType(this TileNode node, TileType tempType, Func<TileNode, bool> evaluator)
    {
        if (node == null) return false;

        TileType backup = node.tileType;
        node.tileType = tempType;
        try
        {
            return evaluator(node);
        }
        finally
        {
            node.tileType = backup;
        }
    }
}
