/*
 * Keeps component controls on a sheet and manages their lifetime. Components created by
 * AddComponent, read back by OnDeserialization, or pasted from bytes all go through
 * AddComponentControl. It adds each one to Controls, registers it with ComponentManager, tracks
 * display focus in _selectedDisplay and listens for delete requests. RemoveComponent undoes those
 * steps and disposes the control. Cut, copy and paste move the bytes of one
 * BinaryFormatter-serialized display through the clipboard or a file. Printing draws every display
 * onto one page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Perception.Components;
using Perception.Core.Serialization;

namespace Perception
{
    /// <summary>
    /// The sheet the user fills with components (displays, tables, meters): components are added by their
    /// interface (AddComponent), kept under their user names with the component manager, and stored with the
    /// workbench. It prints its displays, and cuts, copies and pastes the selected one (the one the user last entered)
    /// through the clipboard or a file, as the workbench stores it.
    /// </summary>
    [Serializable]
    [SheetInformationProvider(typeof(UserSheetInfoProvider))]
    public class UserSheet : SheetBase, IUserSheet, ICommonEx, IDeserializationCallback
    {
        /// <summary>
        /// The constructor and GetObjectData must both use this key, or stored sheets load without
        /// components.
        /// </summary>
        private const string serComponents = "UserSheet.Components";
        /// <summary>
        /// Copy writes under this format name and Paste reads under it, so other clipboard contents
        /// are ignored.
        /// </summary>
        private const string ClipboardFormat = "Perception.SheetComponent";
        private const string DisplayFileFilter = "Displays (*.pDsp)|*.pDsp|All files (*.*)|*.*";
        private Icon _icon;
        /// <summary>
        /// Set only between the deserializing constructor and OnDeserialization, then null.
        /// </summary>
        private List<ISerializable> _serializedComponents;
        /// <summary>
        /// May still point to a control that was removed, so ActiveDisplay checks its Parent before
        /// using it.
        /// </summary>
        private Control _selectedDisplay;

        public UserSheet()
        {
        }

        /// <summary>The formatter makes the components after the sheet: they are added once the whole workbench is read.</summary>
        protected UserSheet(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The list's elements may not be complete yet, so adding them waits for the
            // deserialization callback.
            _serializedComponents = (List<ISerializable>)info.GetValue(serComponents, typeof(List<ISerializable>));
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // GetObjectData stores only ISerializable children of Controls, so each stored element
            // is a Control.
            foreach (Control component in _serializedComponents)
                AddComponentControl(component);
            _serializedComponents = null;
        }

        public override Icon Icon
        {
            get { return _icon; }
        }

        /// <summary>
        /// The public override is read-only; this explicit member lets the program set the icon,
        /// and both read _icon.
        /// </summary>
        Icon IUserSheet.Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        /// <summary>The display the user selected last, else the first display component of the sheet, or null.</summary>
        public object ActiveDisplay
        {
            get
            {
                // Controls.Remove clears Parent, so a removed display falls through to the search
                // below.
                if (_selectedDisplay != null && _selectedDisplay.Parent == this)
                    return _selectedDisplay;
                // BringToFront on add moves each new control to index 0, so this finds the
                // frontmost display first.
                foreach (Control control in Controls)
                    if (control is Interfaces.IDisplay)
                        return control;
                return null;
            }
        }

        public T AddComponent<T>() where T : class
        {
            Type type = ComponentFactory.GetComponentType(typeof(T));
            // The factory knows no type for T; nothing is added.
            if (type == null)
                return null;
            Control component = ComponentFactory.Create(typeof(T), ComponentManager.Instance.CreateUniqueName(type.Name));
            AddComponentControl(component);
            // The component stays on the sheet even if it does not implement T and null is
            // returned.
            return component as T;
        }

        private void AddComponentControl(Control component)
        {
            Controls.Add(component);
            component.BringToFront();
            ComponentManager.Instance.Add(component);
            if (component is Interfaces.IDisplay)
                component.Enter += (sender, e) => _selectedDisplay = component;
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
            // Null arrives when a delete request comes from a sender that is not a Control.
            if (component == null)
                return;
            var sheetComponent = component as ISheetComponent;
            // Unsubscribe before disposing, so the component no longer refers to this sheet.
            if (sheetComponent != null)
                sheetComponent.DeleteRequested -= OnComponentDeleteRequested;
            ComponentManager.Instance.Remove(component);
            Controls.Remove(component);
            component.Dispose();
        }

        public override bool DeleteActiveItemSupported
        {
            // True whenever any display is on the sheet, because of the fallback in ActiveDisplay.
            get { return ActiveDisplay != null; }
        }

        public override void DeleteActiveItem()
        {
            RemoveComponent(ActiveDisplay as Control);
        }

        /// <summary>Shows the displays in a print preview, or prints them on the default printer.</summary>
        public void Print(PrintOption option)
        {
            // Only PrintOption.Print prints directly; any other option opens the preview dialog.
            if (option == PrintOption.Print)
            {
                Dialogs.PrintPreview.Print(this, UserName, DrawDisplays);
                return;
            }
            using (var preview = new Dialogs.PrintPreview(UserName, DrawDisplays))
                preview.ShowDialog(this);
        }

        /// <summary>Draws the displays on one page, placed as on the sheet (shrunk to fit), each framed with its name.</summary>
        private bool DrawDisplays(Graphics graphics, Rectangle bounds, int page)
        {
            // Zero-sized displays are skipped because a Bitmap needs a positive width and height.
            Control[] displays = Controls.Cast<Control>().Where(c => c is Interfaces.IDisplay && c.Width > 0 && c.Height > 0).ToArray();
            if (displays.Length == 0)
                return false;
            Rectangle area = displays.Select(d => d.Bounds).Aggregate(Rectangle.Union);
            // Example: displays spanning 2000×1000 on a 1000×800 page give min(1, 0.5, 0.8) = 0.5.
            // The layout is only shrunk, never enlarged.
            float scale = Math.Min(1f, Math.Min(bounds.Width / (float)area.Width, bounds.Height / (float)area.Height));
            foreach (Control display in displays)
            {
                // Offsets are taken from the union's top-left corner, so the leftmost display
                // starts at bounds.X.
                var target = new RectangleF(bounds.X + (display.Left - area.X) * scale, bounds.Y + (display.Top - area.Y) * scale, display.Width * scale, display.Height * scale);
                using (var image = new Bitmap(display.Width, display.Height))
                {
                    display.DrawToBitmap(image, new Rectangle(Point.Empty, display.Size));
                    graphics.DrawImage(image, target);
                }
                graphics.DrawRectangle(Pens.Black, target.X, target.Y, target.Width, target.Height);
                graphics.DrawString(((Interfaces.IDisplay)display).UserName, Font, Brushes.Black, target.X + 2, target.Y + 2);
            }
            return false;
        }

        public void Cut()
        {
            // Copy runs first because DeleteActiveItem disposes the display. With no display on
            // the sheet, neither step does anything.
            Copy();
            DeleteActiveItem();
        }

        public void Copy()
        {
            byte[] display = SerializeActiveDisplay();
            if (display != null)
                Clipboard.SetData(ClipboardFormat, display);
        }

        public void Paste()
        {
            // A missing entry or data that is not a byte array gives null, which
            // AddSerializedComponent ignores.
            AddSerializedComponent(Clipboard.GetData(ClipboardFormat) as byte[]);
        }

        public void CopyToFile()
        {
            byte[] display = SerializeActiveDisplay();
            if (display == null)
                return;
            using (var dialog = new SaveFileDialog { Filter = DisplayFileFilter })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    File.WriteAllBytes(dialog.FileName, display);
        }

        public void PasteFromFile()
        {
            using (var dialog = new OpenFileDialog { Filter = DisplayFileFilter })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    AddSerializedComponent(File.ReadAllBytes(dialog.FileName));
        }

        /// <summary>The selected display as the workbench stores it, or null when the sheet has none.</summary>
        private byte[] SerializeActiveDisplay()
        {
            if (ActiveDisplay == null)
                return null;
            using (var stream = new MemoryStream())
            {
                // Paste uses the same surrogate selector, so the two directions match.
                new BinaryFormatter { SurrogateSelector = new SerializableSurrogateSelector() }.Serialize(stream, ActiveDisplay);
                return stream.ToArray();
            }
        }

        /// <summary>Adds a stored component beside the others, renamed when its name is taken.</summary>
        private void AddSerializedComponent(byte[] data)
        {
            if (data == null)
                return;
            Control component;
            using (var stream = new MemoryStream(data))
                component = (Control)new BinaryFormatter { SurrogateSelector = new SerializableSurrogateSelector() }.Deserialize(stream);
            var sheetComponent = component as ISheetComponent;
            // Copying and pasting within one workbench leaves the original registered, so the
            // pasted copy gets a new unique name.
            if (sheetComponent != null && ComponentManager.Instance[sheetComponent.UserName] != null)
                sheetComponent.UserName = ComponentManager.Instance.CreateUniqueName(component.GetType().Name);
            // Places the component at the right edge of the rightmost control; on an empty sheet
            // DefaultIfEmpty gives 0.
            component.Left = Controls.Cast<Control>().Select(c => c.Right).DefaultIfEmpty().Max();
            AddComponentControl(component);
        }

        public void ClearSheet()
        {
            // The children are copied first because RemoveComponent changes Controls, which cannot
            // be changed while it is being enumerated.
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
            // Children that are not ISerializable are not stored and are missing after loading.
            foreach (Control control in Controls)
                if (control is ISerializable)
                    components.Add((ISerializable)control);
            info.AddValue(serComponents, components);
        }
    }
}
