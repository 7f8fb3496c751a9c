using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Input;
using Perception.Components;
using Perception.Core.Binding;
using Perception.Core.Property;

namespace Perception.Controls.Extended_Controls.Header
{
    /// <summary>The header's bindings: the caption, the properties and close commands, and the component's own buttons.</summary>
    public class HeaderViewModel : PropertyChanged
    {
        private readonly HeaderModel _model;

        public HeaderViewModel(HeaderModel model, ISheetComponent component, IRestrictions restrictions, Control owner, IEnumerable<ICustomButtom> customButtons = null)
        {
            _model = model;
            Component = component;
            Restrictions = restrictions;
            Owner = owner;
            // The buttons are copied into a new list, and null gives an empty list, so the binding
            // never sees null.
            CustomButtons = new List<ICustomButtom>(customButtons ?? new ICustomButtom[0]);
            PropertiesCommand = new CommandHandler(() => _model.OpenProperties(), null);
            // The second delegate reads the model's CloseEnabled each time it is called.
            CloseCommand = new CommandHandler(() => _model.Close(), () => _model.CloseEnabled);
            ((INotifyPropertyChanged)_model).PropertyChanged += OnModelPropertyChanged;
        }

        public ISheetComponent Component { get; }
        public IRestrictions Restrictions { get; }
        public Control Owner { get; }

        /// <summary>
        /// Read through to the model on every get, never stored, so the values are always current.
        /// </summary>
        public string Caption => _model.Caption;
        public string PropertiesText => _model.PropertiesText;
        public bool CloseEnabled => _model.CloseEnabled;
        public ICommand PropertiesCommand { get; }
        public ICommand CloseCommand { get; }
        public IList<ICustomButtom> CustomButtons { get; }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The model's notifications are re-raised unchanged. They reach the bindings only
            // because the names match this class's Caption and PropertiesText.
            NotifyPropertyChanged(e);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
                ((INotifyPropertyChanged)_model).PropertyChanged -= OnModelPropertyChanged;
            base.DisposeInternal(disposing);
        }
    }
}
