/*
 * Returns a uniform random element; the int Random.Range excludes its upper bound, so indices run
 * from 0 to Length-1.
 */
using UnityEngine;

namespace PartaGames.Utils
{
    public static class ArrayExtensions
    {
        public static T GetRandom<T>(this T[] array)
        {
            return array[Random.Range(0, array.Length)];
        }
    }
}
