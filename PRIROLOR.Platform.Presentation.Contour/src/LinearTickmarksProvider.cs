/*
 * Supplies the same normalized linear tickmarks from TickFactory for every axis, leaving out the
 * start tick unless it was requested in the constructor.
 */
using System.Windows;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class LinearTickmarksProvider : ITickmarksProvider
    {
        /// <summary>
        /// False for the parameterless constructor, which makes TickFactory get true and the start
        /// is dropped.
        /// </summary>
        private readonly bool includeStart;

        public LinearTickmarksProvider()
        {
        }

        public LinearTickmarksProvider(bool includeStart)
        {
            this.includeStart = includeStart;
        }

        public float[] GetHorizontalAxisTickmarks(bool majorOnly)
        {
            return TickFactory.GetNormalizedLinear(!this.includeStart);
        }

        /// <summary>
        /// Ignores majorOnly and secondary, so the primary and secondary vertical axes get the same
        /// ticks as the horizontal axis.
        /// </summary>
        public float[] GetVerticalAxisTickmarks(bool majorOnly, bool secondary)
        {
            return this.GetHorizontalAxisTickmarks(majorOnly);
        }
    }
}
