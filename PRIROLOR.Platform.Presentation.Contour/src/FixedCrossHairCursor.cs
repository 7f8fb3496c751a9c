/*
 * Carries a fixed vertical position and otherwise does nothing. It is never visible, has an empty
 * point and a zero frequency offset, and draws nothing. Every Set, Move and Synchronize call
 * returns false. Clone passes the same valueUnit reference to the new instance.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace PRIROLOR.Platform.Presentation.Contour
{
    internal sealed class FixedCrossHairCursor : IFixedCrossHairCursor
    {
        readonly IValueUnit valueUnit;


        public FixedCrossHairCursor(IValueUnit valueUnit)
        {
            this.valueUnit = valueUnit;
        }


        IValueUnit IFixedCrossHairCursor.VerticalPosition
        {
            get
            {
                return valueUnit;
            }
        }

        /// <summary>
        /// The setters are empty, so assigned values are discarded and the getters keep returning
        /// these constants.
        /// </summary>
        public double FrequencyOffset { get { return 0; } set { } }

        public PixelPoint Point { get { return PixelPoint.Empty; } set { } }

        public bool IsAdornerVisible { get { return false; } set { } }
        public bool IsVisible { get { return false; } set { } }

        public string Name { get { return "Fixed"; } }
        public Key ToggleKey { get { return Key.Zoom; } }

        public Object Clone() { return new FixedCrossHairCursor(valueUnit); }

        public bool Move(CursorMoveDirection direction, Int32 step, IPlotData plotData, PixelSize pixelSize, ICursorContainer owner, bool notifyChange) { return false; }
        public void Render(WriteableBitmap source, IColorTable colorTable, IPlotData plotData, VerticalAxisDir verticalAxisDir, IAxisMapping axisMapping, Visual visual) { }
        public bool SetIsAdornerVisible(bool visible, ICursorContainer owner, bool notifyChange) { return false; }
        public bool SetIsVisible(bool visible, ICursorContainer owner, bool notifyChange) { return false; }
        public bool SetPoint(PixelPoint point, ICursorContainer owner, bool notifyChange) { return false; }
        public bool Synchronize(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, IAxisMapping axisMapping, bool notifyChange) { return false; }
    }
}
