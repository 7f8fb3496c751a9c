/*
 * Time axis limits that add per-division labels. `AnnotationPerTick` reports the constructor's
 * flag. A label is `AbsoluteStart` plus `val` seconds, formatted with the inherited `tickFormat`,
 * or "?" when `val` is NaN.
 */
using System;

namespace PRIROLOR.Platform.Presentation.Contour.PerceptionClasses
{
    public class TimePerDivAxisLimits : TimeAxisLimits, IPerDivAxis
    {
        private bool _annotationPerTick = false;

        public TimePerDivAxisLimits(DateTime absStart, float start, float step, int length, AxisLimitOrigin origin, object userObject, bool annotationPerTick)
        : base(absStart, start, step, length, origin, userObject)
        {
            _annotationPerTick = annotationPerTick;
        }

        bool IPerDivAxis.AnnotationPerTick
        {
            get
            {
                return _annotationPerTick;
            }
        }

        string IPerDivAxis.GetFormattedLabel(float val, string label)
        {
            if (float.IsNaN(val))
            {
                return "?";
            }

            // The `label` argument is not used here, and `val` is read as seconds after
            // `AbsoluteStart`.
            return (this.AbsoluteStart + TimeSpan.FromSeconds(val)).ToString(this.tickFormat);
        }
    }
}
