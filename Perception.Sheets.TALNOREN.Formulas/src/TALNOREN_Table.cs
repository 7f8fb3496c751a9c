/*
 * Wraps a table component in a user control. A context menu reloads a default table from a
 * resource, or loads and saves standalone .Table XML files. The host document reads and writes the
 * table under the key "TABLE1", while standalone files use the root "TableRoot". Initialize must
 * come before Register or UnRegister, which add the table to or remove it from the program's
 * component manager. CleanUp, which Dispose also calls, drops the program reference, so later
 * Register or UnRegister calls do nothing.
 */
using Perception.Components;
using Perception.IEC62271;
using Perception.Components.Helpers;
using Perception.Interfaces;
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Perception.XmlTools;
using Perception.Common;

namespace Perception.Sheets.TALNOREN.Formulas
{
    internal partial class TALNOREN_Table : UserControl
    {
        /// <summary>
        /// Operation form that owns this table. The default-table menu item reaches the current
        /// setup through it.
        /// </summary>
        private TALNOREN_OperationForm _parentTALNOREN_OperatingForm;
        internal TALNOREN_OperationForm ParentTALNOREN_OperatingForm
        {
            get
            {
                return _parentTALNOREN_OperatingForm;
            }
            set
            {
                _parentTALNOREN_OperatingForm = value;
            }
        }

        public TALNOREN_Table()
        {
            this.InitializeComponent();
        }

        IProgram _program;
        /// <summary>
        /// Set by CleanUp so the cleanup runs only once.
        /// </summary>
        bool _bDistroyed;
        internal void Initialize(IProgram iProgram)
        {
            _program = iProgram;
        }

        internal void Register()
        {
            // Without a program from Initialize, registration is skipped silently.
            if (_program == null) return;

            _program.ComponentManager.Add(this.table1);
        }

        internal void UnRegister()
        {
            if (_program == null) return;

            _program.ComponentManager.Remove(this.table1);
        }

        internal void SetSetup(TALNORENSetup talnorenSetup)
        {
            // The default table is loaded only when GenerateUserTable is set. Otherwise the table
            // keeps its current contents.
            if (talnorenSetup.CommonSetup.GenerateUserTable)
            {
                LoadDefaultTable(talnorenSetup);
            }
        }

        private void loaddefaultTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Requires ParentTALNOREN_OperatingForm to be set before the context menu is used. The
            // result is ignored, so a failed load shows no message.
            LoadDefaultTable(this.ParentTALNOREN_OperatingForm.ParentTALNORENSheetControl.talnoRenSetup);
        }


        /// <summary>
        /// Extracts the setup's table resource into the temp config file, then loads that file. Any
        /// failure returns false, including a locked old temp file, a failed extraction or a failed
        /// load, and the error text is discarded.
        /// </summary>
        private bool LoadDefaultTable(TALNORENSetup talnorenSetup)
        {
            var tableFileName = Helper.GetTempTableConfigFileName();
            if (File.Exists(tableFileName))
            {
                try
                {
                    File.Delete(tableFileName);
                }
                catch
                {
                    return false;
                }
            }

            var resourceName = GetTableResourceName(talnorenSetup);

            if (string.IsNullOrEmpty(resourceName))
            {

                return false;
            }

            if (!ResourceHelper.CreateFileFromResource(resourceName, tableFileName))
            {

                return false;
            }

            return LoadFromFile(tableFileName, out _);
        }

        /// <summary>
        /// Asks for a file, loads it and reports success or the error text in a message box.
        /// </summary>
        private void loadFromToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Title = "Load Table From File";
                ofd.DefaultExt = "Table";
                ofd.Filter = "Table (*.Table)|*.Table|All (*.*)|*.*";

                if (ofd.ShowDialog(this) == DialogResult.OK)
                {
                    string errorMsg;
                    if (this.LoadFromFile(ofd.FileName, out errorMsg))
                    {
                        _ = PerceptionMessageBox.Show(this, "Table setup is loaded successfully", "Loading", MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                    else
                    {
                        _ = PerceptionMessageBox.Show(this, "Table setup has NOT been loade successfully to: '" + ofd.FileName + "'" + Environment.NewLine + errorMsg, "Loading", MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                }
            }
        }

        private void saveToToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.DefaultExt = "Table";
                sfd.Filter = "Table (*.Table)|*.Table|All (*.*)|*.*";
                if (sfd.ShowDialog(this) == DialogResult.OK)
                {
                    string errorMsg;
                    if (this.SaveToFile(sfd.FileName, out errorMsg))
                    {
                        _ = PerceptionMessageBox.Show(this, "Table setup is saved successfully to: '" + sfd.FileName + "'", "Saving", MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                    else
                    {
                        _ = PerceptionMessageBox.Show(this, "Table setup has NOT been saved successfully to: '" + sfd.FileName + "'" + Environment.NewLine + errorMsg, "Saving", MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                }
            }
        }

        /// <summary>
        /// Saves to a temp file first, for example "a.Table" to "a.Table.tmp", then replaces the
        /// target with it. If the temp save fails, the existing file is left untouched.
        /// </summary>
        internal bool SaveToFile(string tableFileName, out string errorMsg)
        {
            errorMsg = string.Empty;
            XmlDocument xmlDoc = new XmlDocument();
            _ = PersistencyHelperFunctions.AddTableToXmlDoc("TableRoot", this.table1, xmlDoc, xmlDoc);
            string tempFileName = tableFileName + ".tmp";
            try
            {
                xmlDoc.Save(tempFileName);
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            // File.Move throws when the destination already exists, so the old file has to be
            // deleted first.
            if (File.Exists(tableFileName))
            {
                try
                {
                    File.Delete(tableFileName);
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message;
                    return false;
                }
            }
            try
            {
                File.Move(tempFileName, tableFileName);
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false with a message if the file is missing, cannot be parsed or lacks
        /// TableRoot. When the final table load fails, errorMsg stays empty.
        /// </summary>
        internal bool LoadFromFile(string TableFileName, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (!File.Exists(TableFileName))
            {
                errorMsg = string.Format("The file '{0}' does not exist", TableFileName);
                return false;
            }
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the parser does not fetch external entities or DTDs that the file
            // refers to.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(TableFileName);
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }

            // Looks for the root name that SaveToFile writes, so only files in that format are
            // accepted.
            XmlNode nodeTableRoot = XmlHelper.GetNode(xmlDoc, "TableRoot");

            if (nodeTableRoot == null)
            {
                errorMsg = string.Format("The file '{0}' doe not contain user table information", TableFileName);
                return false;
            }

            return PersistencyHelperFunctions.LoadTableFromXml(this.table1, nodeTableRoot);
        }

        internal string GetTableResourceName(TALNORENSetup talnorenSetup)
        {
            // Uses the helper's UserTable name at index 0 with a "Table_" prefix. For example,
            // "Abc" becomes "Table_Abc".
            var name = ResourceHelper.GetResourceName(talnorenSetup, ResourceType.UserTable, 0);
            return "Table_" + name;
        }

        /// <summary>
        /// "TABLE1" must match the key that SaveToXml writes.
        /// </summary>
        internal void LoadFromXml(XmlNode xmlNode)
        {
            _ = PersistencyHelperFunctions.LoadTableFromXmlNode("TABLE1", this.table1, xmlNode);
        }

        internal void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            _ = PersistencyHelperFunctions.AddTableToXmlDoc("TABLE1", this.table1, xmlDoc, xmlNode);
        }

        /// <summary>
        /// Only clears the program reference. Register and UnRegister become no-ops after this.
        /// </summary>
        public void CleanUp()
        {
            if (this._bDistroyed) return;

            this._program = null;

            this._bDistroyed = true;
        }

        protected override void Dispose(bool disposing)
        {
            // CleanUp runs whether or not disposing is true, because it only touches managed
            // fields.
            this.CleanUp();

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
