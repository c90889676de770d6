using System;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// Process-wide random source. Every draw goes through one System.Random, so the same seed replays
/// the same sequence only if the calls come in the same order.
/// </summary>
public static class GameRng
{
    private static Random _rng;
    private static int _seed;

    static GameRng()
    {
        // Default behavior: make every game different.
        ReseedFromTime();
    }

    public static int Seed => _seed;

    /// <summary>
    /// Reset the RNG with a specific seed (used when launching a challenge).
    /// </summary>
    public static int Reseed(int seed)
    {
        _seed = seed;
        _rng = new Random(_seed);
        return _seed;
    }

    /// <summary>
    /// Reset the RNG from time (used by normal games / random seed option).
    /// </summary>
    public static int ReseedFromTime()
    {
        // The chosen seed is stored and returned, so a time-based game can be replayed later with
        // Reseed.
        return Reseed(Environment.TickCount ^ Stopwatch.GetTimestamp().GetHashCode());
    }

    public static int Next(int max)
    {
        return _rng.Next(max);
    }

    public static int Next(int min, int max)
    {
        return _rng.Next(min, max);
    }

    public static double NextDouble()
    {
        return _rng.NextDouble();
    }

    public static void Shuffle<T>(IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // Fisher–Yates shuffle: j is drawn from 0..i inclusive, so an item may stay in place.
            // Lists of 0 or 1 items are left untouched.
            int j = _rng.Next(i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }
}
