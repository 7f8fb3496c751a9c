/*
 * Wraps a fixed set of markers in a read-only collection, with a shortcut constructor that builds
 * a collection holding one range marker.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
    internal class MarkerCollection : FixedCollection<Marker>, IMarkerCollection, IReadOnlyCollection<Marker>, IEnumerable<Marker>, IEnumerable
    {
        /// <summary>
        /// Each access creates a new empty collection, so two reads of Empty are separate
        /// instances.
        /// </summary>
        public static IMarkerCollection Empty
        {
            get
            {
                return new MarkerCollection(new Marker[0]);
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Enumerates at most one element to decide emptiness.
                return !this.Any<Marker>();
            }
        }

        public MarkerCollection(IEnumerable<Marker> list) : base(list)
        {
        }

        /// <summary>
        /// Builds a one-element collection holding a MarkerRange made from the given values.
        /// </summary>
        public MarkerCollection(string name, string id, MarkerCategory category, RangeSingle range)
            : base(new Marker[]
            {
                new MarkerRange(name, id, category, range)
            })
        {
        }
    }
}
