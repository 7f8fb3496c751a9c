/*
 * Returns the three axis bounds in the order Lower, Middle, Upper, building a new list on every
 * read so no list instance is shared between callers.
 */
using System.Collections.Generic;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public static class AxisBounds
    {
        public static IEnumerable<AxisBound> Items
        {
            get
            {
                var list = new List<AxisBound>();
                list.Add(AxisBound.Lower);
                list.Add(AxisBound.Middle);
                list.Add(AxisBound.Upper);
                return list;
            }
        }
    }
}
