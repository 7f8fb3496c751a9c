namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Parameter block passed to <see cref="ComplexModeTransform"/>.
    /// </summary>
    public class ComplexModeTransformParameters : TransformParameters
    {
        private ComplexMode complexMode;

        /// <summary>
        /// Touching this type registers a ComplexModeTransform with Transformers.
        /// </summary>
        static ComplexModeTransformParameters()
        {
            // 注册转换
            Transformers.Register(new ComplexModeTransform());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexModeTransformParameters"/> class.
        /// </summary>
        public ComplexModeTransformParameters(ComplexMode complexMode)
            : base(true)
        {
            this.complexMode = complexMode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexModeTransformParameters"/> class.
        /// </summary>
        public ComplexModeTransformParameters()
            : this(ComplexMode.Magnitude)
        {
        }

        /// <inheritdoc />
        protected override string GetNameCore()
        {
            return ComplexModeTransform.InternalName;
        }

        /// <summary>
        /// Order value 100 ranks this transform among the others. How the order is used is decided
        /// by the base class.
        /// </summary>
        protected override int GetOrderCore()
        {
            return 100;
        }

        #region Properties

        /// <summary>
        /// Gets/sets complex mode.
        /// </summary>
        /// <value>
        /// The complex mode.
        /// </value>
        public ComplexMode ComplexMode
        {
            get => this.complexMode;
            // Raises a change notification only when the mode really changes.
            set
            {
                if (value == this.complexMode)
                {
                    return;
                }
                this.complexMode = value;
                this.NotifyPropertyChanged("ComplexMode");
            }
        }

        #endregion
    }
}
