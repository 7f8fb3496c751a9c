using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Perception.Core.Property
{
    /// <summary>
    /// An observable object that also holds validation errors per property name, as views read
    /// them through INotifyDataErrorInfo.
    /// </summary>
    public class PropertyChangedErrorInfo : PropertyChanged, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<object>> _errors = new Dictionary<string, List<object>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _errors.Count > 0;

        public IEnumerable GetErrors(string propertyName)
        {
            List<object> errors;
            return propertyName != null && _errors.TryGetValue(propertyName, out errors) ? errors : null;
        }

        /// <summary>
        /// Replaces the errors of a property; null or no errors clear them. Tells of the change when
        /// there were errors before or are now.
        /// </summary>
        protected void SetErrors(string propertyName, IEnumerable errors)
        {
            var list = new List<object>();
            if (errors != null)
            {
                foreach (object error in errors)
                    list.Add(error);
            }

            bool had = _errors.Remove(propertyName);
            if (list.Count > 0)
                _errors[propertyName] = list;
            if (had || list.Count > 0)
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        public static void HookDataErrorChanged<T>(T source, EventHandler<DataErrorsChangedEventArgs> handler) where T : INotifyDataErrorInfo
        {
            source.HookDataErrorChanged(handler);
        }

        public static void UnhookDataErrorChanged<T>(T source, EventHandler<DataErrorsChangedEventArgs> handler) where T : INotifyDataErrorInfo
        {
            source.UnhookDataErrorChanged(handler);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
                ErrorsChanged = null;
            base.DisposeInternal(disposing);
        }
    }
}
