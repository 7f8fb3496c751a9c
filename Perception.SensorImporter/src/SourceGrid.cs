/*
 * Loads a sensor file through an ISensorImport and shows it in a grid with a fixed row layout: row
 * 0 holds the source header captions, row 1 holds the chosen destination database field for each
 * column, and rows 2 and up hold the data lines. ReadSensorData calls ReadingSensorData, which
 * opens the file, reads the header and every line into m_oDataLines, closes the file, then calls
 * FillSourceGrid and UpdateUI in that order. Edits in row 1 rebuild the shared SensorImportManager
 * field convertor through CellValueChanged, except while FillSourceGrid holds the block flag.
 * Conversion table editing, field lookup and import all resolve row 1 cells through the
 * DestinationSensorFields singleton, and static helpers find the first writable database
 * collection and flatten its sensor groups.
 */
using Perception.Common;
using Perception.CustomDialog_UserControls;
using Perception.SensorImporter.Properties;
using Perception.SensorManagement;
using Perception.XmlTools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Perception.SensorImporter
{
    public partial class SourceGrid : UserControl
    {
        #region SourceFilename property

        /// <summary>
        /// Importer replaced on every read; it opens the file, reads the header and lines, and
        /// closes the file.
        /// </summary>
        private ISensorImport m_SensorImporter;
        private string m_SourceFilename = null;
        private string m_SourceDataSet = null;
        /// <summary>
        /// Header captions from ReadHeader. The header length sets the grid's column count, and the
        /// header is reset to null before each read.
        /// </summary>
        private string[] m_aHeader;
        /// <summary>
        /// Each entry is the Object[] returned by one ReadNextLine call; FillSourceGrid casts it
        /// back to Object[].
        /// </summary>
        private List<Object> m_oDataLines;
        /// <summary>
        /// True only while FillSourceGrid writes row 1, so that programmatic selections do not
        /// rebuild the field convertor halfway through a fill.
        /// </summary>
        private bool m_bDestinationFieldUpdateBlocked = false;

        public string SourceFilename
        {
            get { return m_SourceFilename; }
            // Besides storing the name, the setter refreshes the header label through a format
            // resource; ClearAll passes "" here.
            set {
                m_SourceFilename = value;
                lblSourceFile.Text = string.Format(Properties.Resources.IDS_SOURCE_FILE_LABEL, m_SourceFilename);
            }
        }

        #endregion

        /// <summary>
        /// Raised after every ReadSensorData call, whether the read succeeded or failed, so the
        /// host can re-evaluate its import button.
        /// </summary>
        public event EventHandler OnUpdateImportButtonStatus;


        public SourceGrid()
        {
            InitializeComponent();
            //
            // create a list to hold the data lines read from the sensor file...
            //
            m_oDataLines = new List<Object>();
            // A new grid has fewer than 3 rows, so this shows the get-started panel and hides the
            // grid and file label.
            UpdateUI();
       }

        /// <summary>
        /// Cleared when the user ticks "don't show again" in the default sensor type warning; it
        /// lasts only as long as this control instance.
        /// </summary>
        private bool m_bShowSensorTypeWarningDialog = true;

        #region public methods


        /// <summary>
        /// Returns false when opening the file or reading its header fails. In that case the grid
        /// is cut down to a single empty cell and a warning names the file.
        /// </summary>
        public bool ReadSensorData(ISensorImport aSensorImporter, string aFileName, string aDataSet)
        {
            bool bResult = true;

            if (!ReadingSensorData(aSensorImporter, aFileName, aDataSet))
            {
                dataGridView1.RowCount = 1;
                dataGridView1.ColumnCount = 1;
                dataGridView1.Rows[0].Cells[0].Value = "";
                string sMsg = String.Format(Properties.Resources.ERRMSG_FailedToOpenFile, aFileName);
                PerceptionMessageBox.Show(this, sMsg, Properties.Resources.MSGTITLE_ReadingSensorData, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                bResult = false;
            }
            
            if (OnUpdateImportButtonStatus != null)
                OnUpdateImportButtonStatus(this, new EventArgs());

            return bResult;
        }


        /// <summary>
        /// Shows a context menu that lists only the convertible fields actually mapped in row 1. If
        /// no mapped column has a conversion table, an information box is shown instead. The menu
        /// is anchored only when the sender is a Control; otherwise nothing is shown.
        /// </summary>
        internal void EditSensorConvertorRequested(Object sender)
        {
            DestinationSensorField[] sdfs = GetDestinationFieldsWithConversionTable();

            if (sdfs.Length < 1)
            {
                PerceptionMessageBox.Show(this, Properties.Resources.MSG_NoConversionTablesUsed, Properties.Resources.MENU_EditConversionTable,
                    PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                return;
            }
            // All four items are disabled first, so only fields found in the loop below are
            // enabled again; any other field with a conversion table enables no item.
            sensorTypeToolStripMenuItem.Enabled = false;
            voltageTypeToolStripMenuItem.Enabled = false;
            carrierFrequencyToolStripMenuItem.Enabled = false;
            thermoCoupleTypeToolStripMenuItem.Enabled = false;

            for (int iSdf = 0; iSdf < sdfs.Length; iSdf++)
            {
                if (sdfs[iSdf].DatabaseFieldName == "SensorType")
                {
                    sensorTypeToolStripMenuItem.Enabled = true;
                }
                else if (sdfs[iSdf].DatabaseFieldName == "SignalCoupling")
                {
                    voltageTypeToolStripMenuItem.Enabled = true;
                }
                else if (sdfs[iSdf].DatabaseFieldName == "ExcitationFrequency")
                {
                    carrierFrequencyToolStripMenuItem.Enabled = true;
                }
                else if (sdfs[iSdf].DatabaseFieldName == "ThermoCoupleType")
                {
                    thermoCoupleTypeToolStripMenuItem.Enabled = true;
                }
            }

            if (sender is Control)
            {
                Control ctrl = (Control)sender;

                // Centres the menu on the sender; for example, a 100 by 30 button gives the point
                // (50, 15).
                Point point = new Point(ctrl.Width / 2, ctrl.Height / 2);

                contextMenuStrip1.Show(ctrl, point);
            }
        }


        private void sensorTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditSensorTypeConvertor("SensorType");
        }


        private void voltageTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditSensorTypeConvertor("SignalCoupling");
        }

        private void carrierFrequencyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditSensorTypeConvertor("ExcitationFrequency");
        }

        private void thermoCoupleTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditSensorTypeConvertor("ThermoCoupleType");
        }

        /// <summary>
        /// Walks row 1 and fills dsfs and cols in step, one entry per column whose field has a
        /// conversion table. iPreSetDestCol is set to cols.Count just after the Add, so it is a
        /// 1-based position in cols, and the last matching column wins. For example, if the
        /// convertible columns are 2 and 5 and the requested field is in column 5, iPreSetDestCol
        /// is 2 and cols[1] = 5 is edited.
        /// </summary>
        internal void EditSensorTypeConvertor(String DatabaseFieldName)
        {
            int iPreSetDestCol = -1;
            DestinationSensorFields destinationSensorFields = DestinationSensorFields.Instance;
            List<DestinationSensorField> dsfs = new List<DestinationSensorField>();
            List<int> cols = new List<int>();
            // Row 1 is the destination row, so a grid with only a header row has nothing to scan.
            if (dataGridView1.Rows.Count > 1)
            {
                // Destination Field
                for (int colCounter = 0; colCounter < dataGridView1.ColumnCount; colCounter++)
                {
                    if (dataGridView1.Rows[1].Cells[colCounter].Value != null)
                    {
                        string DBField = dataGridView1.Rows[1].Cells[colCounter].Value.ToString();
                        if (!string.IsNullOrEmpty(DBField))
                        {
                            DestinationSensorField dsf = destinationSensorFields.GetDestinationSensorField(DBField);
                            if (dsf != null && dsf.HasConversionTable)
                            {
                                dsfs.Add(dsf);
                                cols.Add(colCounter);
                                if (dsf.DatabaseFieldName == DatabaseFieldName)
                                {
                                    iPreSetDestCol = cols.Count;
                                }
                            }
                        }
                    }
                }
            }
            if (cols.Count == 0)
            {
                PerceptionMessageBox.Show(this, Properties.Resources.MSG_NoConversionTablesUsed, Properties.Resources.MENU_EditConversionTable, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (cols.Count == 1)
            {
                // With a single convertible column, that column is edited even when its field is
                // not the one requested.
                SensorGridComboBox.editConversionTable(cols[0], dataGridView1, dsfs[0]);
            }
            else
            {
                // With several convertible columns and none matching the requested field,
                // iPreSetDestCol stays -1 and nothing is opened.
                if (iPreSetDestCol >= 0)
                {
                    SensorGridComboBox.editConversionTable(cols[iPreSetDestCol - 1], dataGridView1, dsfs[iPreSetDestCol - 1]);
                }
            }
        }

        /// <summary>
        /// Finds the columns mapped to SensorType, Name and Group, but only the SensorType column
        /// decides the result. If it is missing and the warning is still enabled, a Yes/No dialog
        /// names the default sensor type that will be used. The method returns false only when that
        /// dialog is answered with something other than Yes.
        /// </summary>
        private bool CheckSensorTypeAndGroupFields(SensorGrid aDataGridView)
        {
            string DBField;
            int iSensorTypeField = -1;
            int iNameField = -1;
            int iGroupField = -1;
            DestinationSensorFields sdfs = DestinationSensorFields.Instance;
            // One slot per grid column; a slot stays null when the column's row 1 cell is empty or
            // does not resolve to a destination field.
            DestinationSensorField[] destFields = new DestinationSensorField[aDataGridView.ColumnCount];
            if (aDataGridView.Rows.Count > 1)
            {
                for (int iCol = 0; iCol < aDataGridView.ColumnCount; iCol++)
                {
                    if (aDataGridView.Rows[1].Cells[iCol].Value != null)
                    {
                        DBField = aDataGridView.Rows[1].Cells[iCol].Value.ToString();
                        destFields[iCol] = sdfs.GetDestinationSensorField(DBField);
                        if (destFields[iCol] != null)
                        {
                            if (destFields[iCol].DatabaseFieldName == "SensorType")
                                iSensorTypeField = iCol;
                            else if (destFields[iCol].DatabaseFieldName == "Name")
                                iNameField = iCol;
                            else if (destFields[iCol].DatabaseFieldName == "Group")
                                iGroupField = iCol;
                        }
                    }
                }
            }
            if (m_bShowSensorTypeWarningDialog)
            {
                if (iSensorTypeField < 0)
                {
                    SensorTypeImporter iStyp;
                    Object oSubTyp;
                    string sSensorTypeName;

                    // Falls back to the voltage type and its resource name when the configured
                    // default sensor type name cannot be resolved.
                    if (!SensorTypeValueConvertor.GetSensorTypeSubTypeNameFromName(Settings.Default.DefaultSensorType, out iStyp, out oSubTyp, out sSensorTypeName))
                    {
                        iStyp = SensorTypeImporter.STI_Voltage;
                        oSubTyp = null;
                        sSensorTypeName = Properties.Resources.SENTYPE_Voltage;
                    }

                    // In the first and third parts, {0} is the sensor type name and {1} is a
                    // newline, written twice to leave a blank line. The second part only appends
                    // "{0}{0}", so there its {0} is the newline.
                    string sMsg = string.Format(Properties.Resources.MSG_DefaultSensorTypeUsed_SensortypeCanNotbeFound + "{1}{1}", sSensorTypeName, Environment.NewLine);
                    sMsg += string.Format(Properties.Resources.MSG_DefaultSensorTypeUsed_ChangedViaDefaultsValueDialog + "{0}{0}", Environment.NewLine);
                    sMsg += string.Format(Properties.Resources.MSG_DefaultSensorTypeUsed_Continue + "{1}{1}", sSensorTypeName, Environment.NewLine);
                    ContentDoNotShowAgain contDontShowAgain = new ContentDoNotShowAgain();
                    PerceptionMessageBox msgBox = new PerceptionMessageBox();
                    LabelControl labelControl = new LabelControl();
                    msgBox.ContentControl = contDontShowAgain;
                    labelControl.LabelText = sMsg;
                    msgBox.TitleControl = labelControl;
                    msgBox.MessageBoxButtons = MessageBoxButtons.YesNo;
                    msgBox.MessageBoxIcon = MessageBoxIcon.Asterisk;
                    msgBox.Text = Properties.Resources.MSGTITLE_DefaultSensorTypeUsed;
                    DialogResult findRes = msgBox.ShowDialog(this);
                    // The checkbox is read after the dialog closes, so ticking it turns off later
                    // warnings even when the user answers No.
                    m_bShowSensorTypeWarningDialog = !contDontShowAgain.DontShowAgain;
                    msgBox.Dispose();
                    msgBox = null;

                    if (findRes != System.Windows.Forms.DialogResult.Yes)
                        return false;
                }
            }
            return true;
        }


        /// <summary>
        /// The import dialog opens only when the sensor type check passes, and it works directly on
        /// this control's grid rather than on a copy.
        /// </summary>
        internal void ImportSensorData()
        {
            if (CheckSensorTypeAndGroupFields(dataGridView1))
            {
                SensorImportDialog importDlg = new SensorImportDialog();

                importDlg.DataGridView = dataGridView1;
                importDlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// Returns one entry per row 1 column whose destination field has a conversion table, in
        /// column order. A field mapped in two columns appears twice.
        /// </summary>
        internal DestinationSensorField[] GetDestinationFieldsWithConversionTable()
        {
            List<DestinationSensorField> dsfs = new List<DestinationSensorField>();
            if (dataGridView1.Rows.Count > 1)
            {
                // Destination Field
                DestinationSensorFields destinationSensorFields = DestinationSensorFields.Instance;
                if (dataGridView1.RowCount > 0)
                {
                    string DBField;
                    for (int iCol = 0; iCol < dataGridView1.ColumnCount; iCol++)
                    {
                        if (dataGridView1.Rows[1].Cells[iCol].Value != null)
                        {
                            DBField = dataGridView1.Rows[1].Cells[iCol].Value.ToString();
                            DestinationSensorField currDsf = destinationSensorFields.GetDestinationSensorField(DBField);
                            if (currDsf != null && currDsf.HasConversionTable)
                            {
                                dsfs.Add(currDsf);
                            }
                        }
                    }
                }
            }
            return dsfs.ToArray();
        }

        /// <summary>
        /// Compares the resolved field's DatabaseFieldName, not the raw cell text, and returns true
        /// at the first matching column.
        /// </summary>
        internal bool IsDestinationFieldUsed(String cDatabaseFieldName)
        {
            if (dataGridView1.Rows.Count > 1)
            {
                string DBField;
                // Destination Field
                DestinationSensorFields destinationSensorFields = DestinationSensorFields.Instance;
                for (int iCol=0; iCol < dataGridView1.ColumnCount; iCol ++)
                {
                    if (dataGridView1.Rows[1].Cells[iCol].Value != null)
                    {
                        DBField = dataGridView1.Rows[1].Cells[iCol].Value.ToString();
                        DestinationSensorField currDsf = destinationSensorFields.GetDestinationSensorField(DBField);
                        if (currDsf != null && currDsf.DatabaseFieldName == cDatabaseFieldName)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Returns the index of the first collection that is not read-only, or -1 when there are no
        /// collections or all are read-only. The single-collection branch gives the same result the
        /// loop would.
        /// </summary>
        internal static int GetWritableDBCollection()
        {
            // Find writeable collection
            SensorManager sensorManager = SensorManager.Instance;
            if (sensorManager.DatabaseCollections.Count == 0)
                return -1;
            else if (sensorManager.DatabaseCollections.Count == 1)
            {
                if (!sensorManager.DatabaseCollections[0].ReadOnly)
                    return 0;
                else
                    return -1;
            }
            else
            {
                for (int iCol = 0; iCol < sensorManager.DatabaseCollections.Count; iCol++)
                {
                    if (!sensorManager.DatabaseCollections[iCol].ReadOnly)
                        return iCol;
                }
                return -1;
            }
        }

        
        /// <summary>
        /// Appends groups depth-first, each group before its subgroups, and recurses into
        /// subgroups. The collection is indexed from 1 to Count inclusive. The caller's list is
        /// appended to, never cleared, and a null or empty collection adds nothing.
        /// </summary>
        internal static void GetSensorGroupsList(PerceptionCommon.ISensorGroups aGroups, ref List<PerceptionCommon.ISensorGroup> SensorGroupList)
        {
            if (aGroups == null)
                return;

            if (aGroups.Count < 1)
                return;

            for (int iGrp = 1; iGrp <= aGroups.Count; iGrp++)
            {
                PerceptionCommon.ISensorGroup currGrp = aGroups[iGrp];
                SensorGroupList.Add(currGrp);
                if (currGrp.Groups.Count > 0)
                {
                    GetSensorGroupsList(currGrp.Groups, ref SensorGroupList);
                }
            }
        }

        /// <summary>
        /// Only the first writable collection is searched. When none exists, the list is left as it
        /// was.
        /// </summary>
        internal static void GetAllSensorGroups(ref List<PerceptionCommon.ISensorGroup> SensorGroupList)
        {
            int iCollection = GetWritableDBCollection();
            SensorManager sensorManager = SensorManager.Instance;
            if ((iCollection < 0) || (iCollection > sensorManager.DatabaseCollections.Count))
                return;

            PerceptionCommon.ISensorDatabase sensorColl = sensorManager.DatabaseCollections[iCollection];
            GetSensorGroupsList(sensorColl.Groups, ref SensorGroupList);
        }


        #region private methods
        /// <summary>
        /// Stores the importer, file name and data set, then clears the previous header and lines
        /// before opening, so an earlier file's data is not mixed in. The method returns false at
        /// the first failed open or header read, and reads lines until ReadNextLine returns false.
        /// </summary>
        private bool ReadingSensorData(ISensorImport aSensorImporter, string aFileName, string aDataSet)
        {
            m_SensorImporter = aSensorImporter;
            SourceFilename = aFileName;
            m_SourceDataSet = aDataSet;

            m_oDataLines.Clear();
            m_aHeader = null;

            if (!m_SensorImporter.OpenSensorFile(m_SourceFilename, m_SourceDataSet))
                return false;

            if (!m_SensorImporter.ReadHeader(out m_aHeader))
                return false;

            Object[] sDataline = null;
            while (m_SensorImporter.ReadNextLine(out sDataline))
            {
                m_oDataLines.Add(sDataline);
            }

            m_SensorImporter.CloseSensorFile();

            // The grid must be filled before UpdateUI, because UpdateUI chooses what is visible
            // from the grid's row count.
            FillSourceGrid();

            UpdateUI();
            return true;
        }

        /// <summary>
        /// Fewer than 3 rows means no data rows beyond the header and destination rows. For
        /// example, one data line gives 3 rows, so the grid is shown.
        /// </summary>
        private void UpdateUI()
        {
            if (dataGridView1.RowCount < 3)
            {
                dataGridView1.Visible = false;
                pnlGetStarted.Visible = true;
                lblSourceFile.Visible = false;
            }
            else
            {
                dataGridView1.Visible = true;
                dataGridView1.BringToFront();
                pnlGetStarted.Visible = false;
                lblSourceFile.Visible = true;
            }
        }

        /// <summary>
        /// The column count comes from the header only. Each data line is copied only up to that
        /// count, so a 6-value line under a 4-caption header shows its first 4 values, and a
        /// shorter line leaves its trailing cells empty.
        /// </summary>
        private void FillSourceGrid()
        {
            try
            {
                m_bDestinationFieldUpdateBlocked = true;

                // Header row and destination field row
                dataGridView1.RowCount = 2;
                // Data: Max. number of data columns in the data lines
                dataGridView1.ColumnCount = m_aHeader.Length;

                // With no data lines, the grid is cut to one blank row with no header captions and
                // the method returns early; the finally block still clears the block flag.
                if (m_oDataLines.Count < 1)
                {
                    // Seems to be no data
                    dataGridView1.RowCount = 1;
                    for (int hcolCounter = 0; hcolCounter < m_aHeader.Length; hcolCounter++)
                    {
                        dataGridView1.Rows[0].Cells[hcolCounter].Value = "";
                    }
                    return;
                }
                // Two extra rows hold the header and the destination choices, so data line i lands
                // in row i + 2.
                dataGridView1.RowCount = m_oDataLines.Count + 2;

                for (int i = 0; i < m_oDataLines.Count; i++)
                {
                    Object[] oDataLine = (Object[])m_oDataLines[i];
                    int row = i + 2;
                    for (int col = 0; col < oDataLine.Length && col < dataGridView1.ColumnCount; col++)
                    {
                        dataGridView1.Rows[row].Cells[col].Value = oDataLine[col].ToString();
                    }
                }

                // Fill the header line and preselect the known destination fields
                SensorImportManager sensorImportManager = SensorImportManager.Instance;
                for (int i = 0; i < m_aHeader.Length; i++)
                {
                    dataGridView1.Rows[0].Cells[i].Value = m_aHeader[i];
                    // Asks the shared field convertor which destination was previously paired with
                    // this header caption; this is how earlier choices are pre-selected.
                    string cDatabaseFieldName = sensorImportManager.FieldConvertor.GetDestinationField(m_aHeader[i]);
                    // If db field name is in list select it.
                    try
                    {
                        // Matching uses each item's Name against the convertor's result, and that
                        // name is written as the cell value. Any failure, including a cell that is
                        // not a combo box, is asserted, and the loop moves on to the next column
                        // with nothing selected.
                        SensorGridComboBox sgc = dataGridView1.Rows[1].Cells[i] as SensorGridComboBox;
                        for (int iFld = 0; iFld < sgc.Items.Count;iFld++)
                        {
                            DestinationSensorField dsf = sgc.Items[iFld] as DestinationSensorField;
                            if (dsf != null)
                            {
                                if (dsf.Name == cDatabaseFieldName)
                                {
                                    dataGridView1.Rows[1].Cells[i].Value = cDatabaseFieldName;
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex) {
                        Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }
                }
            }
            finally
            {
                // Cleared in finally so that an early return or an exception cannot leave row 1
                // edits permanently ignored.
                m_bDestinationFieldUpdateBlocked = false;
            }
        }

        /// <summary>
        /// Rebuilds the convertor from scratch after clearing it. One pair is added for each column
        /// that has both a header value and a non-empty destination, and the destination name fills
        /// both of the pair's last two arguments.
        /// </summary>
        private void OnDestinationFieldChanges()
        {
            SensorImportManager sensorImportManager = SensorImportManager.Instance;
            sensorImportManager.FieldConvertor.Clear(true);
            if (dataGridView1.Rows.Count > 1)
            {
                string cHeaderField;
                string cDatabaseFieldName;
                for (int i = 0; i < dataGridView1.ColumnCount; i++)
                {
                    if ((dataGridView1.Rows[0].Cells[i].Value != null) && (dataGridView1.Rows[1].Cells[i].Value != null))
                    {
                        cHeaderField = dataGridView1.Rows[0].Cells[i].Value.ToString();
                        cDatabaseFieldName = dataGridView1.Rows[1].Cells[i].Value.ToString();
                        if (!string.IsNullOrEmpty(cDatabaseFieldName))
                        {
                            ConversionPair Pair = new ConversionPair(cHeaderField, cDatabaseFieldName, cDatabaseFieldName);
                            sensorImportManager.FieldConvertor.AddConversionPair(Pair);
                        }
                    }
                }
            }
        }

        #region eventhandling

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only changes in the destination row matter here; edits to the header row or data
            // rows never touch the convertor.
            if ((e.RowIndex == 1) && !m_bDestinationFieldUpdateBlocked)
            {
                OnDestinationFieldChanges();
            }

        }


        /// <summary>
        /// Both panels fill the control; UpdateUI decides which one is visible and brings the grid
        /// to the front.
        /// </summary>
        private void SourceGrid_Load(object sender, EventArgs e)
        {
            pnlGetStarted.Dock = DockStyle.Fill;
            dataGridView1.Dock = DockStyle.Fill;
        }

        #endregion


        /// <summary>
        /// Writes a "SourceGrid" child under the given node and lets the grid serialise its own
        /// content there; LoadFromXml expects the same child name.
        /// </summary>
        public void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            XmlNode xmlSourceGrid = XmlHelper.CreateNode(xmlDoc, xmlNode, "SourceGrid");
            dataGridView1.SaveToXml(xmlDoc, xmlSourceGrid);
        }

        public void LoadFromXml(XmlNode xmlNode)
        {
            XmlNode xmlSourceGrid = XmlHelper.GetNode(xmlNode, "SourceGrid");
            dataGridView1.LoadFromXml(xmlSourceGrid);
        }


        /// <summary>
        /// Leaves zero rows and one column and clears the file label, so UpdateUI shows the
        /// get-started panel again.
        /// </summary>
        internal void ClearAll()
        {
            dataGridView1.RowCount = 0;
            dataGridView1.ColumnCount = 1;
            SourceFilename = "";
            UpdateUI();
        }

        #endregion
    }
}
