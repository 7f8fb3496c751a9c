using System;

namespace Perception.Win32
{
    /// <summary>
    /// The shell's string functions.
    /// </summary>
    public static class Shlwapi
    {
        /// <summary>
        /// Compares two texts as the shell sorts file names: case-insensitively, runs of digits by their value
        /// ("a2" before "a10"). Negative, zero or positive like String.Compare.
        /// </summary>
        public static int StrCmpLogicalW(string x, string y)
        {
            x = x ?? string.Empty;
            y = y ?? string.Empty;
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    string nx = x.Substring(si, i - si).TrimStart('0');
                    string ny = y.Substring(sj, j - sj).TrimStart('0');
                    if (nx.Length != ny.Length)
                        return nx.Length < ny.Length ? -1 : 1;
                    int digits = string.CompareOrdinal(nx, ny);
                    if (digits != 0)
                        return Math.Sign(digits);
                    continue;
                }
                int c = string.Compare(x[i].ToString(), y[j].ToString(), StringComparison.CurrentCultureIgnoreCase);
                if (c != 0)
                    return Math.Sign(c);
                i++;
                j++;
            }
            return Math.Sign((x.Length - i) - (y.Length - j));
        }
    }
}
