/*
 * Compares two strings in natural order, walking both with separate indexes: a run of digits in
 * each is compared as a whole number, and other characters are compared one at a time without
 * regard to case.
 */
using System;

namespace Perception.Win32
{
    /// <summary>The shell's string helpers, done in managed code.</summary>
    public static class Shlwapi
    {
        /// <summary>Compares as Explorer sorts file names: digit runs by their value, the rest case-insensitively.</summary>
        public static int StrCmpLogicalW(string x, string y)
        {
            // If either side is null, the ordinal comparison decides, which puts null before any
            // string.
            if (x == null || y == null)
                return string.CompareOrdinal(x, y);
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are dropped, so "007" and "7" both become "7" and compare
                    // equal. A longer remaining run is the larger number, and runs of equal length
                    // compare digit by digit.
                    string a = x.Substring(si, i - si).TrimStart('0');
                    string b = y.Substring(sj, j - sj).TrimStart('0');
                    if (a.Length != b.Length)
                        return a.Length < b.Length ? -1 : 1;
                    int c = string.CompareOrdinal(a, b);
                    if (c != 0)
                        return c < 0 ? -1 : 1;
                    continue;
                }
                int d = string.Compare(x[i].ToString(), y[j].ToString(), StringComparison.OrdinalIgnoreCase);
                if (d != 0)
                    return d < 0 ? -1 : 1;
                i++;
                j++;
            }
            // Once either string runs out, the one with characters left sorts after, so "file"
            // comes before "file1".
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
