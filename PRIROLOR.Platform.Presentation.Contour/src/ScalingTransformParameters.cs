/*
 * Parameters holding one scale factor, enabled from construction. Factor notifies only on a real
 * change, and the name the parameters report is the one the transform registers under.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Multiplies every value by a factor.
    /// </summary>
    public class ScalingTransformParameters : TransformParameters
    {
        private float factor;

        static ScalingTransformParameters()
        {
            // The static constructor registers the transform the first time this type is used,
            // before any instance exists.
            Transformers.Register(new ScalingTransform());
        }

        public ScalingTransformParameters(float factor)
            : base(true)
        {
            this.factor = factor;
        }

        public float Factor
        {
            get { return this.factor; }
            set
            {
                if (value == this.factor) return;
                this.factor = value;
                NotifyPropertyChanged("Factor");
            }
        }

        protected override string GetNameCore()
        {
            return ScalingTransform.InternalName;
        }
    }
}
