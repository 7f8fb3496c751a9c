/*
 * Provides a designer dialog for laying out and editing a key container. A derived form supplies
 * the container and its properties control through the protected fields; on Load the container is
 * switched into designer mode with execution disabled, and its first key is shown in the
 * properties control. On Shown the form subscribes to the container's key and title clicks. Left
 * clicks route a key or title into the properties control, and a right click on a key records it
 * as the selected control and opens the context menu. The menu commands copy and paste a key as an
 * XML string, insert or remove rows and columns computed from the selected key's index, and save
 * or load the whole container as an XML file under a BASEKEYCONTAINER node.
 */
using Perception.XmlTools;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;

using Perception.Common;
using Perception.Components;

namespace Perception.UserKeys
{
    public partial class BaseKeysPropertiesForm : Form
    {
        /// <summary>
        /// Returns the container a derived form assigned; the base constructor never sets it, so it
        /// is null until a derived form does.
        /// </summary>
        internal BaseKeyContainer KeyContainer
        {
            get { return m_BaseKeyContainer; }
        }
        /// <summary>
        /// The key last right-clicked or passed to InitialSelectedKey; the copy, paste, insert and
        /// delete commands act only when it is a BaseKeyButton.
        /// </summary>
        protected Control m_SelectedControl;

        /// <summary>
        /// Dialog titles and the shared filter are set by a derived form; they stay null otherwise.
        /// </summary>
        protected string m_OpenFileDialogTitle;
        protected string m_SaveFileDialogTitle;
        protected string m_OpenSaveFileDialogFilter;

        /// <summary>
        /// Holds the XML string of the last copied key inside the form, not on the system
        /// clipboard; while it is empty, paste is disabled in the menu and PasteKey changes
        /// nothing.
        /// </summary>
        protected string m_BaseKeyXMLCopyInfo;

        /// <summary>
        /// Both are set by a derived form's constructor after InitializeComponent; Load, the click
        /// handlers and SetSelectedButton do nothing while either is null.
        /// </summary>
        protected BaseKeyPropertiesControl m_BaseKeyPropertiesControl;
        protected BaseKeyContainer m_BaseKeyContainer;

        public BaseKeysPropertiesForm()
        {
            InitializeComponent();
            m_BaseKeyXMLCopyInfo = String.Empty;
        }

        /// <summary>
        /// A left click on a key shows that key in the properties control; nIndex is not used.
        /// </summary>
        void OnBaseKeyButtonClick(BaseKeyButton sender, int nIndex)
        {
            if (m_BaseKeyPropertiesControl != null)
            {
                m_BaseKeyPropertiesControl.ConnectKeyButton(sender);
            }
        }

        /// <summary>
        /// A left click on a title pane forwards the container, pane and row to the properties
        /// control.
        /// </summary>
        private void OnTitleLeftClick(BaseKeyContainer KeyContainer, TitlePane sender, int nRow)
        {
            if (m_BaseKeyPropertiesControl != null)
            {
                m_BaseKeyPropertiesControl.ConnectTitle(KeyContainer, sender, nRow);
            }
        }

        /// <summary>
        /// The key is recorded and focused before the menu opens, so every menu command acts on the
        /// key just clicked; paste is enabled only once something has been copied.
        /// </summary>
        private void OnBaseKeyButtonRightMouseClick(BaseKeyButton sender, int nIndex)
        {
            m_SelectedControl = sender;
            SetSelectedButton();
            pasteKeyToolStripMenuItem.Enabled = !(String.IsNullOrEmpty(m_BaseKeyXMLCopyInfo));
            contextMenuStrip1.Show(System.Windows.Forms.Cursor.Position);
        }

        /// <summary>
        /// Right clicks on titles are subscribed in Shown but have no effect.
        /// </summary>
        private void OnTitleRightClick(BaseKeyContainer KeyContainer, TitlePane sender, int nRow)
        {
        }

        /// <summary>
        /// Returns early unless a derived form supplied both the properties control and the
        /// container; otherwise it sets the help color, disables key execution and relayouts before
        /// turning designer mode on.
        /// </summary>
        private void UserKeysPropertiesForm_Load(object sender, EventArgs e)
        {
            if (m_BaseKeyPropertiesControl == null)
            {
                return;
            }
            if (m_BaseKeyContainer == null)
            {
                return;
            }

            m_BaseKeyContainer.HelpBackColor = SystemColors.ControlDark;
            m_BaseKeyContainer.ButtonExecuteDisabled = true;
            m_BaseKeyContainer.ReLayout();
            m_BaseKeyContainer.DesignerMode = true;
            this.generalPropertiesEditor1.KeyContainer = m_BaseKeyContainer;
            // The count check lets an empty container load without selecting a key.
            if (m_BaseKeyContainer.Buttons.Count > 0)
            {
                m_BaseKeyPropertiesControl.ConnectKeyButton(m_BaseKeyContainer.Buttons[0]);
            }
        }

        /// <summary>
        /// Stores the key to select; it must be set before the form is shown, because the Shown
        /// handler is where SetSelectedButton first uses it.
        /// </summary>
        internal void InitialSelectedKey(System.Windows.Forms.Control aSelectedControl)
        {
            m_SelectedControl = aSelectedControl;
        }

        /// <summary>
        /// Container events are hooked once the form is visible, and only then is the initial key
        /// selected and shown.
        /// </summary>
        private void BaseKeysPropertiesForm_Shown(object sender, EventArgs e)
        {
            if (m_BaseKeyContainer != null)
            {
                m_BaseKeyContainer.OnButtonClick += new ButtonClickEventHandler(OnBaseKeyButtonClick);
                m_BaseKeyContainer.OnButtonRightMouseClick += new ButtonClickEventHandler(OnBaseKeyButtonRightMouseClick);
                m_BaseKeyContainer.OnTitleLeftClick += new TitleClickEventHandler(OnTitleLeftClick);
                m_BaseKeyContainer.OnTitleRightClick += new TitleClickEventHandler(OnTitleRightClick);
            }
            SetSelectedButton();
        }

        /// <summary>
        /// SetFocusToKey looks up the selected key by its KeyIndex; when that gives null, or the
        /// selection is not a key, the container's first button is shown instead.
        /// </summary>
        void SetSelectedButton()
        {
            if (m_SelectedControl == null)
            {
                return;
            }
            if (m_BaseKeyPropertiesControl == null)
            {
                return;
            }
            if (m_BaseKeyContainer == null)
            {
                return;
            }
            if (m_SelectedControl is BaseKeyButton)
            {
                BaseKeyButton selectedBaseKeyButton = m_SelectedControl as BaseKeyButton;
                BaseKeyButton BaseKeyButton = m_BaseKeyContainer.SetFocusToKey(selectedBaseKeyButton.KeyIndex);
                if (BaseKeyButton != null)
                {
                    m_BaseKeyPropertiesControl.ConnectKeyButton(BaseKeyButton);
                }
                else
                {
                    m_BaseKeyPropertiesControl.ConnectKeyButton(m_BaseKeyContainer.Buttons[0]);
                }
            }
            else
            {
                m_BaseKeyPropertiesControl.ConnectKeyButton(m_BaseKeyContainer.Buttons[0]);
            }
        }
        #region User Defined Key and Row/Column editing
        /// <summary>
        /// Serializes the whole selected key to XML, so a later paste carries all of its settings
        /// over to another key.
        /// </summary>
        protected virtual void CopyKey()
        {
            if (m_SelectedControl is BaseKeyButton)
            {
                BaseKeyButton baseKeyButton = m_SelectedControl as BaseKeyButton;
                m_BaseKeyXMLCopyInfo = baseKeyButton.SaveToXMLString();
            }
        }

        /// <summary>
        /// With an empty buffer the key is left unchanged, but the general editor is still
        /// refreshed.
        /// </summary>
        protected virtual void PasteKey()
        {
            if (m_SelectedControl is BaseKeyButton)
            {
                BaseKeyButton baseKeyButton = m_SelectedControl as BaseKeyButton;
                if (!String.IsNullOrEmpty(m_BaseKeyXMLCopyInfo))
                {
                    baseKeyButton.LoadFromXMLString(m_BaseKeyXMLCopyInfo);
                }
                this.UpdatePropertiesUI();
            }
        }

        /// <summary>
        /// Keys are numbered from 1, with MaxButtonsVertical keys per column, so the 1-based row is
        /// 1 plus the zero-based index modulo that count. With 4 keys per column, key 6 gives 1 + 5
        /// % 4 = row 2: true inserts at row 2, above the key, and false at row 3, below it.
        /// </summary>
        protected virtual void AddButtonRow(bool bAboveSelectedRow)
        {
            if (m_SelectedControl is BaseKeyButton)
            {
                BaseKeyButton baseKeyButton = m_SelectedControl as BaseKeyButton;
                int nKeyIndex = baseKeyButton.KeyIndex;
                nKeyIndex = nKeyIndex - 1;
                int nRow = (1 + (nKeyIndex % m_BaseKeyContainer.MaxButtonsVertical));
                if (bAboveSelectedRow == false)
                {
                    nRow += 1;
                }
                m_BaseKeyContainer.InsertButtonRow(nRow);
                this.UpdatePropertiesUI();
            }
        }

        /// <summary>
        /// Passing false inserts at the next column number, and passing true inserts at the
        /// selected key's own column. When MaxButtonsVertical is below 1, the insert goes to column
        /// 1 and the selected key's index is not read.
        /// </summary>
        protected virtual void AddButtonColumns(bool bRightFromSelectedColumn)
        {
            if (m_SelectedControl is BaseKeyButton)
            {
                int nColumn = 0;
                if (m_BaseKeyContainer.MaxButtonsVertical < 1)
                {
                    nColumn = 1;
                }
                else
                {
                    BaseKeyButton baseKeyButton = m_SelectedControl as BaseKeyButton;
                    int nIndex = baseKeyButton.KeyIndex;
                    // The column comes from the KeyIndex after the same 1-based to 0-based shift
                    // that the row uses; with 4 keys per column, key 6 gives 1 + 5 / 4 = column 2.
                    nColumn = 1 + ((nIndex - 1) / m_BaseKeyContainer.MaxButtonsVertical);
                    if (bRightFromSelectedColumn == false)
                    {
                        nColumn += 1;
                    }
                }
                m_BaseKeyContainer.InsertButtonColumn(nColumn);
                this.UpdatePropertiesUI();
            }
        }

        /// <summary>
        /// Uses the same row formula as AddButtonRow; with 4 keys per column, key 8 gives 1 + 7 % 4
        /// = row 4.
        /// </summary>
        protected virtual void DeleteCurrentRow()
        {
            if (m_SelectedControl is BaseKeyButton)
            {
                BaseKeyButton baseKeyButton = m_SelectedControl as BaseKeyButton;
                int nKeyIndex = baseKeyButton.KeyIndex;
                nKeyIndex = nKeyIndex - 1;
                int nRow = (1 + (nKeyIndex % m_BaseKeyContainer.MaxButtonsVertical));
                m_BaseKeyContainer.RemoveButtonRow(nRow);
                this.UpdatePropertiesUI();
            }
        }

        /// <summary>
        /// This returns without change when MaxButtonsVertical is below 1, which also keeps the
        /// column division from dividing by zero.
        /// </summary>
        protected virtual void DeleteCurrentColumn()
        {
            if (m_SelectedControl is BaseKeyButton)
            {
                if (m_BaseKeyContainer.MaxButtonsVertical < 1)
                {
                    return;
                }
                int nColumn = 0;
                BaseKeyButton baseKeyButton = m_SelectedControl as BaseKeyButton;
                int nIndex = baseKeyButton.KeyIndex;
                nColumn = 1 + ((nIndex - 1) / m_BaseKeyContainer.MaxButtonsVertical);
                m_BaseKeyContainer.RemoveButtonColumn(nColumn);
                this.UpdatePropertiesUI();
            }
        }

        #endregion

        #region File Load/Save handlers
        /// <summary>
        /// Returns false when the dialog is cancelled. Otherwise it returns SaveToFile's result,
        /// called with ShowError false, so no extra overwrite prompt or deletion message comes from
        /// this form.
        /// </summary>
        private bool SaveKeyContainerAs()
        {
            System.Windows.Forms.SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = m_SaveFileDialogTitle;
            dlg.Filter = m_OpenSaveFileDialogFilter;
            if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                return SaveToFile(dlg.FileName, false);
            }
            return false;
        }

        /// <summary>
        /// A null or empty name returns false at once. An existing file is deleted before writing:
        /// with ShowError true the user must confirm first, and a failed deletion returns false,
        /// with a message only when ShowError is true.
        /// </summary>
        private bool SaveToFile(string strFile, bool ShowError)
        {
            if (String.IsNullOrEmpty(strFile))
            {
                return false;
            }
            if (File.Exists(strFile))
            {
                if (ShowError)
                {
                    string strMessage = string.Format(Properties.Resources.MSG_FileAlreadyExists, strFile);
                    if (PerceptionMessageBox.Show(this, strMessage, m_SaveFileDialogTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        return false;
                    }
                }
                try
                {
                    File.Delete(strFile);
                }
                catch
                {
                    if (ShowError)
                    {
                        string strMessage = string.Format(Properties.Resources.MSG_FileDeletionFailed, strFile);
                        PerceptionMessageBox.Show(this, strMessage, m_SaveFileDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return false;
                }
            }

            // Builds a fresh document, and SaveToXml places the container node directly under it.
            XmlDocument xmlDoc = new XmlDocument();

            SaveToXml(xmlDoc, xmlDoc);

            // Exceptions from writing the file are reported here and the save returns false.
            try
            {
                xmlDoc.Save(strFile);
            }
            catch (Exception ex)
            {
                PerceptionMessageBox.Show(this, ex.Message, m_SaveFileDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reuses a BASEKEYCONTAINER node, clearing its children and attributes with RemoveAll, or
        /// creates one under xmlRoot. Any exception while finding or creating it returns false;
        /// otherwise the container writes itself into that node.
        /// </summary>
        private bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlRoot)
        {
            XmlNode SaveDataNode = null;
            try
            {
                SaveDataNode = XmlHelper.GetNode(xmlDoc, "BASEKEYCONTAINER");
                if (SaveDataNode != null)
                {
                    SaveDataNode.RemoveAll();
                }
                else
                {
                    SaveDataNode = XmlHelper.CreateNode(xmlDoc, xmlRoot, "BASEKEYCONTAINER");
                }
            }
            catch
            {
                return false; ;
            }
            if (SaveDataNode == null)
            {
                return false;
            }
            m_BaseKeyContainer.SaveToXml(xmlDoc, SaveDataNode);

            return true;
        }

        /// <summary>
        /// Returns false when the dialog is cancelled; load errors are shown because ShowError is
        /// passed as true.
        /// </summary>
        private bool LoadKeyContainerFromFile()
        {
            System.Windows.Forms.OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = m_OpenFileDialogTitle;
            dlg.Filter = m_OpenSaveFileDialogFilter;
            if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                return LoadKeyContainerFromFile(dlg.FileName, true);
            }
            return false;
        }

        /// <summary>
        /// A missing file is reported even when ShowError is false. Any exception from reading or
        /// parsing, and a file with no BASEKEYCONTAINER node, both end as false, and the finally
        /// block shows one warning for either case.
        /// </summary>
        private bool LoadKeyContainerFromFile(string FileName, bool ShowError)
        {
            bool Returned = false;
            if (!File.Exists(FileName))
            {
                string strError = string.Format(Properties.Resources.MSG_FileDoesNotExist, FileName);
                PerceptionMessageBox.Show(this, strError, m_OpenFileDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            try
            {
                XmlDocument XMLDoc = new XmlDocument();
                // A null resolver stops XmlDocument from fetching external DTDs or entities that
                // the file refers to.
                XMLDoc.XmlResolver = null;
                XMLDoc.Load(FileName);
                Returned = LoadFromXml(XMLDoc);
            }
            catch
            {
                Returned = false;
            }
            finally
            {
                if (Returned == false)
                {
                    if (ShowError)
                    {
                        PerceptionMessageBox.Show(this, String.Format(Properties.Resources.IDS_ERRORLOADINGFILE, FileName), m_OpenFileDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            return Returned;
        }

        /// <summary>
        /// Without a BASEKEYCONTAINER node as found by XmlHelper.GetNode, nothing is loaded and
        /// false is returned; otherwise the container loads from it and the general editor gets the
        /// container again.
        /// </summary>
        private bool LoadFromXml(XmlNode xmlRoot)
        {
            XmlNode LoadDataNode = XmlHelper.GetNode(xmlRoot, "BASEKEYCONTAINER");
            if (LoadDataNode == null)
            {
                return false;
            }

            m_BaseKeyContainer.LoadFromXml(LoadDataNode);
            this.generalPropertiesEditor1.KeyContainer = m_BaseKeyContainer;

            return true;
        }
        #endregion

        /// <summary>
        /// Called after each paste and each row or column change, so the general properties editor
        /// is handed the current container again.
        /// </summary>
        private void UpdatePropertiesUI()
        {
            this.generalPropertiesEditor1.KeyContainer = m_BaseKeyContainer;
        }

        #region Menu Command Handlers
        /// <summary>
        /// Each menu handler calls one protected virtual command, so a derived form changes a
        /// command's behaviour by overriding that command.
        /// </summary>
        private void copyKeyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopyKey();
        }

        private void pasteKeyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PasteKey();
        }

        private void rowAboveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddButtonRow(true);
        }

        private void rowBelowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddButtonRow(false);
        }

        /// <summary>
        /// The left item passes true and the right item false; AddButtonColumns shows which column
        /// each one inserts at.
        /// </summary>
        private void columnToTheLeftToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddButtonColumns(true);
        }
        
        private void columnToTheRightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddButtonColumns(false);
        }

        private void rowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteCurrentRow();
        }

        private void columnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteCurrentColumn();
        }

        /// <summary>
        /// The results of save and load are ignored here; any messages come from those methods
        /// themselves.
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveKeyContainerAs();
        }

        private void loadFromToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadKeyContainerFromFile();
        }
        #endregion

        /// <summary>
        /// Disposes the components container, which owns the context menu created with it, before
        /// the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
