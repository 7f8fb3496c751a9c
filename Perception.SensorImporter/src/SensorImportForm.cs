/*
 * Hosts the sensor import workflow: the user opens a sensor data file, picks a data set when the
 * file has several, maps and reviews rows in the embedded grid, imports them, and can save or load
 * the whole setup as XML. Initialize fetches the import manager singleton and subscribes to its
 * conversion-pair changes; opening a file gets an importer from that manager by file name, and
 * ReadingSensorImport hands it to the grid and refreshes the data set combo box. Button states are
 * recomputed together in MenuUpdaterequest. m_bBusy stops code-driven combo changes from
 * triggering a reload. Disposal closes the importer and disposes the manager and the
 * destination-field singleton, at most once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Perception.Common;
using Perception.Win32;
using Perception.SensorImporter.Properties;
using Perception.XmlTools;


namespace Perception.SensorImporter
{

    public partial class SensorImportForm : UserControl
    {
        /// <summary>
        /// Raised by the Close button so the host can decide how to close this control; nothing is
        /// raised when no handler is attached.
        /// </summary>
        public event EventHandler OnCloseRequested;

        private IProgram m_iProgram;
        /// <summary>
        /// Set at the end of CleanUp so repeated Dispose calls skip the cleanup work.
        /// </summary>
        private bool m_bDisposed;
        /// <summary>
        /// Cleared when the user ticks the do-not-show box in the open warning, which suppresses
        /// that warning for the rest of this instance's life.
        /// </summary>
        private bool m_bShowWarningDialog = true;
        /// <summary>
        /// Manager singleton taken in Init; null before Initialize and after CleaningUp until Init
        /// runs again.
        /// </summary>
        private SensorImportManager m_SenImMan;
        /// <summary>
        /// Importer for the currently open source file, or null when none is open;
        /// ClearSensorImporter closes its file before dropping it.
        /// </summary>
        private ISensorImport m_SensorImporter;
        /// <summary>
        /// Name of the chosen data set; DataSetNames uses it to keep the same choice when the combo
        /// list is rebuilt.
        /// </summary>
        private string m_strSelectedDataSet = "";
        private List<string> m_DataSetNames = new List<string>();

        /// <summary>
        /// True while code sets the combo selection, so cbxDataSetSelector_SelectedIndexChanged
        /// ignores those changes instead of re-reading the file.
        /// </summary>
        private bool m_bBusy;


        public SensorImportForm()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Must run before opening files or saving and loading XML, because those paths call
        /// m_SenImMan without checking it for null.
        /// </summary>
        public void Initialize(IProgram iProgram)
        {
            m_iProgram = iProgram;
            Init();
        }


        private void Init()
        {
            m_SenImMan = SensorImportManager.Instance;
            HookToSensorImportManager();
        }

        private void HookToSensorImportManager()
        {
            if (m_SenImMan == null)
            {
                return;
            }
            // Removing the handler first means Init can run again, as ClearAll does, without
            // leaving two subscriptions that would update the menus twice.
            UnHookFromSensorImportManager();
            m_SenImMan.ConversionPairsChanged += new EventHandler(OnConversionPairsChanged);
        }

        private void UnHookFromSensorImportManager()
        {
            if (m_SenImMan == null)
            {
                return;
            }
            try
            {
                // Any exception is reported through the assert helper and swallowed, so cleanup
                // continues.
                m_SenImMan.ConversionPairsChanged -= new EventHandler(OnConversionPairsChanged);
            }
            catch (System.Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        private void OnConversionPairsChanged(Object sender,EventArgs e)
        {
            // The manager may raise the event from another thread; BeginInvoke queues this same
            // handler on the UI thread without waiting, and the queued call then passes this check
            // and updates the buttons.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(OnConversionPairsChanged),sender,e);
                return;
            }
            MenuUpdaterequest();
        }


        /// <summary>
        /// Returns True/False if the Save Into Database button is enabled/disabled.
        /// The button is enabled only if the Name destination field is used to import data.
        /// </summary>
        internal bool SaveIntoDatabaseEnabled
        {
            // Backed directly by the import button's Enabled state, so there is no separate flag
            // to keep in sync.
            get
            {
                return btnImportSensors.Enabled;
            }
            set
            {
                btnImportSensors.Enabled = value;
            }
        }

        private void sourceGrid1_OnUpdateImportButtonStatus(object sender, EventArgs e)
        {
            SetSaveIntoDatabaseButtonEnabled();
        }


        /// <summary>
        /// With fewer than two grid rows the button is off; otherwise it is on only when some
        /// column maps to the destination field "Name". For example, three rows with no Name
        /// mapping leave it disabled.
        /// </summary>
        internal void SetSaveIntoDatabaseButtonEnabled()
        {
            if (sourceGrid1.dataGridView1.Rows.Count < 2)
            {
                SaveIntoDatabaseEnabled = false;
                return;
            }
            if (sourceGrid1.IsDestinationFieldUsed("Name"))
            {
                SaveIntoDatabaseEnabled = true;
                return;
            }
            SaveIntoDatabaseEnabled = false;
            return;
        }

        #region "Toolbar Button Handlers"

        private void btnOpen_Click(Object sender, EventArgs e)
        {
            // The warning appears only when the grid holds more than two rows and the user has not
            // suppressed it; the file dialog follows either way.
            if (m_bShowWarningDialog && sourceGrid1.dataGridView1.Rows.Count > 2)
            {
                OpenWarningForm OpenWarning = new OpenWarningForm();
                OpenWarning.ShowDialog(this);
                // The dialog is read after ShowDialog returns and before Dispose, so the checkbox
                // state is still available.
                m_bShowWarningDialog = !(OpenWarning.chkDoNotShowAgain.Checked);
                OpenWarning.Dispose();
            }
            ReadSourceFile();
        }

        public List<string> DataSetNames
        {
            get
            {
                return m_DataSetNames;
            }
            // The incoming list is copied item by item, so later changes to the caller's list do
            // not affect this control; null just empties it.
            set
            {
                int iIndex = -1;
                if (value == null)
                {
                    m_DataSetNames.Clear();
                }
                else
                {
                    m_DataSetNames.Clear();
                    for (int j = 0; j < value.Count; j++)
                    {
                        m_DataSetNames.Add(value[j]);
                    }
                }


                // The combo is rebuilt and the previous choice is found case-insensitively. For
                // example, with names "A" and "B" and a stored choice of "b", index 1 is selected
                // and the stored name becomes "B"; with no match the first item is taken, and an
                // empty list stores an empty name.
                cbxDataSetSelector.Items.Clear();
                iIndex = -1;
                for (int j = 0; j < m_DataSetNames.Count; j++)
                {
                    if (m_strSelectedDataSet.Equals(m_DataSetNames[j], StringComparison.InvariantCultureIgnoreCase))
                    {
                        iIndex = j;
                    }
                    cbxDataSetSelector.Items.Add(m_DataSetNames[j]);
                }
                if (iIndex < 0)
                {
                    if (cbxDataSetSelector.Items.Count > 0)
                    {
                        iIndex = 0;
                    }
                }
                try
                {
                    // Setting SelectedIndex raises SelectedIndexChanged; m_bBusy makes that
                    // handler return at once so rebuilding the list does not re-read the file.
                    m_bBusy = true;
                    if (iIndex > -1)
                    {
                        cbxDataSetSelector.SelectedIndex = iIndex;
                        m_strSelectedDataSet = cbxDataSetSelector.SelectedItem.ToString();
                    }
                    else
                    {
                        m_strSelectedDataSet = string.Empty;
                    }
                }
                finally
                {
                    m_bBusy = false;
                }
            }
        }
        public string SelectedDataSet
        {
            get
            {
                return m_strSelectedDataSet;
            }
            set
            {
                // The value is stored even if no combo item matches, in which case the current
                // selection stays. The return inside try still runs the finally block, so m_bBusy
                // is always reset.
                try
                {
                    m_bBusy = true;
                    m_strSelectedDataSet = value;
                    for (int j = 0; j < cbxDataSetSelector.Items.Count; j++)
                    {
                        if (m_strSelectedDataSet.Equals(cbxDataSetSelector.Items[j].ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            cbxDataSetSelector.SelectedIndex = j;
                            return;
                        }
                    }
                }
                finally
                {
                    m_bBusy = false;
                }
            }
        }
        /// <summary>
        /// Clears the data set list, asks for a file through the dialog, replaces the current
        /// importer with a new one from the manager and reads the file with no data set named.
        /// Cancelling closes any open importer and leaves the grid contents as they are.
        /// </summary>
        private void ReadSourceFile()
        {
            try
            {
                string strOpenDlgFilter = m_SenImMan.GetFileOpenDialogFilter();

                // Emptying the list first means the combo does not show data sets of the previous
                // file while the dialog is open or after a cancel.
                DataSetNames = null;
                openFileDialog1.Filter = strOpenDlgFilter;
                openFileDialog1.Title = Resources.TITLE_OpenSensorDataFileDialog;
                // When a file was read before, the dialog starts in that folder with that name
                // filled in.
                if (!String.IsNullOrEmpty(sourceGrid1.SourceFilename))
                {
                    openFileDialog1.FileName = System.IO.Path.GetFileName(sourceGrid1.SourceFilename);
                    openFileDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(sourceGrid1.SourceFilename);
                }
                else
                {
                    openFileDialog1.FileName = "";
                }

                if (openFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    ClearSensorImporter();
                    return;
                }
                string strFileName = openFileDialog1.FileName;
                // An empty data set name makes InitDataSetSelector fall back to the first data set
                // of a multi-set file.
                string strDataSet = string.Empty;

                ClearSensorImporter();
                m_SensorImporter = m_SenImMan.GetSensorImporter(strFileName);
                ReadingSensorImport(strFileName, strDataSet);
            }
            finally
            {
                // Runs even when reading throws, so the button states always match what is
                // actually loaded.
                MenuUpdaterequest();
            }
        }

        internal bool ClearAllEnabled 
        { 
            get
            {
                // Clearing is offered only when the manager exists and there is something to
                // clear: at least one conversion pair or at least one grid row.
                if (m_SenImMan == null)
                {
                    return false;
                }
                if (m_SenImMan.FieldConvertor.ConversionPairs.Count > 0)
                {
                    return true;
                }
                if (sourceGrid1.dataGridView1.RowCount > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Recomputes the toolbar buttons together: Refresh follows Clear All, Edit Conversion
        /// Tables needs at least one destination field that has a conversion table, and the import
        /// button follows SetSaveIntoDatabaseButtonEnabled.
        /// </summary>
        private void MenuUpdaterequest()
        {
            btnClearAll.Enabled = ClearAllEnabled;

            btnRefreshSensorData.Enabled = btnClearAll.Enabled ;

            DestinationSensorField[] dsfUsed = sourceGrid1.GetDestinationFieldsWithConversionTable();
            EditConversionTablesEnabled  = dsfUsed.Length != 0;

            SetSaveIntoDatabaseButtonEnabled();
        }
        
        private void cbxDataSetSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores selection changes made by code while m_bBusy is set; only a user choice
            // re-reads the open file with the chosen data set.
            if (m_bBusy)
            {
                return;
            }
            m_strSelectedDataSet = cbxDataSetSelector.SelectedItem.ToString();
            if (m_SensorImporter != null)
            {
                ReadingSensorImport(m_SensorImporter.Filename, m_strSelectedDataSet);
            }
        }

        public bool DataSetSelectionEnabled
        {
            get
            {
                return lblDataSetSelector.Enabled;
            }
            // Setting this also clears the combo's text, so disabling it leaves no stale data set
            // name showing.
            set
            {
                lblDataSetSelector.Enabled = value;
                cbxDataSetSelector.Enabled = value;
                cbxDataSetSelector.Text = "";
            }
        }

        /// <summary>
        /// Returns false when the file does not exist or no importer is set, closing the importer
        /// in the second case. For multi-set files the requested data set is normalized before the
        /// grid reads and the combo is refreshed afterwards from the importer's own DataSet, so the
        /// combo shows the set that was actually read.
        /// </summary>
        internal bool ReadingSensorImport(string cFileName, string cDataSet)
        {
            if (!System.IO.File.Exists(cFileName))
                return false;

            if (m_SensorImporter == null)
            {
                ClearSensorImporter();
                return false;
            }

            if (m_SensorImporter.HasMultipleDataSets)
            {
                cDataSet = InitDataSetSelector(cDataSet);
            }
            else
            {
                DataSetSelectionEnabled = false;
            }

            sourceGrid1.ReadSensorData(m_SensorImporter, cFileName, cDataSet);

            if (m_SensorImporter.HasMultipleDataSets)
            {
                InitDataSetSelector(m_SensorImporter.DataSet);
            }
            return true;
        }

        /// <summary>
        /// Sets up the label and combo for the current importer and returns the data set name to
        /// use. With no importer it disables selection and returns an empty name. If the requested
        /// name matches none of the importer's data sets, which is compared ignoring case in the
        /// current culture, the first data set is selected and returned instead.
        /// </summary>
        private string InitDataSetSelector(string cDataSet)
        {
            if (m_SensorImporter == null)
            {
                DataSetSelectionEnabled = false;
                lblDataSetSelector.Text = Resources.TXT_DataSetLabel;
                return string.Empty;
            }
            // An empty name disables label and combo at this point; the combo may be enabled again
            // below once the number of data sets is known.
            if (string.IsNullOrEmpty(cDataSet))
            {
                DataSetSelectionEnabled = false;
                lblDataSetSelector.Text = Resources.TXT_DataSetLabel;
            }
            else
            {
                DataSetSelectionEnabled = true;
                // The label uses the importer's own caption for its data sets, followed by a
                // colon.
                lblDataSetSelector.Text = m_SensorImporter.DataSetName + ":";
                cbxDataSetSelector.Enabled = true;
                cbxDataSetSelector.Text = cDataSet;
            }

            int iIndex = -1;
            if (m_SensorImporter.DataSets != null)
            {
                List<string> arNames = new List<string>();
                for (int i = 0; i < m_SensorImporter.DataSets.Length; i++)
                {
                    arNames.Add(m_SensorImporter.DataSets[i]);
                    if (string.Equals(cDataSet, m_SensorImporter.DataSets[i], StringComparison.CurrentCultureIgnoreCase))
                    {
                        iIndex = i;
                    }
                }
                // Assigning the property rebuilds the combo items while m_bBusy blocks reloads.
                DataSetNames = arNames;
                if (iIndex < 0)
                {
                    if (m_DataSetNames.Count > 0)
                    {
                        iIndex = 0;
                        SelectedDataSet = DataSetNames[0];
                        cDataSet = DataSetNames[0];
                    }

                }
                else
                {
                    SelectedDataSet = DataSetNames[iIndex];
                }
                // The combo's final enabled state depends only on the data set count: with fewer
                // than two sets there is nothing to choose.
                if (m_SensorImporter.DataSets.Length < 2)
                {
                    cbxDataSetSelector.Enabled = false;
                }
                else
                {
                    cbxDataSetSelector.Enabled = true;
                }
            }
            return cDataSet;
        }


        /// <summary>
        /// Closes the source file before dropping the reference; calling it with no importer does
        /// nothing.
        /// </summary>
        private void ClearSensorImporter()
        {
            if (m_SensorImporter != null)
            {
                m_SensorImporter.CloseSensorFile();
                m_SensorImporter = null;
            }
        }
        #endregion

        private void btnDefaults_Click(object sender, EventArgs e)
        {
            DefaultsDialog frm = new DefaultsDialog();
            if (frm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // Settings are saved only when the dialog is confirmed with OK.
                frm.SaveDefaultSettings();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (OnCloseRequested != null)
            {
                OnCloseRequested(this, e);
            }
        }

        private void btnClearAll_Click(object sender, EventArgs e)
        {
            string strMessage = Resources.MSG_ClearAll;
            
            // Button2 makes No the default answer, so pressing Enter does not clear everything.
            if (PerceptionMessageBox.Show(this, strMessage, Resources.MSGTITLE_ClearAll, MessageBoxButtons.YesNo, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
            {
                ClearAll();
            }
        }

        private void btnEditConversionTables_Click(object sender, EventArgs e)
        {
            // The clicked button is passed through as the sender to the grid.
            sourceGrid1.EditSensorConvertorRequested(sender);
        }

        private void btnImportSensors_Click(object sender, EventArgs e)
        {
            // Fewer than three grid rows counts as no sensor data: an information message is shown
            // and nothing is imported.
            if (sourceGrid1.dataGridView1.RowCount < 3)
            {
                PerceptionMessageBox.Show(this, Resources.MSG_NoSensorData, Resources.MSGTITLE_ImportingSensorData, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                return;
            }

            sourceGrid1.ImportSensorData();

        }

        internal bool EditConversionTablesEnabled
        {
            get
            {
                return btnEditConversionTables.Enabled;
            }
            set
            {
                btnEditConversionTables.Enabled = value; 
            }
        }


        private void btnRefreshSensorData_Click(object sender, EventArgs e)
        {
            // Does nothing without an importer or when its file no longer exists; otherwise
            // re-reads the same file and data set into the grid.
            if (m_SensorImporter == null)
            {
                return;
            }
            if (System.IO.File.Exists(m_SensorImporter.Filename))
            {
                ReadingSensorImport(m_SensorImporter.Filename, m_SensorImporter.DataSet);
            }

        }


        /// <summary>
        /// Re-reads the current file and data set when possible; when no importer exists or its
        /// file is gone, the user is asked to choose a file instead.
        /// </summary>
        internal void ReReadSourceSensorData()
        {

            bool bShowSourceForm = false;

            if (m_SensorImporter == null)
            {
                bShowSourceForm = true;
            }
            else if (!System.IO.File.Exists(m_SensorImporter.Filename))
            {
                bShowSourceForm = true;
            }

            if (bShowSourceForm)
            {
                ReadSourceFile();
            }
            else
            {
                ReadingSensorImport(m_SensorImporter.Filename, m_SensorImporter.DataSet);
            }
        }



        
        /// <summary>
        /// Closes the open file, unsubscribes, disposes the manager and clears the field. After
        /// this, m_SenImMan is null until Init runs again.
        /// </summary>
        internal void CleaningUp()
        {

            ClearSensorImporter();
            if (m_SenImMan != null)
            {
                UnHookFromSensorImportManager();
                m_SenImMan.Dispose();
                m_SenImMan = null;
            }
        }

        /// <summary>
        /// The order matters: CleaningUp nulls the importer, so InitDataSetSelector takes its
        /// no-importer path and resets the label; Init then fetches the manager singleton again and
        /// re-subscribes before the buttons are recomputed.
        /// </summary>
        internal void ClearAll()
        {
            CleaningUp();
            InitDataSetSelector(string.Empty);

            sourceGrid1.ClearAll();
            // The destination field list is emptied and then initialized again rather than
            // disposed, so it stays usable for the next file.
            DestinationSensorFields DestinationFields = DestinationSensorFields.Instance;
            DestinationFields.ClearDestinationSensorFieldsList();
            DestinationFields.Init();

            Init();
            MenuUpdaterequest();
        }

        private void btnLoadConfiguration_Click(object sender, EventArgs e)
        {
            LoadFromFile();
            return;
        }

        private void btnSaveConfiguration_Click(object sender, EventArgs e)
        {
            SaveToFile();
            return;
        }

        #region Save to File and XML
        public bool SaveToFile()
        {
            SaveFileDialog dlgSelectFile = new SaveFileDialog();
            dlgSelectFile.Title = Resources.IDS_SAVE_DIALOG_TITLE;
            dlgSelectFile.Filter = Resources.IDS_LOADSAVE_FILTER_SAVE;

            if (dlgSelectFile.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                return false;

            // ShowError is false, so an existing file is replaced without a second confirmation
            // after the save dialog.
            return SaveToFile(dlgSelectFile.FileName, false);

        }

        /// <summary>
        /// An existing file is deleted before writing, after a Yes/No prompt when ShowError is
        /// true. If deletion fails the method returns false and, with ShowError, reports the
        /// failure. Errors from writing the document itself are not caught here.
        /// </summary>
        public bool SaveToFile(string strFile, bool ShowError)
        {
            if (string.IsNullOrEmpty(strFile))
                return false;

            XmlDocument xmlDoc;
            if (System.IO.File.Exists(strFile))
            {
                if (ShowError)
                {
                    string strMessage = string.Format(Resources.MSG_FileAlreadyExists, strFile);
                    DialogResult dl = PerceptionMessageBox.Show(this, strMessage, Resources.MSGTITLE_SavingConfigurationFile, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (dl != System.Windows.Forms.DialogResult.Yes)
                        return false;
                }
                try
                {
                    System.IO.File.Delete(strFile);
                }
                catch (System.Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    if (ShowError)
                    {
                        string strMessage = string.Format(Resources.MSG_FileDeletionFailed, strFile);
                        PerceptionMessageBox.Show(this, strMessage, Resources.MSGTITLE_SavingConfigurationFile, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

                    }
                    return false;
                }
            }


            xmlDoc = new XmlDocument();
            // The document is passed as the root, so the configuration entry becomes the document
            // element.
            this.SaveToXml(xmlDoc, xmlDoc);
            xmlDoc.Save(strFile);

            return true;

        }

        /// <summary>
        /// Saves the current definition into an XML node.  This method is invoked when saving an XML file.
        /// </summary>
        /// <param name="xmlDoc">
        ///     XmlDocument the data is stored into.
        /// </param>
        /// <param name="xmlRoot">
        ///     reference to the node where the data needs to be saved.
        /// </param>
        public bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlRoot)
        {
            // Finds the configuration entry node or creates it under xmlRoot. An existing node is
            // emptied of its children and attributes so the new content replaces the old instead
            // of being added to it. Any exception is reported and the method returns false.
            XmlNode xmlNode = null;

            try
            {
                xmlNode = XmlHelper.GetNode(xmlDoc, Resources.IDS_XMLROOTENTRYNAME);
                if (xmlNode != null)
                {
                    xmlNode.RemoveAll();
                }
                else
                {
                    xmlNode = XmlHelper.CreateNode(xmlDoc, xmlRoot, Resources.IDS_XMLROOTENTRYNAME);
                }
            }
            catch (System.Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }

            if (xmlNode == null)
                return false;

            // Writes import info, manager and grid data first, then the destination field list
            // under the same node.
            SaveSubNodeToXml(xmlDoc, xmlNode);

            DestinationSensorFields DestinationFields = DestinationSensorFields.Instance;
            DestinationFields.SaveToXml(xmlDoc, xmlNode);


            return true;
        }

        /// <summary>
        /// Default settings are always written; FileName and DataSet are added only when a source
        /// file is open.
        /// </summary>
        private void SaveSensorImportInfoToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            XmlNode xmlNodeHeaderRows = XmlHelper.CreateNode(xmlDoc, xmlNode, "SensorImport");


            XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeHeaderRows, "DefaultBridgeFactor", Settings.Default.DefaultBridgeFactor);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeHeaderRows, "DefaultExcitation", Settings.Default.DefaultExcitation);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeHeaderRows, "DefaultExcitationTypeIsVolt", Settings.Default.DefaultExcitationTypeIsVolt);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeHeaderRows, "DefaultGroupName", Settings.Default.DefaultGroupName);
            // The polarity setting is written as a double.
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeHeaderRows, "DefaultRangePolarity", (double) Settings.Default.DefaultRangePolarity);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeHeaderRows, "DefaultSensorType", Settings.Default.DefaultSensorType);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeHeaderRows, "DefaultUnits", Settings.Default.DefaultUnits);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeHeaderRows, "DefaultRMSRange", Settings.Default.DefaultRMSRange);

            if (m_SensorImporter == null)
            {
                return;
            }
            
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeHeaderRows, "FileName", m_SensorImporter.Filename);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeHeaderRows, "DataSet", m_SensorImporter.DataSet);
        }

        /// <summary>
        /// Writes import info, manager data and grid data under xmlParent in that order, and always
        /// returns true.
        /// </summary>
        public bool SaveSubNodeToXml(XmlDocument xmlDoc, XmlNode xmlParent)
        {
            SaveSensorImportInfoToXml(xmlDoc, xmlParent);
            m_SenImMan.SaveToXml(xmlDoc, xmlParent);
            sourceGrid1.SaveToXml(xmlDoc, xmlParent);

            return true;
        }


        #endregion

        /// <summary>
        /// Loads the data from a XML file and passes off to the LoadFromXml method.
        /// </summary>
        public bool LoadFromFile()
        {
            OpenFileDialog dlgSelectFile = new OpenFileDialog();
            dlgSelectFile.Title = Resources.IDS_OPEN_DIALOG_TITLE;
            dlgSelectFile.Filter = Resources.IDS_LOADSAVE_FILTER_LOAD;

            if (dlgSelectFile.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                return false;

            // ShowError is true, so a failed load is reported to the user.
            return LoadFromFile(dlgSelectFile.FileName, true);

        }

        public bool LoadFromFile(string FileName, bool ShowError)
        {
            bool bLoaded = false;
            // A missing file is reported whatever ShowError says, and the method returns before
            // the try block, so no second message appears.
            if (!(System.IO.File.Exists(FileName)))
            {
                string strMessage = string.Format(Resources.MSG_FileDoesNotExist, FileName);
                PerceptionMessageBox.Show(this, strMessage, Resources.MSGTITLE_LoadingConfigurationFile, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return false;
            }

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(FileName);
                bLoaded = LoadFromXml(xmlDoc);
            }
            catch (System.Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                bLoaded = false;
            }
            finally
            {
                // The failure message runs in finally, so it covers both a false result from
                // LoadFromXml and an exception.
                if ((!bLoaded) & ShowError)
                {
                    PerceptionMessageBox.Show(this, string.Format(Resources.IDS_ERRORLOADINGFILE, FileName), Resources.MSGTITLE_LoadingConfigurationFile, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            return bLoaded;

        }

        /// <summary>
        /// Returns false when the configuration entry node is missing; otherwise loads the sub
        /// nodes and the destination field list and returns true.
        /// </summary>
        public bool LoadFromXml(XmlNode xmlRoot)
        {

            XmlNode xmlNode = Perception.XmlTools.XmlHelper.GetNode(xmlRoot, Resources.IDS_XMLROOTENTRYNAME);
            if (xmlNode == null)
                return false;

            LoadSubNodeFromXml(xmlNode);

            DestinationSensorFields DestinationFields = DestinationSensorFields.Instance;
            DestinationFields.LoadFromXml(xmlNode);

            return true;
        }

        /// <summary>
        /// Restores default settings and the source file reference; a missing SensorImport node
        /// leaves everything unchanged. Each setting passes its current value as the default
        /// argument, used when the element is absent, and the settings are then saved.
        /// </summary>
        private void LoadSensorImportInfoFromXml(XmlNode xmlNode)
        {
            XmlNode xmlNodeHeaderRows = Perception.XmlTools.XmlHelper.GetNode(xmlNode, "SensorImport");
            if (xmlNodeHeaderRows == null)
                return;

            string strFileName = Perception.XmlTools.XmlHelper.GetElement(xmlNodeHeaderRows, "FileName", string.Empty);
            string strDataSet = Perception.XmlTools.XmlHelper.GetElement(xmlNodeHeaderRows, "DataSet", string.Empty);

            Settings.Default.DefaultBridgeFactor = Perception.XmlTools.XmlHelper.GetElement(xmlNodeHeaderRows, "DefaultBridgeFactor", Settings.Default.DefaultBridgeFactor);
            Settings.Default.DefaultExcitation = Perception.XmlTools.XmlHelper.GetElement(xmlNodeHeaderRows, "DefaultExcitation", Settings.Default.DefaultExcitation);
            Settings.Default.DefaultExcitationTypeIsVolt = Perception.XmlTools.XmlHelper.GetElement(xmlNodeHeaderRows, "DefaultExcitationTypeIsVolt", Settings.Default.DefaultExcitationTypeIsVolt);
            Settings.Default.DefaultGroupName = Perception.XmlTools.XmlHelper.GetElement(xmlNodeHeaderRows, "DefaultGroupName", Settings.Default.DefaultGroupName);
            Settings.Default.DefaultRangePolarity = Perception.XmlTools.XmlHelper.GetElement(xmlNodeHeaderRows, "DefaultRangePolarity", Settings.Default.DefaultRangePolarity);
            Settings.Default.DefaultSensorType = Perception.XmlTools.XmlHelper.GetElement(xmlNodeHeaderRows, "DefaultSensorType", Settings.Default.DefaultSensorType);
            Settings.Default.DefaultUnits = Perception.XmlTools.XmlHelper.GetElement(xmlNodeHeaderRows, "DefaultUnits", Settings.Default.DefaultUnits);
            Settings.Default.DefaultRMSRange = Perception.XmlTools.XmlHelper.GetElement(xmlNodeHeaderRows, "DefaultRMSRange", Settings.Default.DefaultRMSRange);
            Settings.Default.Save();

            // Without a stored file name only the buttons are refreshed and the current importer
            // is kept.
            if (string.IsNullOrEmpty(strFileName))
            {
                MenuUpdaterequest();
                return;
            }

            ClearSensorImporter();

            m_SensorImporter = m_SenImMan.GetSensorImporter(strFileName);
            if (m_SensorImporter != null)
            {
                // This should have been loaded in the session header, but if not, load from xml.
                if (sourceGrid1.dataGridView1.RowCount < 3)
                {
                    // The file is opened here only when the grid has fewer than three rows, which
                    // counts as no data.
                    m_SensorImporter.OpenSensorFile(strFileName, strDataSet);
                }
                // If the stored file no longer exists, this shows the open file dialog so the user
                // can pick a replacement.
                ReReadSourceSensorData();
            }

            InitDataSetSelector(strDataSet);
            MenuUpdaterequest();
        }

        /// <summary>
        /// The manager is loaded before the import info, which calls m_SenImMan.GetSensorImporter;
        /// the grid is loaded last, after any source file has been re-read.
        /// </summary>
        public bool LoadSubNodeFromXml(XmlNode xmlNode)
        {
            m_SenImMan.LoadFromXml(xmlNode);
            LoadSensorImportInfoFromXml(xmlNode);
            sourceGrid1.LoadFromXml(xmlNode);

            return true;
        }


        /// <summary>
        /// Performs cleanup operations for the sensor import manager and the destination fields.
        /// </summary>
        private void CleanUp()
        {
            // Runs the cleanup at most once; an exception is reported and swallowed, and the flag
            // is set either way.
            if (m_bDisposed)
            {
                return;
            }
            try
            {
                CleaningUp();

                DestinationSensorFields DestinationFields = DestinationSensorFields.Instance;
                DestinationFields.Dispose();
                DestinationFields = null;
            }
            catch (System.Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            m_bDisposed = true;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Cleanup runs whether or not disposing is true; only the designer components depend
            // on the disposing flag.
            CleanUp();

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
