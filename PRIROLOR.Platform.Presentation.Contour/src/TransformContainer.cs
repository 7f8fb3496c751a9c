namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The transforms of a data model, each given by its parameters; they run in ascending Order.
    /// Changes to the list or to a parameter are reported through the events.
    /// </summary>
    public class TransformContainer : IEnumerable<TransformParameters>
    {
        private readonly List<TransformParameters> items = new List<TransformParameters>();

        public event TransformAddedEventHandler TransformAdded;

        public event TransformRemovedEventHandler TransformRemoved;

        public event TransformChangedEventHandler TransformChanged;

        public void Add(TransformParameters parameters)
        {
            if (parameters == null || this.items.Contains(parameters))
                return;
            this.items.Add(parameters);
            parameters.PropertyChanged += OnParametersChanged;
            this.TransformAdded?.Invoke(this, parameters);
        }

        public bool Remove(TransformParameters parameters)
        {
            if (!this.items.Remove(parameters))
                return false;
            parameters.PropertyChanged -= OnParametersChanged;
            this.TransformRemoved?.Invoke(this, parameters);
            return true;
        }

        /// <summary>
        /// The parameters in the order their transforms run (stable for equal orders).
        /// </summary>
        public IEnumerable<TransformParameters> Sorted()
        {
            return this.items.OrderBy(x => x.Order).ToList();
        }

        /// <summary>
        /// The first parameters of type T, with the given transform name when one is given.
        /// </summary>
        public T GetParameters<T>(string name = null) where T : TransformParameters
        {
            return this.items.OfType<T>().FirstOrDefault(x => name == null || x.Name == name);
        }

        private void OnParametersChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.TransformChanged?.Invoke(this, (TransformParameters)sender, e.PropertyName);
        }

        public IEnumerator<TransformParameters> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
