// Stand-in for UnityEngine.Tilemaps.TileBase, Tile and TileFlags (Unity engine, not rebuilt).
using System;

namespace UnityEngine.Tilemaps
{
    [Flags]
    public enum TileFlags
    {
        None = 0,
        /// <summary>The tile's colour wins: Tilemap.SetColor does nothing on the cell.</summary>
        LockColor = 1
    }

    public abstract class TileBase : ScriptableObject
    {
        /// <summary>The colour a cell takes when this tile is set on it.</summary>
        internal virtual Color CellColor => Color.white;

        /// <summary>The flags a cell takes when this tile is set on it.</summary>
        internal virtual TileFlags CellFlags => TileFlags.None;
    }

    public class Tile : TileBase
    {
        public Sprite sprite { get; set; }

        /// <summary>
        /// Read-only here; Unity's Tile.color can be set.
        /// </summary>
        public Color color { get; } = Color.white;

        /// <summary>As in Unity, a new Tile locks its colour.</summary>
        public TileFlags flags { get; } = TileFlags.LockColor;

        internal override Color CellColor => color;

        internal override TileFlags CellFlags => flags;
    }
}
