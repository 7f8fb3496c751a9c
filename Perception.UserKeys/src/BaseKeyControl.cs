/*
 * Hosts a user key container and gives every key panel one shared context menu for editing
 * properties, clearing pool variables and toggling the relative-time trigger. Subclasses assign
 * m_KeyContainer and override the virtual members, whose base versions do nothing. When the menu
 * opens, the control under the cursor is stored so a subclass property editor can preselect it,
 * and the toggle's check mark is refreshed from the singleton manager. Dispose runs CleanUp once,
 * which calls the CleaningUp hook and then drops the manager reference.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Perception.Common;
using Perception.Controls;
using Perception.UserKeys.Properties;

#endregion

namespace Perception.UserKeys
{
    /// <summary>
    /// Provides access to common functionality in each user key container control.
    /// </summary>
    public class BaseKeyControl : UserControl
    {
        /// <summary>
        /// Set at the end of CleanUp so that repeated Dispose calls skip the CleaningUp hook.
        /// </summary>
        private bool m_bDisposed;
        /// <summary>
        /// Taken from the singleton in the constructor and set to null in CleanUp.
        /// </summary>
        protected UserKeyManager m_UserKeyManager;
        /// <summary>
        /// Assigned by subclass constructors; it is both the KeyContainer value and the argument
        /// used when removing pool values.
        /// </summary>
        protected BaseKeyContainer m_KeyContainer;
        /// <summary>
        /// Control under the cursor when the context menu last opened; subclasses read it to
        /// preselect a key in their property dialogs.
        /// </summary>
        protected Control m_SelectedControl;
        private IContainer components;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        protected ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem clearDataSourcesToolStripMenuItem;
        private ToolStripMenuRadioButtonItem toolStripMenuRadioButtonItem1;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseKeyControl"/> class.
        /// </summary>
        public BaseKeyControl()
        {
            m_UserKeyManager = UserKeyManager.Instance;

            InitializeComponent();
        }

        public virtual IBaseKeyContainer KeyContainer
        {
            get { return m_KeyContainer; }
        }

        /// <summary>
        /// The base returns false and ignores sets; subclasses that own a container forward both to
        /// it.
        /// </summary>
        public virtual bool UseRelativeTimeToTrigger
        {
            get { return false; }
            set { }
        }

        public virtual void BackToDefaults()
        {
        }

        public virtual void EditProperties()
        {
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditProperties();
        }

        /// <summary>
        /// Compares old and new pool names by position and removes the entries matching an old name
        /// followed by "*" wherever that slot vanished or changed; for example, old {A,B,C} and new
        /// {A,X} remove "B*" and "C*" and keep A. Extra new names are not touched, and both arrays
        /// must be non-null.
        /// </summary>
        protected void UpdatePoolVariables(string[] aNewDataPoolNames, string[] aOldDataPoolNames)
        {
            PoolValuesManager pvm = UserKeyManager.Instance.PoolValuesManager;

            for (int i = 0; i < aOldDataPoolNames.Length; i++)
            {
                if (i >= aNewDataPoolNames.Length)
                {
                    pvm.Remove(aOldDataPoolNames[i] + "*");
                }
                else if (aOldDataPoolNames[i] != aNewDataPoolNames[i])
                {
                    pvm.Remove(aOldDataPoolNames[i] + "*");
                }
            }
        }

        public virtual void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
        }

        public virtual void LoadFromXml(XmlNode xmlNode)
        {
        }

        /// <summary>
        /// Runs before any item click, so the handlers see the control that was right-clicked; the
        /// check mark is re-read because the flag lives in the shared manager.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            m_SelectedControl = Helper.FindControlAtCursor(this);

            toolStripMenuRadioButtonItem1.Checked = m_UserKeyManager.UseRelativeTimeToTrigger;
        }

        protected virtual void ClearPoolVariables()
        {
            // The resource is a format string whose placeholder takes the key-type label; other
            // container types get it unformatted.
            string confirmMessage = Resources.MSG_CLEAR_POOL_VARIABLES;
            if (m_KeyContainer is CalculatorKeyContainer)
            {
                confirmMessage = string.Format(confirmMessage, Resources.TXT_CALCULATOR_KEYS);
            }
            else if (m_KeyContainer is DisplayCursorKeyContainer)
            {
                confirmMessage = string.Format(confirmMessage, Resources.TXT_DISPLAY_KEYS);
            }
            else if (m_KeyContainer is FormulaKeyContainer)
            {
                confirmMessage = string.Format(confirmMessage, Resources.TXT_FORMULA_KEYS);
            }

            // Button2 makes No the default, so pressing Enter cancels the removal.
            DialogResult result = PerceptionMessageBox.Show(this,
                                                            confirmMessage,
                                                            Resources.TXT_REMOVE_ALL,
                                                            MessageBoxButtons.YesNo,
                                                            MessageBoxIcon.Asterisk,
                                                            MessageBoxDefaultButton.
                                                                Button2);

            if (result != DialogResult.Yes)
            {
                return;
            }

            m_UserKeyManager.PoolValuesManager.Remove(m_KeyContainer);
        }

        private void clearDataSourcesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ClearPoolVariables();
        }

        /// <summary>
        /// Flips the manager-wide flag, not this control's UseRelativeTimeToTrigger property.
        /// </summary>
        private void toolStripMenuRadioButtonItem1_Click(object sender, EventArgs e)
        {
            m_UserKeyManager.UseRelativeTimeToTrigger = !m_UserKeyManager.UseRelativeTimeToTrigger;

            toolStripMenuRadioButtonItem1.Checked = m_UserKeyManager.UseRelativeTimeToTrigger;
        }

        /// <summary>
        /// Override in subclasses that need post cleanup functionality.
        /// </summary>
        protected virtual void CleaningUp()
        {
        }

        /// <summary>
        /// Exceptions from the hook are swallowed and m_bDisposed is still set, so a failing hook
        /// is not run again.
        /// </summary>
        private void CleanUp()
        {
            if (m_bDisposed)
            {
                return;
            }

            try
            {
                CleaningUp();

                m_UserKeyManager = null;
            }
            catch
            {
            }

            m_bDisposed = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Called whether disposing is true or false, so the hook also runs on the finalizer
            // path.
            CleanUp();

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof (BaseKeyControl));
            contextMenuStrip1 = new ContextMenuStrip(components);
            propertiesToolStripMenuItem = new ToolStripMenuItem();
            clearDataSourcesToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuRadioButtonItem1 = new ToolStripMenuRadioButtonItem();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[]
                                                 {
                                                     propertiesToolStripMenuItem,
                                                     clearDataSourcesToolStripMenuItem,
                                                     toolStripMenuRadioButtonItem1
                                                 });
            contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(contextMenuStrip1, "contextMenuStrip1");
            contextMenuStrip1.Opening += contextMenuStrip1_Opening;
            // 
            // propertiesToolStripMenuItem
            // 
            propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            propertiesToolStripMenuItem.Click += propertiesToolStripMenuItem_Click;
            // 
            // clearDataSourcesToolStripMenuItem
            // 
            clearDataSourcesToolStripMenuItem.Name = "clearDataSourcesToolStripMenuItem";
            resources.ApplyResources(clearDataSourcesToolStripMenuItem, "clearDataSourcesToolStripMenuItem");
            clearDataSourcesToolStripMenuItem.Click += clearDataSourcesToolStripMenuItem_Click;
            // 
            // toolStripMenuRadioButtonItem1
            // 
            toolStripMenuRadioButtonItem1.Group = null;
            toolStripMenuRadioButtonItem1.Name = "toolStripMenuRadioButtonItem1";
            resources.ApplyResources(toolStripMenuRadioButtonItem1, "toolStripMenuRadioButtonItem1");
            toolStripMenuRadioButtonItem1.Click += toolStripMenuRadioButtonItem1_Click;
            // 
            // BaseKeyControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            ContextMenuStrip = contextMenuStrip1;
            Name = "BaseKeyControl";
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
