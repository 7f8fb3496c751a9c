using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;

namespace Perception
{
    /// <summary>
    /// The base of the program's sheets: a user control that keeps its name, state and the program it was
    /// initialized with, tells the program when its menu or toolbar items changed and stores its name with the
    /// workbench.
    /// </summary>
    public abstract class SheetBase : UserControl, ISheet, ISerializable
    {
        private string m_strUserName;
        private UIState m_UIState = UIState.Default;

        protected SheetBase()
        {
        }

        protected SheetBase(SerializationInfo info, StreamingContext context) : this()
        {
            m_strUserName = Tools.GetValue(info, "UserName", (string)null);
        }

        public event EventHandler UserNameChanged;
        public event EventHandler ToolItemsUpdated;
        public event EventHandler RebuildDynamicMenuRequested;

        /// <summary>The program the sheet was initialized with.</summary>
        public IProgram IProgram { get; private set; }

        public InitializeState InitializeState { get; protected set; }

        public virtual string UserName
        {
            get { return m_strUserName; }
            set
            {
                if (string.Compare(m_strUserName, value) == 0)
                    return;
                m_strUserName = value;
                UserNameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual string MenuName
        {
            get { return UserName; }
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        public virtual bool DeleteActiveItemSupported
        {
            get { return false; }
        }

        /// <summary>The workbench file the sheet was last stored in or loaded from, empty for none.</summary>
        public string SerializationLocation { get; set; } = string.Empty;

        /// <summary>The user rights the sheet works under.</summary>
        public virtual RestrictionsType Restrictions { get; set; }

        public virtual UIState UIState
        {
            get { return m_UIState; }
            set { m_UIState = value; }
        }

        public virtual InitializeState Initialize(IProgram iProgram)
        {
            IProgram = iProgram;
            InitializeState = InitializeState.Initialized;
            return InitializeState;
        }

        public virtual void PostLoad()
        {
        }

        public virtual void UpdateMenuItems()
        {
        }

        public virtual void DeleteActiveItem()
        {
        }

        public virtual void AutoConfig()
        {
        }

        public virtual ToolStripItem[] GetDynamicMenu()
        {
            return null;
        }

        public virtual ToolStripItem[] GetDynamicToolBar()
        {
            return null;
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("UserName", m_strUserName);
        }

        protected virtual void OnUserNameChanged(EventArgs e)
        {
            UserNameChanged?.Invoke(this, e);
        }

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
