/*
 * Marker that covers a single-precision range, taking the range either whole or as start and stop
 * values.
 */
using System;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class MarkerRange : Marker
    {
        private readonly RangeSingle range = RangeSingle.Empty;

        public RangeSingle Range
        {
            get
            {
                // Goes through the virtual GetRange, so a subclass can compute the range instead
                // of using the stored field.
                return this.GetRange();
            }
        }

        public MarkerRange(string name, string id, MarkerCategory category, RangeSingle range) : 
            base(name, id, category)
        {
            this.range = range;
        }

        public MarkerRange(string name, string id, MarkerCategory category, float start, float stop) : 
            this(name, id, category, new RangeSingle(start, stop))
        {
        }

        protected virtual RangeSingle GetRange()
        {
            return this.range;
        }

        /// <summary>
        /// The copy is a plain MarkerRange holding the current Range value, so a range a subclass
        /// computes becomes fixed in the clone.
        /// </summary>
        protected override object OnCloneWithNewName(string name)
        {
            return new MarkerRange(name, Id, Category, Range);
        }
    }
}
