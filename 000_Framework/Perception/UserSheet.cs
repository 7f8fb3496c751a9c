using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Components;

namespace Perception
{
    /// <summary>
    /// The sheet the user fills with components (displays, tables, meters): components are added by their
    /// interface (AddComponent), kept under their user names with the component manager, and stored with the
    /// workbench.
    /// </summary>
    [Serializable]
    [SheetInformationProvider(typeof(UserSheetInfoProvider))]
    public class UserSheet : SheetBase, IUserSheet, IDeserializationCallback
    {
        private const string serComponents = "UserSheet.Components";
        private Icon _icon;
        private List<ISerializable> _serializedComponents;

        public UserSheet()
        {
        }

        /// <summary>The formatter makes the components after the sheet: they are added once the whole workbench is read.</summary>
        protected UserSheet(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            _serializedComponents = (List<ISerializable>)info.GetValue(serComponents, typeof(List<ISerializable>));
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            foreach (Control component in _serializedComponents)
                AddComponentControl(component);
            _serializedComponents = null;
        }

        public override Icon Icon
        {
            get { return _icon; }
        }

        Icon IUserSheet.Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        /// <summary>The first display component of the sheet, or null.</summary>
        public object ActiveDisplay
        {
            get
            {
                foreach (Control control in Controls)
                    if (control is Interfaces.IDisplay)
                        return control;
                return null;
            }
        }

        public T AddComponent<T>() where T : class
        {
            Type type = ComponentFactory.GetComponentType(typeof(T));
            if (type == null)
                return null;
            Control component = ComponentFactory.Create(typeof(T), ComponentManager.Instance.CreateUniqueName(type.Name));
            AddComponentControl(component);
            return component as T;
        }

        private void AddComponentControl(Control component)
        {
            Controls.Add(component);
            component.BringToFront();
            ComponentManager.Instance.Add(component);
            var sheetComponent = component as ISheetComponent;
            if (sheetComponent != null)
                sheetComponent.DeleteRequested += OnComponentDeleteRequested;
        }

        private void OnComponentDeleteRequested(object sender, EventArgs e)
        {
            RemoveComponent(sender as Control);
        }

        private void RemoveComponent(Control component)
        {
            if (component == null)
                return;
            var sheetComponent = component as ISheetComponent;
            if (sheetComponent != null)
                sheetComponent.DeleteRequested -= OnComponentDeleteRequested;
            ComponentManager.Instance.Remove(component);
            Controls.Remove(component);
            component.Dispose();
        }

        public void ClearSheet()
        {
            var components = new List<Control>();
            foreach (Control control in Controls)
                components.Add(control);
            foreach (Control component in components)
                RemoveComponent(component);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Listed by their interface: the formatter refuses a list of Control, a type it cannot store.
            var components = new List<ISerializable>();
            foreach (Control control in Controls)
                if (control is ISerializable)
                    components.Add((ISerializable)control);
            info.AddValue(serComponents, components);
        }
    }
}
