using System.Diagnostics;
using System.Windows;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Represents dots per inch.
    /// </summary>
    [DebuggerDisplay("DotsPerInch({horizontal}, {vertical})")]
    public struct DotsPerInch
    {
        private readonly double horizontal;
        private readonly double vertical;

        /// <summary>
        /// Constructs a dots per inch value.
        /// </summary>
        public DotsPerInch(double horizontal, double vertical)
        {
            // The order of assignments is irrelevant; both fields are readonly and set only here.
            this.vertical = vertical;
            this.horizontal = horizontal;
        }

        /// <summary>
        /// Constructs a dots per inch value.
        /// </summary>
        /// <param name="p"><see cref="Point"/> with values equal to earlier horizontal and vertical value.</param>
        public DotsPerInch(Point p)
            : this(p.X, p.Y)
        {
        }

        /// <summary>
        /// Gets the horizontal dots per inch.
        /// </summary>
        public double Horizontal
        {
            get { return horizontal; }
        }

        /// <summary>
        /// Gets the vertical dots per inch.
        /// </summary>
        public double Vertical
        {
            get { return vertical; }
        }

        /// <summary>
        /// Gets if it contains default Windows value (96).
        /// </summary>
        public bool IsWindowsDefault
        {
            // Only the horizontal value is checked; it is cast to float before the compare, so
            // values very close to 96 count too.
            get { return (float) horizontal == 96; }
        }
    }
}
