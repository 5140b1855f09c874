/*
 * Steps an enum value to the next or previous entry in Enum.GetValues order, wrapping at either
 * end; value types that are not enums throw ArgumentException.
 */
using System;

public static class Extensions
{
    public static T Next<T>(this T src) where T : struct
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException(String.Format("Argument {0} is not an Enum", typeof(T).FullName));
        }

        var Arr = (T[]) Enum.GetValues(src.GetType());
        // An undefined value gets index -1, so Next returns the first entry and Previous the last.
        var j = Array.IndexOf<T>(Arr, src) + 1;
        // For A, B, C, Next of C gives index 3, which equals the length, so it wraps to A.
        return (Arr.Length == j) ? Arr[0] : Arr[j];
    }

    public static T Previous<T>(this T src) where T : struct
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException(String.Format("Argument {0} is not an Enum", typeof(T).FullName));
        }

        var Arr = (T[]) Enum.GetValues(src.GetType());
        var j = Array.IndexOf<T>(Arr, src) - 1;
        return (j >= 0) ? Arr[j] : Arr[Arr.Length - 1];
    }
}
