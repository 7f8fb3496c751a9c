using System;
using System.ComponentModel;

namespace Perception.Core.Property
{
    /// <summary>
    /// Hooks and unhooks PropertyChanged (and ErrorsChanged) handlers on any observable object; a
    /// null object is ignored and a handler is never hooked twice.
    /// </summary>
    public static class PropertyChangedExtensions
    {
        public static void HookPropertyChanged<T>(this T source, PropertyChangedEventHandler handler) where T : INotifyPropertyChanged
        {
            if (source == null || handler == null)
                return;
            source.PropertyChanged -= handler;
            source.PropertyChanged += handler;
        }

        public static void UnhookPropertyChanged<T>(this T source, PropertyChangedEventHandler handler) where T : INotifyPropertyChanged
        {
            if (source == null || handler == null)
                return;
            source.PropertyChanged -= handler;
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
