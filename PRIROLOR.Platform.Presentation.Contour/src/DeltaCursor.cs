/*
 * Vertical delta cursor named "Delta"; cloning returns a fresh instance of the same kind.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    internal class DeltaCursor : VerticalDeltaCursor
    {
        public DeltaCursor()
            : base("Delta")
        {
        }

        protected override ICursor OnClone()
        {
            return new DeltaCursor();
        }
    }
}
