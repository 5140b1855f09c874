/*
 * Hands out integers like draws from a bag. Each (min, max) pair keeps its own list; every call
 * removes one random value from it, and an empty list is refilled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    public static class FairRandom
    {
        private static readonly Dictionary<(int, int), List<int>> bags = new Dictionary<(int, int), List<int>>();

        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;

            if (!bags.TryGetValue((min, max), out var bag))
            {
                bag = new List<int>();
                bags[(min, max)] = bag;
            }

            if (bag.Count == 0)
            {
                // Max is included, unlike Unity's integer Random.Range: Range(1, 3) returns 1, 2
                // and 3 in some order before any value repeats.
                for (var i = min; i <= max; i++)
                    bag.Add(i);
            }

            var index = Random.Range(0, bag.Count);
            var value = bag[index];
            bag.RemoveAt(index);
            return value;
        }
    }
}
