/*
 * Shuffles a list in place with a Fisher–Yates pass using one shared Random. Each position n, from
 * the end down to 1, swaps with a random index from 0 to n. Lists of zero or one item are
 * unchanged.
 */
using System;
using System.Collections.Generic;

public static class ListExtensions
{
    private readonly static System.Random _rng = new System.Random();
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = _rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
