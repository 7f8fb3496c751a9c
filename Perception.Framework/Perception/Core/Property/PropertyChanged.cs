using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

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
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        /// <summary>
        /// True for objects a view binds to: their changes are told on the thread that created them.
        /// </summary>
        protected virtual bool IsDataBindingUsed => false;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var args = new PropertyChangedEventArgs(propertyName);
            if (IsDataBindingUsed && _context != null && _context != SynchronizationContext.Current)
                _context.Post(state => _propertyChanged?.Invoke(this, args), null);
            else
                _propertyChanged?.Invoke(this, args);
        }

        /// <summary>Passes on a change told by another object.</summary>
        protected void NotifyPropertyChanged(PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e?.PropertyName);
        }

        /// <summary>
        /// Tells several properties changed.
        /// </summary>
        protected void NotifyPropertyChanged(params string[] propertyNames)
        {
            foreach (var name in propertyNames)
                NotifyPropertyChanged(name);
        }

        /// <summary>Hooks a handler on an observable object once; a null object is ignored.</summary>
        public static void HookPropertyChanged<T>(T source, PropertyChangedEventHandler handler) where T : class
        {
            source.HookPropertyChanged(handler);
        }

        public static void UnhookPropertyChanged<T>(T source, PropertyChangedEventHandler handler) where T : class
        {
            source.UnhookPropertyChanged(handler);
        }

        /// <summary>
        /// Overrides call this base last; it drops the PropertyChanged subscribers.
        /// </summary>
        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
                _propertyChanged = null;
        }

        /// <summary>
        /// True once Dispose has run.
        /// </summary>
        protected bool IsDisposed => _disposed;

        /// <summary>
        /// True while Dispose runs.
        /// </summary>
        protected bool IsDisposing { get; private set; }

        public void Dispose()
        {
            if (_disposed)
                return;
            IsDisposing = true;
            DisposeInternal(true);
            IsDisposing = false;
            _disposed = true;
            GC.SuppressFinalize(this);
        }
    }
}
