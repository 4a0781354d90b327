/*
 * In-place Fisher-Yates shuffle: walking from the end, each slot swaps with a random index at or
 * below it.
 */
using System.Collections.Generic;
using System;

public static class ListShuffleExtention
{
    public static void Shuffle<T>(this IList<T> list)
    {
        var rng = new System.Random();
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            (list[k], list[n]) = (list[n], list[k]);
        }
    }
}
