/*
 * Hex helpers on offset coordinates, where a cell's neighbour offsets depend on whether its row is
 * even or odd. The start area is a fixed hexagon of 19 cells.
 */
using System.Collections.Generic;
using UnityEngine;

public static class HexGridUtility
{
    // Neighbour offsets of a cell, by row parity (as BuildingBase has them)
    public static readonly Vector3Int[] hexDirectionsEven =
    {
        new Vector3Int(1, 0, 0),
        new Vector3Int(0, 1, 0),
        new Vector3Int(-1, 1, 0),
        new Vector3Int(-1, 0, 0),
        new Vector3Int(-1, -1, 0),
        new Vector3Int(0, -1, 0)
    };

    /// <summary>
    /// Odd rows shift their diagonal neighbours one column right; for example, (0, 1) touches (0,
    /// 2) and (1, 2) above it.
    /// </summary>
    public static readonly Vector3Int[] hexDirectionsOdd =
    {
        new Vector3Int(1, 0, 0),
        new Vector3Int(1, 1, 0),
        new Vector3Int(0, 1, 0),
        new Vector3Int(-1, 0, 0),
        new Vector3Int(0, -1, 0),
        new Vector3Int(1, -1, 0)
    };

    public static bool isLineEven(int y)
    {
        // Comparing with 0 keeps negative rows correct, since -1 % 2 is -1 in C#.
        return y % 2 == 0;
    }

    // Start cells: rows of 3-4-5-4-3 around (0, 0), as the tutorial map
    public static List<Vector3Int> GetPyramidPositions()
    {
        var positions = new List<Vector3Int>();

        for (int y = -2; y <= 2; y++)
        {
            // Row 0 gives x from -2 to 2, rows ±1 give x from -2 to 1, and rows ±2 give x from -1
            // to 1.
            int count = 5 - System.Math.Abs(y);
            int minX = -(count / 2);

            for (int x = minX; x < minX + count; x++)
                positions.Add(new Vector3Int(x, y, 0));
        }

        return positions;
    }
}
