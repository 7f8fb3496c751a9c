using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Interfaces.Components;

namespace Perception.Components
{
    /// <summary>
    /// The base of a sheet's components: a user control known by its user name, restricted to the user's rights,
    /// that asks its sheet to delete it and stores its name with the workbench.
    /// </summary>
    public class SheetComponent : UserControl, ISheetComponent, ISheetComponentClose, ISerializable, IRestrictions, INotifyPropertyChanged
    {
        private const string serUserName = "SheetComponent.UserName";
        protected string m_strUserName;
        private RestrictionsType _restrictions;
        protected EventHandler _deleteRequested;

        public SheetComponent()
        {
            Disposed += OnDisposed;
        }

        protected SheetComponent(SerializationInfo info, StreamingContext context) : this()
        {
            m_strUserName = Tools.GetValue(info, serUserName, (string)null);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler UserNameChanged;
        public event EventHandler ToolItemsUpdated;
        public event EventHandler RebuildDynamicMenuRequested;

        public virtual event EventHandler DeleteRequested
        {
            add { _deleteRequested += value; }
            remove { _deleteRequested -= value; }
        }

        public string UserName
        {
            get { return m_strUserName; }
            set
            {
                if (m_strUserName == value)
                    return;
                m_strUserName = value;
                SetUserNameInternal(value);
                UserNameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The user rights the component works under; a change re-applies them (SetReadOnly).</summary>
        public RestrictionsType Restrictions
        {
            get { return _restrictions; }
            set
            {
                _restrictions = value;
                SetReadOnly();
            }
        }

        /// <summary>Whether the component's properties may be opened (menu item, header button).</summary>
        public bool PropertiesEnabled { get; set; } = true;

        /// <summary>Whether the component shows its context menu.</summary>
        public bool ShowContextMenu { get; set; } = true;

        /// <summary>Whether the user may close (delete) the component.</summary>
        public bool CloseEnabled { get; set; } = true;

        public bool IsActive { get; set; }

        public bool ComponentVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        public bool HeaderVisible { get; set; }

        protected bool IsReadWrite()
        {
            return _restrictions != RestrictionsType.ReadOnly;
        }

        protected virtual void SetReadOnly()
        {
        }

        protected virtual void SetUserNameInternal(string newName)
        {
        }

        protected virtual void OnDisposed(object sender, EventArgs e)
        {
            Disposed -= OnDisposed;
        }

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Runs the action on the UI thread after the current message, unless the component is gone by then.</summary>
        protected void QueueOnUI(Action action)
        {
            Common.FormExtensions.QueueOnUI(this, action);
        }

        protected void FireDeleteRequested()
        {
            _deleteRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The user entered the component: it becomes the active one and its sheet shows its tool bar.</summary>
        protected void FireEntered()
        {
            IsActive = true;
            FireToolItemsUpdated();
        }

        protected void FireToolItemsUpdated()
        {
            ToolItemsUpdated?.Invoke(this, EventArgs.Empty);
        }

        protected void FireRebuildDynamicMenuRequested()
        {
            RebuildDynamicMenuRequested?.Invoke(this, EventArgs.Empty);
        }

        public virtual ToolStripItem[] GetDynamicMenu()
        {
            return null;
        }

        public virtual ToolStripItem[] GetDynamicToolBar()
        {
            return new ToolStripItem[0];
        }

        public virtual void UpdateDynamicMenuStatus()
        {
        }

        public virtual void UpdateDynamicToolBarStatus()
        {
            FireToolItemsUpdated();
        }

        public virtual void PostLoad()
        {
        }

        public virtual void OpenProperties()
        {
        }

        /// <summary>Asks the sheet holding the component to delete it.</summary>
        public virtual void DeleteComponent()
        {
            FireDeleteRequested();
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serUserName, m_strUserName);
        }
    }
}
