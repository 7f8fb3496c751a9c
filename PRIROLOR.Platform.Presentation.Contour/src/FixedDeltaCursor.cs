/*
 * Provides a delta cursor whose start and stop indices are fixed at construction; it refuses every
 * move and reports itself read-only.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    internal class FixedDeltaCursor : VerticalDeltaCursor
    {
        public FixedDeltaCursor(string name, int indexStart, int indexStop)
            : base(name)
        {
            this.indexStart = indexStart;
            this.indexStop = indexStop;

        }

        public FixedDeltaCursor(int indexStart, int indexStop)
            : this("FixedDelta", indexStart, indexStop)
        {
        }


        protected override ICursor OnClone()
        {
            // The clone keeps the name and both indices.
            return new FixedDeltaCursor(this.Name, this.IndexStart, IndexStop);
        }


        protected override bool OnMove(CursorMoveDirection direction, int step, IPlotData plotData, PixelSize pixelSize, ICursorContainer owner, bool notifyChange)
        {
            return false;
        }

        protected override bool GetIsReadOnly()
        {
            return true;
        }
    }
}
