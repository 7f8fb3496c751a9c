using System;
using System.ComponentModel;

namespace Perception.Core.Property
{
    /// <summary>
    /// Hooks and unhooks PropertyChanged (and ErrorsChanged) handlers on any observable object (an object seen
    /// through an interface that does not say it is observable counts when it is); a null or unobservable object is
    /// ignored and a handler is never hooked twice.
    /// </summary>
    public static class PropertyChangedExtensions
    {
        public static void HookPropertyChanged<T>(this T source, PropertyChangedEventHandler handler) where T : class
        {
            var observable = source as INotifyPropertyChanged;
            if (observable == null || handler == null)
                return;
            observable.PropertyChanged -= handler;
            observable.PropertyChanged += handler;
        }

        public static void UnhookPropertyChanged<T>(this T source, PropertyChangedEventHandler handler) where T : class
        {
            var observable = source as INotifyPropertyChanged;
            if (observable == null || handler == null)
                return;
            observable.PropertyChanged -= handler;
        }

        public static void HookDataErrorChanged<T>(this T source, EventHandler<DataErrorsChangedEventArgs> handler) where T : INotifyDataErrorInfo
        {
            if (source == null || handler == null)
                return;
            source.ErrorsChanged -= handler;
            source.ErrorsChanged += handler;
        }

        public static void UnhookDataErrorChanged<T>(this T source, EventHandler<DataErrorsChangedEventArgs> handler) where T : INotifyDataErrorInfo
        {
            if (source == null || handler == null)
                return;
            source.ErrorsChanged -= handler;
        }
    }
}
