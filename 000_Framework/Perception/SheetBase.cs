using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception
{
    /// <summary>
    /// The base of a sheet: a user control the workbench shows in its own window, with its name, icon,
    /// dynamic menu and tool bar. The sheet's name is saved with the workbook.
    /// </summary>
    [Serializable]
    public class SheetBase : UserControl, ISheet, ISerializable
    {
        private string _userName = string.Empty;

        public SheetBase()
        {
        }

        protected SheetBase(SerializationInfo info, StreamingContext context)
        {
            _userName = info.GetString("UserName");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("UserName", UserName);
        }

        public virtual string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName == value)
                    return;
                _userName = value;
                UserNameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        public virtual UIState UIState { get; set; }

        public virtual object ActiveDisplay
        {
            get { return null; }
        }

        public virtual void PostLoad()
        {
        }

        public virtual void DeleteActiveItem()
        {
        }

        /// <summary>The items the sheet adds to the program's menu while it is active.</summary>
        public virtual ToolStripItem[] GetDynamicMenu()
        {
            return null;
        }

        /// <summary>The items the sheet adds to the program's tool bar while it is active.</summary>
        public virtual ToolStripItem[] GetDynamicToolBar()
        {
            return null;
        }

        public event EventHandler UserNameChanged;
        public event EventHandler ToolItemsUpdated;
        public event EventHandler RebuildDynamicMenuRequested;

        protected virtual void OnToolItemsUpdated(EventArgs e)
        {
            ToolItemsUpdated?.Invoke(this, e);
        }

        protected virtual void OnRebuildDynamicMenuRequested(EventArgs e)
        {
            RebuildDynamicMenuRequested?.Invoke(this, e);
        }
    }
}
