/*
 * Holds the horizontal window that CompressionTransform reduces, kept in step with the horizontal
 * axis limits. Autoscaling clears the window so the whole axis is used again, and scrolling sets
 * the window to the new visible limits. The static constructor registers a CompressionTransform
 * with Transformers.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    public class CompressionTransformParameters : TransformParameters
    {
        /// <summary>
        /// Runs before the first instance is created, so constructing parameters is what registers
        /// the transform.
        /// </summary>
        static CompressionTransformParameters()
        {
            // 注册转换
            Transformers.Register(new CompressionTransform());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressionTransformParameters"/> class.
        /// </summary>
        public CompressionTransformParameters()
            : base(true)
        {
        }

        #region Overrides

        protected override string GetNameCore()
        {
            return CompressionTransform.InternalName;
        }

        public override void OnAxisLimitsChanging(AxisOrientation orientation, AxisLimitOrigin origin, CompositeData data)
        {
            base.OnAxisLimitsChanging(orientation, origin, data);

            // Only horizontal changes count; an autoscale empties Range, which the transform reads
            // as the full axis.
            if (orientation == AxisOrientation.Horizontal && origin == AxisLimitOrigin.Autoscale)
            {
                this.Range = RangeSingle.Empty;
            }
        }

        public override void OnAxisLimitsChanged(AxisOrientation orientation, AxisLimits newLimits, CompositeData data)
        {
            base.OnAxisLimitsChanged(orientation, newLimits, data);

            // A horizontal scroll with non-null limits narrows Range to their start and stop
            // values.
            if (orientation == AxisOrientation.Horizontal && newLimits != null && newLimits.Origin == AxisLimitOrigin.Scroll)
            {
                this.Range = new RangeSingle(newLimits.StartValue, newLimits.StopValue);
            }
        }

        #endregion

        public RangeSingle Range
        {
            get { return this.range; }
            // Only this class writes Range, and PropertyChanged is raised only when the value
            // actually differs.
            private set
            {
                if (value == this.range)
                {
                    return;
                }

                this.range = value;
                this.NotifyPropertyChanged("Range");
            }
        }

        private RangeSingle range = RangeSingle.Empty;
    }
}
