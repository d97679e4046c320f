using System;
using System.Collections.Generic;
using System.Globalization;

public static class Extensions
{
    private static readonly string[] SUFFIXES = { "", "K", "M", "B", "T" };

    /// <summary>
    /// Short money text: the whole number below 1000, above that K, M, B or T with up to two
    /// decimals, e.g. 1690 gives "1.69K".
    /// </summary>
    public static string ToShortString(this double value)
    {
        int suffix = 0;
        while (Math.Abs(value) >= 1000 && suffix < SUFFIXES.Length - 1)
        {
            value /= 1000;
            suffix++;
        }
        if (suffix == 0)
        {
            return Math.Floor(value).ToString("0", CultureInfo.InvariantCulture);
        }
        return value.ToString("0.##", CultureInfo.InvariantCulture) + SUFFIXES[suffix];
    }

    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
