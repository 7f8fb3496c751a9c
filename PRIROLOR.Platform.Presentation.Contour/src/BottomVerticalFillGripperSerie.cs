namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Collections.Generic;
    using System.Windows.Media;

    /// <summary>
    /// Serie that represents a fill from two grippers to the bottom of the screen.
    /// </summary>
    public class BottomVerticalFillGripperSerie : VerticalFillGripperSerie
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BottomVerticalFillGripperSerie"/> class.
        /// </summary>
        /// <param name="name">The serie name.</param>
        /// <param name="list">The grippers source.</param>
        /// <param name="fillColor">The fill color.</param>
        /// <param name="fillOpasity">The fill opasity.</param>
        public BottomVerticalFillGripperSerie(string name, IList<IGripper> list, Color fillColor, double fillOpasity)
            : base(name, list, fillColor, fillOpasity)
        {
        }

        /// <summary>
        /// Gets the filling direction.
        /// </summary>
        /// <returns>Returns <see cref="FillDirection.Down"/>.</returns>
        protected override FillDirection GetFillDirection()
        {
            // Fills from the two grippers down to the bottom of the plot instead of up.
            return FillDirection.Down;
        }
    }
}
