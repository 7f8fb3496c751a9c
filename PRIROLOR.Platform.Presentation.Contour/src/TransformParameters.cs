namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.ComponentModel;

    /// <summary>
    /// Settings of one transform of a data chain; the transform itself is found by name in <see cref="Transformers"/>.
    /// </summary>
    public abstract class TransformParameters : INotifyPropertyChanged
    {
        private bool isEnabled;

        protected TransformParameters(bool isEnabled)
        {
            this.isEnabled = isEnabled;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get { return GetNameCore(); } }

        public int Order { get { return GetOrderCore(); } }

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                if (value == this.isEnabled) return;
                this.isEnabled = value;
                NotifyPropertyChanged("IsEnabled");
            }
        }

        protected abstract string GetNameCore();

        /// <summary>
        /// Transforms run in ascending order; 0 unless a transform says otherwise.
        /// </summary>
        protected virtual int GetOrderCore()
        {
            return 0;
        }

        public virtual void OnAxisLimitsChanging(AxisOrientation orientation, AxisLimitOrigin origin, CompositeData data)
        {
        }

        public virtual void OnAxisLimitsChanged(AxisOrientation orientation, AxisLimits newLimits, CompositeData data)
        {
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
