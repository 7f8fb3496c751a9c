using System.Drawing;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The parts of a block-style frame: the header bar at its top.
    /// </summary>
    internal static class BlockRectangleCalculator
    {
        internal const int HeaderHeight = 30;

        internal static Rectangle GetBlockHeaderRectangle(Rectangle bounds)
        {
            return new Rectangle(bounds.Left, bounds.Top, bounds.Width, System.Math.Min(HeaderHeight, bounds.Height));
        }
    }
}
