using System;
using System.ComponentModel;

namespace Perception.Core.Property
{
    /// <summary>
    /// Base of the program's observable objects: raises PropertyChanged by name and disposes once,
    /// through DisposeInternal, which derived classes override and call back.
    /// </summary>
    public class PropertyChanged : INotifyPropertyChanged, IDisposable
    {
        private PropertyChangedEventHandler _propertyChanged;
        private bool _disposed;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Overrides call this base last; it drops the PropertyChanged subscribers.
        /// </summary>
        /// <summary>
        /// Follows the property changes of another object (once, however often it is called).
        /// </summary>
        protected void HookPropertyChanged<T>(T source, PropertyChangedEventHandler handler) where T : class
        {
            (source as INotifyPropertyChanged).HookPropertyChanged(handler);
        }

        protected void UnhookPropertyChanged<T>(T source, PropertyChangedEventHandler handler) where T : class
        {
            (source as INotifyPropertyChanged).UnhookPropertyChanged(handler);
        }

        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
                _propertyChanged = null;
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            DisposeInternal(true);
            GC.SuppressFinalize(this);
        }
    }
}
