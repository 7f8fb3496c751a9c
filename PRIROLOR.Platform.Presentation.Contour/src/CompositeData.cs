namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Base of the data models bound to a composite control: the transforms run on the data, the
    /// readout data, a property map for the control's own values, and change notification that can
    /// be switched off while a model is being filled.
    /// </summary>
    public abstract class CompositeData : INotifyPropertyChanged, ICloneable, IDisposable
    {
        private readonly TransformContainer transformation = new TransformContainer();
        private IReadoutData readoutData = new ReadoutData();
        private bool disposed;

        protected CompositeData()
        {
            this.transformation.TransformAdded += (s, p) => OnTransformChanged(p, null);
            this.transformation.TransformRemoved += (s, p) => OnTransformChanged(p, null);
            this.transformation.TransformChanged += (s, p, name) => OnTransformChanged(p, name);
        }

        /// <summary>
        /// A copy of other's transforms (the same parameter objects) and readout data.
        /// </summary>
        protected CompositeData(CompositeData other)
            : this()
        {
            if (other == null)
                return;
            foreach (var parameters in other.Transformation)
                this.transformation.Add(parameters);
            this.readoutData = other.ReadoutData?.Clone() as IReadoutData ?? new ReadoutData();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TransformContainer Transformation
        {
            get { return this.transformation; }
        }

        public IReadoutData ReadoutData
        {
            get { return this.readoutData; }
        }

        /// <summary>
        /// While false, no data model reports data changes (all of them, e.g. while many are filled).
        /// </summary>
        public static bool IsUpdateEnabled { get; set; } = true;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnTransformChanged(TransformParameters param, string propertyName)
        {
        }

        protected virtual void OnDispose()
        {
        }

        protected abstract CompositeData OnClone();

        public object Clone()
        {
            return OnClone();
        }

        public void Dispose()
        {
            if (this.disposed)
                return;
            this.disposed = true;
            OnDispose();
        }
    }
}
