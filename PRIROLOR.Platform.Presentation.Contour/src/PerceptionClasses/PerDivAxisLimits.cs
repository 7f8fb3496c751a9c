/*
 * Linear axis limits that also provide per-division labels. `AnnotationPerTick` reports the
 * constructor's flag, and a label is the value formatted with precision 2 followed by the given
 * label text, or "?" for NaN.
 */
namespace PRIROLOR.Platform.Presentation.Contour.PerceptionClasses
{
    public class PerDivAxisLimits : LinearAxisLimits, IPerDivAxis
    {
        private bool _annotationPerTick = false;

        public PerDivAxisLimits(float start, float end, bool annotationPerTick) : base(start, end)
        {
            _annotationPerTick = annotationPerTick;
        }

        bool IPerDivAxis.AnnotationPerTick
        {
            get
            {
                return this._annotationPerTick;
            }
        }

        string IPerDivAxis.GetFormattedLabel(float val, string label)
        {
            if (float.IsNaN(val))
            {
                return "?";
            }

            return FloatingPointString.Format(val, 2) + label;
        }
    }
}
