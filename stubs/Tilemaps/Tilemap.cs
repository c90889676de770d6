// Stand-in for UnityEngine.Tilemaps.Tilemap (Unity engine, not rebuilt): a real store of tiles with a colour
// and flags per cell, on Unity's pointy-top hexagon layout (odd rows shifted half a cell right, rows 0.75 of
// a cell apart; a hex cell's anchor is its centre, so CellToWorld and GetCellCenterWorld agree).
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public sealed class Tilemap : Behaviour
    {
        private sealed class Cell
        {
            internal TileBase tile;
            internal Color color;
            internal TileFlags flags;
        }

        private readonly Dictionary<Vector3Int, Cell> cells = new Dictionary<Vector3Int, Cell>();

        /// <summary>The grid's cell size (in Unity it comes from the parent Grid).</summary>
        public Vector3 cellSize { get; } = new Vector3(1f, 1f, 0f);

        /// <summary>The cells that hold tiles (z from 0, size z 1 for a flat map); zero when empty.</summary>
        public BoundsInt cellBounds
        {
            get
            {
                if (cells.Count == 0) return new BoundsInt(0, 0, 0, 0, 0, 0);
                int minX = int.MaxValue, minY = int.MaxValue, minZ = int.MaxValue;
                int maxX = int.MinValue, maxY = int.MinValue, maxZ = int.MinValue;
                foreach (var p in cells.Keys)
                {
                    minX = Math.Min(minX, p.x);
                    minY = Math.Min(minY, p.y);
                    minZ = Math.Min(minZ, p.z);
                    maxX = Math.Max(maxX, p.x);
                    maxY = Math.Max(maxY, p.y);
                    maxZ = Math.Max(maxZ, p.z);
                }
                return new BoundsInt(minX, minY, minZ, maxX - minX + 1, maxY - minY + 1, maxZ - minZ + 1);
            }
        }

        /// <summary>Sets (or, with null, removes) the tile of a cell; the cell takes the tile's colour and flags.</summary>
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                cells.Remove(position);
                return;
            }
            cells[position] = new Cell { tile = tile, color = tile.CellColor, flags = tile.CellFlags };
        }

        public TileBase GetTile(Vector3Int position)
        {
            return cells.TryGetValue(position, out var cell) ? cell.tile : null;
        }

        public bool HasTile(Vector3Int position) => cells.ContainsKey(position);

        public void ClearAllTiles() => cells.Clear();

        /// <summary>Does nothing on an empty cell or on a cell whose flags lock its colour.</summary>
        public void SetColor(Vector3Int position, Color color)
        {
            if (cells.TryGetValue(position, out var cell) && (cell.flags & TileFlags.LockColor) == 0) cell.color = color;
        }

        public Color GetColor(Vector3Int position)
        {
            return cells.TryGetValue(position, out var cell) ? cell.color : Color.white;
        }

        public void SetTileFlags(Vector3Int position, TileFlags flags)
        {
            if (cells.TryGetValue(position, out var cell)) cell.flags = flags;
        }

        /// <summary>The centre of a cell in the tilemap's local space (pointy-top hexagons).</summary>
        private Vector3 CellToLocal(Vector3Int position)
        {
            bool oddRow = (position.y & 1) == 1;
            return new Vector3(
                (position.x + (oddRow ? 0.5f : 0f)) * cellSize.x,
                position.y * 0.75f * cellSize.y,
                position.z * cellSize.z);
        }

        public Vector3 CellToWorld(Vector3Int position) => transform.TransformPoint(CellToLocal(position));

        public Vector3 GetCellCenterWorld(Vector3Int position) => CellToWorld(position);

        /// <summary>The cell whose hexagon holds the point: the nearest centre, measured with the rows'
        /// spacing made regular, so the cells are exactly the drawn hexagons.</summary>
        private Vector3Int LocalToCell(Vector3 localPosition)
        {
            float sx = cellSize.x == 0f ? 1f : cellSize.x;
            float sy = cellSize.y == 0f ? 1f : cellSize.y;
            double u = localPosition.x / sx;
            double v = localPosition.y / (0.75 * sy);
            int z = cellSize.z == 0f ? 0 : (int)Math.Round(localPosition.z / cellSize.z);
            int baseRow = (int)Math.Floor(v);
            const double rowHeight = 0.75 * 2.0 / 1.7320508075688772; // row spacing in units of the cell width, made regular
            int bestX = 0, bestY = 0;
            double best = double.MaxValue;
            for (int row = baseRow - 1; row <= baseRow + 2; row++)
            {
                double shift = (row & 1) == 1 ? 0.5 : 0.0;
                int guess = (int)Math.Round(u - shift);
                for (int col = guess - 1; col <= guess + 1; col++)
                {
                    double dx = u - (col + shift);
                    double dy = (v - row) * rowHeight;
                    double d = dx * dx + dy * dy;
                    if (d < best)
                    {
                        best = d;
                        bestX = col;
                        bestY = row;
                    }
                }
            }
            return new Vector3Int(bestX, bestY, z);
        }

        public Vector3Int WorldToCell(Vector3 worldPosition) => LocalToCell(transform.InverseTransformPoint(worldPosition));
    }
}
