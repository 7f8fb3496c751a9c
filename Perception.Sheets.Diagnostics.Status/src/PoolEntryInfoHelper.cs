/*
 * Compares two pool entry lists by entry name only: two nulls are equal, a single null is not, and
 * different counts are not. Otherwise every name in a must occur somewhere in b, in any order.
 */
using System.Collections.Generic;


namespace Perception.Sheets.Diagnostics.Status
{


    internal class PoolEntryInfoHelper
    {

        static internal bool AreEqual(List<PoolEntryInfo> a, List<PoolEntryInfo> b)
        {
            if (a == null || b == null)
            {
                if (a != b)
                    return false;
                return true;
            }
            if (a.Count != b.Count)
                return false;
            foreach (PoolEntryInfo pe in a)
            {
                // Only membership is checked, so a = [x, x] and b = [x, y] compare as equal.
                if (b.FindIndex(delegate(PoolEntryInfo x) { return x.Name == pe.Name; }) == -1)
                {
                    return false;
                }
            }

            return true;
        }


    }
}
