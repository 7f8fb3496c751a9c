/*
 * Imports sensor definitions from a grid into the writable sensor database while a small dialog
 * shows progress. Load arms a 500 ms timer whose single tick calls ImportSensorData, so the import
 * runs on the UI thread and uses Application.DoEvents to keep the cancel button and progress
 * display live. Row 0 of the grid holds names, row 1 holds field keys resolved to
 * DestinationSensorField entries, and each later row is one sensor. For each row, type, name and
 * group are resolved, the sensor is found or created, columns go to SetSetting or to local values,
 * and range, bridge and linearization are then derived from those values.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using PerceptionCommon;




using Perception.Common;
using Perception.Core.Conversion;
using Perception.DXperience;
using Perception.ILO.Engine;
using Perception.SensorManagement;

using Perception.Win32;

using SensorType = PerceptionCommon.SensorType;

#endregion

namespace Perception.SensorImporter
{
    /// <summary>
    ///   Summary description for SensorImportDialog.
    /// </summary>
    public class SensorImportDialog : PerceptionForm
    {
        /// <summary>
        /// Compared against the DefaultRangePolarity setting: a setting equal to UNI_POLAR makes
        /// ranges start at zero, and any other value makes them centred on zero.
        /// </summary>
        private const int UNI_POLAR = 0;
        private const int BI_POLAR = 1;

        // report back result to caller
        public bool bCancelRequest;

        /// <summary>
        /// Grid holding the rows to import; the caller has to assign it through DataGridView before
        /// the import runs, since ImportSensorData reads its rows and columns directly.
        /// </summary>
        private SensorGrid m_DataGridView;
        private Button btnCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private Label lblExtraInfo;
        /// <summary>
        /// Its Maximum is the sensor count and its Value is the zero-based position of the sensor
        /// being processed.
        /// </summary>
        private ProgressBar progressBar1;
        private TextBox txtSensorName;
        private Label label1;
        /// <summary>
        /// One-shot trigger for the import: Load enables it and the first tick disables it, so
        /// ImportSensorData starts once, after the form has been displayed.
        /// </summary>
        private Timer timer1;

        /// <summary>
        /// The setter only stores the reference; ImportSensorData reads the grid's layout later.
        /// </summary>
        public SensorGrid DataGridView
        {
            get { return m_DataGridView; }
            set
            {
                m_DataGridView = value;
            }
        }

        /// <summary>
        /// Sets the progress bar's upper limit to the sensor count. Counts of 0 or 1 leave the
        /// current Maximum in place, so a single sensor at position 0 still fits on the bar.
        /// ImportSensorData passes RowCount minus the two header rows, so 7 grid rows give 5.
        /// </summary>
        public void SetNumberOfSensors(int nMax)
        {
            if (nMax > 1)
            {
                progressBar1.Maximum = nMax;
            }
        }

        /// <summary>
        /// Updates the label, the name box and the bar for the sensor at zero-based position
        /// nSensor, then pumps pending window messages. DoEvents is what lets a Cancel click or a
        /// close request run btnCancel_Click or FormClosing while the import loop is busy. The loop
        /// checks bCancelRequest right after this call.
        /// </summary>
        public void ProcessSensor(string SensorName, int nSensor)
        {
            string s = Properties.Resources.IDS_SensorN_Of_M;
            // The resource string is formatted with the position as argument 0 and the bar's
            // Maximum as argument 1.
            lblExtraInfo.Text = string.Format(s, nSensor, progressBar1.Maximum);
            txtSensorName.Text = SensorName;
            progressBar1.Value = nSensor;
            Application.DoEvents();
        }

        public SensorImportDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Only raises the flag. The import loop notices it after the next ProcessSensor call, asks
        /// for confirmation, and re-enables the button if the user chooses to continue. Disabling
        /// the button keeps repeated clicks from piling up while the question is pending.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            bCancelRequest = true;
            btnCancel.Enabled = false;
        }

        /// <summary>
        /// Closing the window also requests cancellation, so the running loop sees the flag at its
        /// next sensor. The close itself is not cancelled here.
        /// </summary>
        private void SensorImportDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            bCancelRequest = true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the whole import synchronously on the UI thread. It checks the grid and the target
        /// database and maps each column to a destination field through row 1. It then processes
        /// row 2 onward one by one, creating or updating one sensor per row. Early returns before
        /// the try block leave the dialog open; once inside the try, every exit ends in Close.
        /// </summary>
        internal void ImportSensorData()
        {
            // The first row of the of the datagrid is always sensors name,
            // the second row is the internal field name which we need to decoded
            // into internal get/set functions
            if (m_DataGridView.RowCount < 3)
            {
                // Two header rows plus at least one sensor row are needed; with fewer, an
                // information message is shown and nothing is imported.
                PerceptionMessageBox.Show(this, Properties.Resources.MSG_NoSensorData, Properties.Resources.MSGTITLE_ImportingSensorData, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                return;
            }

            // group used when a sensor does not specify one
            string cGroupName = Properties.Settings.Default.DefaultGroupName;

            // The manager singleton is used later to create new sensors and to register them once
            // all their settings are applied.
            SensorManager itfSensorManager = SensorManager.Instance;

            // Index of the database collection that sensors are written to. A negative result
            // means there is no writable collection, and the import stops with a warning. The same
            // index is passed to every group lookup and group creation below.
            int nDBDataStoreIndex = SourceGrid.GetWritableDBCollection();
            if (nDBDataStoreIndex < 0)
            {
                PerceptionMessageBox.Show(this, Properties.Resources.MSG_Cannotopenusersensordatabase, Properties.Resources.MSGTITLE_ImportingSensorData, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            try
            {
                // Row count minus the name row and the field-key row gives the number of sensors,
                // e.g. 12 rows give 10.
                SetNumberOfSensors(m_DataGridView.RowCount - 2);
                //  Setup import table to decode/decipher the sensor fields
                DestinationSensorFields sfDestSensorField = DestinationSensorFields.Instance;

                // We can not directly write a sensor file header as a PerceptionCommon.ISensor property
                // since we have to process it.  For example the Sensor type export as is but
                // must be processed before it can be import into Sensor Types of PerceptionCommon enums.
                // This is accomplished by datatable, which link import field to sensor property (set/get)
                var arrDestFields = new DestinationSensorField[m_DataGridView.ColumnCount];

                // Column positions of the three fields that are handled before the generic column
                // loop; -1 means the column is absent.
                int nSensorTypeIndex = -1;
                int nSensorNameIndex = -1;
                int nSensorGroupIndex = -1;

                // Builds arrDestFields in step with the grid columns. A column whose key cell is
                // empty, or whose key DestinationSensorFields does not know, keeps a null entry
                // and is skipped for every sensor row.
                for (int col = 0; col < m_DataGridView.ColumnCount; col++)
                {
                    if (m_DataGridView.Rows[1].Cells[col].Value != null)
                    {
                        string h = m_DataGridView.Rows[1].Cells[col].Value.ToString();
                        arrDestFields[col] = sfDestSensorField.GetDestinationSensorField(h);
                        if (arrDestFields[col] != null)
                        {
                            // Matching is by exact DatabaseFieldName. If two keys map to the same
                            // one of these fields, the rightmost column wins because later columns
                            // overwrite the index.
                            if (arrDestFields[col].DatabaseFieldName == "SensorType") nSensorTypeIndex = col;
                            if (arrDestFields[col].DatabaseFieldName == "Name") nSensorNameIndex = col;
                            if (arrDestFields[col].DatabaseFieldName == "Group") nSensorGroupIndex = col;
                        }
                    }
                }

                // Initial values only; the type resolution at the top of the row loop overwrites
                // both for every row.
                var sensorTypeCheck = SensorTypeImporter.STI_Voltage;
                object oSubSensorCheck = null;

                ISensorTypeConvertor itfSensorTypeConvertor = null;
                // A type column is usable only when its field carries a conversion table whose
                // convertor implements ISensorTypeConvertor. Otherwise the convertor stays null
                // and every row falls back to the DefaultSensorType setting.
                if (nSensorTypeIndex > -1 && arrDestFields[nSensorTypeIndex].HasConversionTable)
                {
                    // If the field's convertor is of another kind, a plain message box reports it
                    // and the import continues with the default type for every row.
                    itfSensorTypeConvertor = arrDestFields[nSensorTypeIndex].ValueConvertor as ISensorTypeConvertor;
                    if (itfSensorTypeConvertor == null)
                    {
                        MessageBox.Show(this, @"Problem Sensortype convertor interface");
                    }
                }

                // Without a name column there is no key for finding existing sensors, so the
                // import stops here with a warning. Because this return is inside the try block,
                // the dialog closes afterwards.
                if (nSensorNameIndex < 0)
                {
                    PerceptionMessageBox.Show(this, Properties.Resources.MSG_NoNameFieldDefined, Properties.Resources.MSGTITLE_ImportingSensorData, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return;
                }

                // Loop thru each record (sensor)
                for (int curRow = 2; curRow < m_DataGridView.RowCount; curRow++)
                {
                    // Get the new sensor type
                    if (nSensorTypeIndex < 0 || itfSensorTypeConvertor == null)
                    {
                        // With no usable per-row type, the configured default type name is
                        // translated through the column's convertor when one exists, and otherwise
                        // through the static name lookup on SensorTypeValueConvertor.
                        if (itfSensorTypeConvertor != null)
                        {
                            itfSensorTypeConvertor.GetSensorTypeAndSubType(Properties.Settings.Default.DefaultSensorType, out sensorTypeCheck, out oSubSensorCheck);
                        }
                        else
                        {
                            SensorTypeValueConvertor.GetSensorTypeAndSubTypeFromName(Properties.Settings.Default.DefaultSensorType, out sensorTypeCheck, out oSubSensorCheck);
                        }
                    }
                    else
                    {
                        // The row's type text is translated by the column's convertor. When the
                        // convertor returns false, the default type name is used instead, so an
                        // unrecognised type does not stop the import.
                        string cSensorTypeName = m_DataGridView.Rows[curRow].Cells[nSensorTypeIndex].Value.ToString();
                        if (!itfSensorTypeConvertor.GetSensorTypeAndSubType(cSensorTypeName, out sensorTypeCheck, out oSubSensorCheck))
                        {
                            SensorTypeValueConvertor.GetSensorTypeAndSubTypeFromName(Properties.Settings.Default.DefaultSensorType, out sensorTypeCheck, out oSubSensorCheck);
                        }
                    }

                    // Get the new sensor friendly name.
                    string cSensorName;
                    if (nSensorNameIndex < 0)
                    {
                        cSensorName = string.Format("{0}_{1}", sensorTypeCheck, curRow - 2);
                    }
                    else
                    {
                        // The name cell is read as text and passed through the name field's
                        // converter; the converted result is the key for the lookup within the
                        // target group.
                        cSensorName = m_DataGridView.Rows[curRow].Cells[nSensorNameIndex].Value.ToString();

                        // calling convertvalue just to make sure it doesn't have comma or bracket in it
                        object oValue = arrDestFields[nSensorNameIndex].GetConvertedValue(cSensorName);
                        cSensorName = oValue.ToString();
                    }

                    // Report working progress
                    ProcessSensor(cSensorName, curRow - 2);
                    // Cancellation is checked once per sensor, after the progress display has been
                    // refreshed. Yes returns out of the loop and the finally block closes the
                    // dialog; nothing done for earlier rows is undone here. No re-enables Cancel
                    // and clears the flag, so a later click works again.
                    if (bCancelRequest)
                    {
                        // ask user for confirmation
                        string strPrompt = Properties.Resources.IDS_CancelImportProcess;
                        if (PerceptionMessageBox.Show(this, strPrompt, Application.ProductName, MessageBoxButtons.YesNo, PerceptionMessageBoxIcon.None, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            return;
                        }

                        btnCancel.Enabled = true;
                        bCancelRequest = false;
                        Application.DoEvents();
                    }

                    // set up sensor group
                    string cSensorGroupName = cGroupName;
                    // A group column overrides the default group only when the row's cell is
                    // non-null and non-empty; otherwise the DefaultGroupName setting applies.
                    if (nSensorGroupIndex > -1)
                    {
                        if (m_DataGridView.Rows[curRow].Cells[nSensorGroupIndex].Value != null)
                        {
                            cSensorGroupName = m_DataGridView.Rows[curRow].Cells[nSensorGroupIndex].Value.ToString();
                            if (string.IsNullOrEmpty(cSensorGroupName))
                            {
                                cSensorGroupName = cGroupName;
                            }
                        }
                    }

                    // Finds the group anywhere in the collection's group tree by case-insensitive
                    // name, or creates it with the next free group index. The sensor is then
                    // looked up by name inside that group only, so a sensor with the same name in
                    // another group is not found and a new sensor is created.
                    ISensorGroup itfSensorGroup = GetOrCreateSensorGroupByName(cSensorGroupName, nDBDataStoreIndex);

                    // see if we can find the sensor based on friendly name
                    ISensor itfSensor = itfSensorGroup.Sensors[cSensorName];

                    // if we can't find, create a new one
                    bool bNewSensor = (itfSensor == null);

                    // Importer types with several variants collapse to one sensor type here;
                    // SetExtraSensorTypeInfo below restores the variant as a bridge completion
                    // type or a counter mode.
                    PerceptionCommon.SensorType senType = SensorTypeImporterToSensorType(sensorTypeCheck);
                    // New sensors are created through the manager but added to it only at the end
                    // of the row, after all their settings have been applied.
                    if (bNewSensor)
                    {
                        // create our sensor
                        itfSensor = itfSensorManager.CreateSensor(senType, cSensorName);

                        // Save_Delay stays true for the whole row and is set back to false just
                        // before the optional AddSensor call, bracketing every property and
                        // setting change made for this row.
                        itfSensor.Save_Delay = true;

                        // Mark new sensor as imported
                        itfSensor.UniqueSensor = true;
                    }
                    else
                    {
                        // we always want to save the new sensor type to provide flexibity.
                        itfSensor.Save_Delay = true;
                        // Existing sensors take the imported type, so re-importing a file can
                        // change a sensor's type.
                        if (itfSensor.SensorType != senType)
                        {
                            itfSensor.SensorType = senType;
                        }
                    }

                    // always reset the RMS range flag to the default
                    itfSensor.RMSRange = Properties.Settings.Default.DefaultRMSRange;

                    // check the special sensor info
                    SetExtraSensorTypeInfo(itfSensor, senType, sensorTypeCheck);

                    // check if this new sensor belongs to a new group
                    ISensorGroup itfCurSensorGroup = itfSensor.Group;
                    // A sensor with no group, or whose group has a different name, is moved to the
                    // resolved group. A sensor already in a group of that name keeps its current
                    // group object.
                    if (itfCurSensorGroup == null)
                    {
                        // the sensor is a new one
                        itfSensor.Group = itfSensorGroup;
                    }
                    else if (itfCurSensorGroup.Name != itfSensorGroup.Name)
                    {
                        itfSensor.Group = itfSensorGroup;
                    }

                    // check if this is a voltage or current sensor and we need to fix up the
                    // sub sensor type
                    if (oSubSensorCheck != null)
                    {
                        // The subtype object from the type convertor is cast to the voltage or
                        // current subtype enum, so the convertor has to return a value of the
                        // matching enum for that importer type. The name is reapplied when it
                        // differs from the imported one.
                        if (sensorTypeCheck == SensorTypeImporter.STI_Voltage)
                        {
                            var cSens = itfSensor as VoltageSensor;
                            if (cSens != null)
                            {
                                cSens.VoltageSensorSubType = (VoltageSensor.VoltageSensorType) oSubSensorCheck;
                                if (cSens.Name != cSensorName)
                                {
                                    cSens.Name = cSensorName;
                                }
                            }
                        }
                        if (sensorTypeCheck == SensorTypeImporter.STI_Current)
                        {
                            var cSens = itfSensor as CurrentSensor;
                            if (cSens != null)
                            {
                                cSens.CurrentSensorSubType = (CurrentSensor.CurrentSensorType) oSubSensorCheck;
                                if (cSens.Name != cSensorName)
                                {
                                    cSens.Name = cSensorName;
                                }
                            }
                        }
                    }

                    // we loop thru all the field and update
                    // normal values like set P1 with P1X and P1Y
                    double dP1X;
                    // Every numeric accumulator starts as NaN, which the code below reads as "not
                    // supplied", and only a present column changes it. The string accumulators
                    // start empty for the same reason. bExcitationSet records whether any valid
                    // excitation column was seen.
                    dP1X = double.NaN;
                    double dP1Y;
                    dP1Y = double.NaN;
                    double dP2X;
                    dP2X = double.NaN;
                    double dP2Y;
                    dP2Y = double.NaN;
                    double dZero;
                    dZero = double.NaN;
                    double dSensitivity;
                    dSensitivity = double.NaN;
                    double dSensitivityOverAll;
                    dSensitivityOverAll = double.NaN;
                    double dRangeIn;
                    dRangeIn = double.NaN;
                    double dRangeFrom;
                    dRangeFrom = double.NaN;
                    double dRangeTo;
                    dRangeTo = double.NaN;
                    // to be get from string
                    double dMultiplier;
                    dMultiplier = double.NaN;
                    double dDividerRatio;
                    dDividerRatio = double.NaN;
                    var cLinearizationPolynomial = string.Empty;
                    var cLinearizationTabular = string.Empty;
                    var cID = string.Empty;
                    var cSerialNumber = string.Empty;
                    var cManufacturer = string.Empty;
                    var cComment = string.Empty;
                    var cStorageLocation = string.Empty;
                    var cCalibratorName = string.Empty;
                    var cBarcode = string.Empty;
                    var cDescription = string.Empty;
                    var cUserDefinedID = string.Empty;
                    var cModel = string.Empty;
                    var cTypeName = string.Empty;
                    double dBridgeFactorIn = double.NaN;
                    double dShuntResistanceIn = double.NaN;
                    bool bExcitationSet = false;

                    // this can only occur once outside of the loop
                    SetUnits(itfSensor, Properties.Settings.Default.DefaultUnits);

                    // Generic column pass. The type, name and group columns were handled above,
                    // and unmapped columns have no destination field, so both are skipped. Fields
                    // with a SensorSettingType are written straight to the sensor; the rest are
                    // matched by DatabaseFieldName and either stored in the accumulators or
                    // assigned to sensor properties.
                    for (int col = 0; col < m_DataGridView.ColumnCount; col++)
                    {
                        if (col != nSensorTypeIndex && col != nSensorNameIndex && col != nSensorGroupIndex && arrDestFields[col] != null)
                        {
                            // what we read here are all string type data, we need to convert it back
                            // into enum, int or double or whatever
                            string cSensorFieldValue = m_DataGridView.Rows[curRow].Cells[col].Value.ToString();
                            // Each cell is converted by its destination field. The casts below
                            // expect the converter to return a double, bool or DateTime for the
                            // matching fields. The raw text is kept for range and multiplier
                            // parsing.
                            object oValue = arrDestFields[col].GetConvertedValue(cSensorFieldValue);

                            if (arrDestFields[col].HasSensorSettingType)
                            {
                                SensorSettingType settingType = arrDestFields[col].SensorSettingType;

                                // The boolean maps to a reset mode: true selects auto-calibration,
                                // while false or a missing value selects no reset.
                                if (settingType == SensorSettingType.SS_Status_And_Reset)
                                {
                                    var bState = false;
                                    if (oValue != null)
                                    {
                                        // The cast requires this field's converter to return a
                                        // bool.
                                        bState = (bool) oValue;
                                    }

                                    if (bState)
                                    {
                                        itfSensor.SetSetting(settingType, CtrlResetMode.RM_AutoCal);
                                    }
                                    else
                                    {
                                        itfSensor.SetSetting(settingType, CtrlResetMode.RM_NoReset);
                                    }
                                }
                                else
                                {
                                    // A missing or NaN coupling is replaced by
                                    // DefaultSignalCoupling before the generic SetSetting call
                                    // further down.
                                    if (settingType == SensorSettingType.SS_Signal_Coupling)
                                    {
                                        // use the default coupling when none is given
                                        if (oValue == null)
                                        {
                                            oValue = Properties.Settings.Default.DefaultSignalCoupling;
                                        }
                                        else
                                        {
                                            // a value like "NaN" may cause problem, so we replace it
                                            var dSignalCoupling = (double) oValue;
                                            // The cast requires a double from the converter; only
                                            // NaN is replaced, and other numbers pass through
                                            // unchanged.
                                            if (Double.IsNaN(dSignalCoupling))
                                            {
                                                oValue = Properties.Settings.Default.DefaultSignalCoupling;
                                            }
                                        }
                                    }

                                    // Units go through SetUnits, which normalises temperature
                                    // units and also sets the scale type, instead of being stored
                                    // as given. This overrides the default units applied before
                                    // the loop.
                                    if (settingType == SensorSettingType.SS_Ch_UnitStr)
                                    {
                                        // we need to do special processing here too
                                        SetUnits(itfSensor, oValue.ToString());
                                    }
                                    else
                                    {
                                        // Gage factor and bridge resistance are kept for the
                                        // strain-gage calculation after the loop, and they are
                                        // also written through the generic SetSetting below.
                                        if (settingType == SensorSettingType.SS_Gage_Factor)
                                        {
                                            dBridgeFactorIn = (double) oValue;
                                        }

                                        if (settingType == SensorSettingType.SS_Bridge_Resistance)
                                        {
                                            dShuntResistanceIn = (double) oValue;
                                        }

                                        if (settingType == SensorSettingType.SS_ExciteCurrent || settingType == SensorSettingType.SS_ExciteVoltage)
                                        {
                                            // we need to detect if we get excitation voltage or current
                                            // we don't want to two of these values mix-n-match
                                            // last one wins
                                            // the excitation current is divided by 1000 before it is stored
                                            if (oValue != null)
                                            {
                                                // NaN excitation values are ignored and leave
                                                // bExcitationSet false, so the default excitation
                                                // can still apply. A valid current of 5 is stored as
                                                // 0.005, and the opposing voltage setting is cleared
                                                // so the sensor holds only one kind of excitation.
                                                var dExcitation = (double) oValue;
                                                if (!double.IsNaN(dExcitation))
                                                {
                                                    bExcitationSet = true;
                                                    if (settingType == SensorSettingType.SS_ExciteCurrent)
                                                    {
                                                        dExcitation = dExcitation / 1000.0;
                                                        oValue = dExcitation;
                                                        // remove stale setting before setting correct one
                                                        itfSensor.SetSetting(SensorSettingType.SS_ExciteVoltage, null);
                                                    }
                                                    else
                                                    {
                                                        // A voltage clears any current set by an earlier
                                                        // column or an earlier import, which keeps only one
                                                        // excitation kind on the sensor.
                                                        itfSensor.SetSetting(SensorSettingType.SS_ExciteCurrent, null);
                                                    }
                                                    itfSensor.SetSetting(settingType, oValue);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Both shunt polarity settings are divided by 1E12
                                            // before storing, e.g. 5E11 becomes 0.5.
                                            if (settingType == SensorSettingType.SS_Shunt_Polarity || settingType == SensorSettingType.SS_Shunt_CalibPolarity)
                                            {
                                                // the value is given in pico units, adjust here
                                                var dValueNano = (double) oValue;
                                                dValueNano = dValueNano / 1E12;
                                                oValue = dValueNano;
                                            }

                                            // IDs longer than eight characters are cut to their
                                            // first eight, e.g. ABCDEFGHIJ becomes ABCDEFGH.
                                            if (settingType == SensorSettingType.SS_ID)
                                            {
                                                string cValue = oValue.ToString();
                                                if (cValue.Length > 8)
                                                {
                                                    oValue = cValue.Substring(0, 8);
                                                }
                                            }

                                            itfSensor.SetSetting(settingType, oValue);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Fields without a setting type are dispatched by their database
                                // field name. Numeric calibration values only fill accumulators
                                // here and are combined after the loop, because their meaning
                                // depends on each other and on the range polarity.
                                DestinationSensorField sensorField = arrDestFields[col];
                                if (sensorField.DatabaseFieldName == "P1X")
                                {
                                    dP1X = (double) oValue;
                                }
                                else if (sensorField.DatabaseFieldName == "P1Y")
                                {
                                    dP1Y = (double) oValue;
                                }
                                else if (sensorField.DatabaseFieldName == "P2X")
                                {
                                    dP2X = (double) oValue;
                                }
                                else if (sensorField.DatabaseFieldName == "P2Y")
                                {
                                    dP2Y = (double) oValue;
                                }
                                else if (sensorField.DatabaseFieldName == "Zero")
                                {
                                    dZero = (double) oValue;
                                }
                                else if (sensorField.DatabaseFieldName == "Sensitivity")
                                {
                                    dSensitivity = (double) oValue;
                                }
                                else if (sensorField.DatabaseFieldName == "DividerRatio")
                                {
                                    dDividerRatio = (double) oValue;
                                }
                                else if (sensorField.DatabaseFieldName == "SensitivityOverAll")
                                {
                                    dSensitivityOverAll = (double) oValue;
                                }
                                else if (sensorField.DatabaseFieldName == "Multiplier")
                                {
                                    // When the converter yields NaN, the leading run of digits,
                                    // dots and commas in the raw text is used instead. For the
                                    // slope text 1/1.000 degC/V the scan stops at the slash and
                                    // passes 1 on; for 2.5 mV/V it passes 2.5.
                                    dMultiplier = (double) oValue;
                                    if (double.IsNaN(dMultiplier))
                                    {
                                        var cMultipler = "";
                                        // sometimes we may have a slope with addition units like 1/1.000 degC/V
                                        for (int i = 0; i < cSensorFieldValue.Length; i++)
                                        {
                                            // The scan accepts only digits, dots and commas, so a
                                            // leading sign or space stops it immediately.
                                            if (!char.IsDigit(cSensorFieldValue[i]) && cSensorFieldValue[i] != '.' && cSensorFieldValue[i] != ',')
                                            {
                                                break;
                                            }
                                            cMultipler += cSensorFieldValue[i];
                                        }

                                        dMultiplier = FloatingPoint.ConvertStringToDouble(cMultipler);
                                    }
                                }
                                else if (sensorField.DatabaseFieldName == "Polynomial")
                                {
                                    cLinearizationPolynomial = oValue.ToString();
                                }
                                else if (sensorField.DatabaseFieldName == "Tabular")
                                {
                                    cLinearizationTabular = oValue.ToString();
                                }
                                else if (sensorField.DatabaseFieldName == "Range")
                                {
                                    // Range texts go through GetRangeValue, which strips an RMS
                                    // marker. An RMS marker on any of the range columns sets the
                                    // sensor's RMSRange flag, and SetRangeSensor later scales the
                                    // output limits by √2 because of it.
                                    bool bIsRMS = false;
                                    dRangeIn = GetRangeValue(cSensorFieldValue, out bIsRMS);
                                    if (bIsRMS)
                                    {
                                        itfSensor.RMSRange = true;
                                    }
                                }
                                else if (sensorField.DatabaseFieldName == "RangeMin" || sensorField.DatabaseFieldName == "RangeFrom")
                                {
                                    bool bIsRMS = false;
                                    dRangeFrom = GetRangeValue(cSensorFieldValue, out bIsRMS);
                                    if (bIsRMS)
                                    {
                                        itfSensor.RMSRange = true;
                                    }
                                }
                                else if (sensorField.DatabaseFieldName == "RangeTo")
                                {
                                    bool bIsRMS = false;
                                    dRangeTo = GetRangeValue(cSensorFieldValue, out bIsRMS);
                                    if (bIsRMS)
                                    {
                                        itfSensor.RMSRange = true;
                                    }
                                }
                                else if (sensorField.DatabaseFieldName == "ID")
                                {
                                    // These text fields are collected rather than assigned, so
                                    // several columns for the same field are joined with spaces
                                    // and applied after the loop.
                                    cID = UpdateStringVal(cID, oValue);
                                }
                                else if (sensorField.DatabaseFieldName == "SerialNumber")
                                {
                                    cSerialNumber = UpdateStringVal(cSerialNumber, oValue);
                                }
                                else if (sensorField.DatabaseFieldName == "CalibrationExpiration")
                                {
                                    // Dates are applied only when the converter returns a value,
                                    // and they are assigned directly rather than accumulated.
                                    if (oValue != null)
                                    {
                                        var dt = (DateTime) oValue;
                                        itfSensor.CalibrationExpiration = dt;
                                    }
                                }
                                else if (sensorField.DatabaseFieldName == "CalibrationDate")
                                {
                                    if (oValue != null)
                                    {
                                        var dt = (DateTime) oValue;
                                        itfSensor.CalibrationDate = dt;
                                    }
                                }
                                else if (sensorField.DatabaseFieldName == "Manufacturer")
                                {
                                    cManufacturer = UpdateStringVal(cManufacturer, oValue);
                                }
                                else if (sensorField.DatabaseFieldName == "Comment")
                                {
                                    cComment = UpdateStringVal(cComment, oValue);
                                }
                                else if (sensorField.DatabaseFieldName == "StorageLocation")
                                {
                                    cStorageLocation = UpdateStringVal(cStorageLocation, oValue);
                                }
                                else if (sensorField.DatabaseFieldName == "CalibratorName")
                                {
                                    cCalibratorName = UpdateStringVal(cCalibratorName, oValue);
                                }
                                else if (sensorField.DatabaseFieldName == "Barcode")
                                {
                                    cBarcode = UpdateStringVal(cBarcode, oValue);
                                }
                                else if (sensorField.DatabaseFieldName == "Description")
                                {
                                    cDescription = UpdateStringVal(cDescription, oValue);
                                }
                                else if (sensorField.DatabaseFieldName == "UserDefinedID")
                                {
                                    cUserDefinedID = UpdateStringVal(cUserDefinedID, oValue);
                                }
                                else if (sensorField.DatabaseFieldName == "Model")
                                {
                                    cModel = UpdateStringVal(cModel, oValue);
                                }
                                else if (sensorField.DatabaseFieldName == "TypeName")
                                {
                                    cTypeName = UpdateStringVal(cTypeName, oValue);
                                }
                                else if (sensorField.DatabaseFieldName == "UniqueSensor")
                                {
                                    // This column overrides the true value given to new sensors
                                    // above; the converted value must be a bool.
                                    var bUnique = (bool) oValue;
                                    itfSensor.UniqueSensor = bUnique;
                                }
                            }
                        }
                    }

                    // some of the string inputs which accumulates such as ID, serial number
                    if (!string.IsNullOrEmpty(cID))
                    {
                        // Accumulated texts are written only when non-empty, so a blank column
                        // does not clear an existing property on a re-imported sensor.
                        itfSensor.ID = cID;
                    }

                    if (!string.IsNullOrEmpty(cSerialNumber))
                    {
                        itfSensor.SerialNumber = cSerialNumber;
                    }

                    if (!string.IsNullOrEmpty(cManufacturer))
                    {
                        itfSensor.Manufacturer = cManufacturer;
                    }

                    if (!string.IsNullOrEmpty(cComment))
                    {
                        itfSensor.Comment = cComment;
                    }

                    if (!string.IsNullOrEmpty(cStorageLocation))
                    {
                        itfSensor.StorageLocation = cStorageLocation;
                    }

                    if (!string.IsNullOrEmpty(cCalibratorName))
                    {
                        itfSensor.CalibratorName = cCalibratorName;
                    }

                    if (!string.IsNullOrEmpty(cBarcode))
                    {
                        itfSensor.Barcode = cBarcode;
                    }

                    if (!string.IsNullOrEmpty(cDescription))
                    {
                        itfSensor.Description = cDescription;
                    }

                    if (!string.IsNullOrEmpty(cUserDefinedID))
                    {
                        // UserDefinedID is written to the same ID property after ID, so when both
                        // are present the user-defined text replaces it.
                        itfSensor.ID = cUserDefinedID;
                    }

                    if (!string.IsNullOrEmpty(cModel))
                    {
                        itfSensor.Model = cModel;
                    }

                    if (!string.IsNullOrEmpty(cTypeName))
                    {
                        // TypeName also targets Model and is written after it, so it replaces a
                        // Model value from the same row.
                        itfSensor.Model = cTypeName;
                    }

                    // if we don't have the excitation setting then use the default setting
                    if (!bExcitationSet)
                    {
                        // The default applies only when no valid excitation column was found, as
                        // voltage or current depending on DefaultExcitationTypeIsVolt. Unlike
                        // imported currents, this default is passed on without dividing by 1000.
                        bool dExcitationIsVolt = Properties.Settings.Default.DefaultExcitationTypeIsVolt;
                        if (dExcitationIsVolt)
                        {
                            itfSensor.SetSetting(SensorSettingType.SS_ExciteVoltage, Properties.Settings.Default.DefaultExcitation);
                        }
                        else
                        {
                            itfSensor.SetSetting(SensorSettingType.SS_ExciteCurrent, Properties.Settings.Default.DefaultExcitation);
                        }
                    }

                    // The polarity default seeds bUniPolar, but SetRangeSensor may change it from
                    // the actual limits. It also rewrites dRangeIn to the final span, and both
                    // results feed the bridge and linearization steps.
                    int nRangePolarity = Properties.Settings.Default.DefaultRangePolarity;
                    bool bUniPolar = nRangePolarity == UNI_POLAR;
                    // if the Range is not defined, we exam the dRangeIn, dRangeMin, dRangMax
                    // to determine
                    SetRangeSensor(itfSensor, ref dRangeIn, dRangeFrom, dRangeTo, ref bUniPolar);

                    // set linearization
                    bool bNeedToModifyLinearization = true;
                    // Strain-gage sensors get a gage factor, falling back to DefaultBridgeFactor,
                    // and a bridge resistance that is taken from the file or derived from
                    // sensitivity and range.
                    if (senType == PerceptionCommon.SensorType.ST_StrainGageFullBridge)
                    {
                        if (Double.IsNaN(dBridgeFactorIn))
                        {
                            dBridgeFactorIn = Properties.Settings.Default.DefaultBridgeFactor;
                        }

                        itfSensor.SetSetting(SensorSettingType.SS_Gage_Factor, dBridgeFactorIn);
                        if (!Double.IsNaN(dShuntResistanceIn))
                        {
                            itfSensor.SetSetting(SensorSettingType.SS_Bridge_Resistance, dShuntResistanceIn);
                        }
                        else
                        {
                            if (!Double.IsNaN(dRangeIn))
                            {
                                // for a bipolar range only half of the span is used
                                if (!Double.IsNaN(dSensitivity))
                                {
                                    if (dRangeIn != 0)
                                    {
                                        if (bUniPolar)
                                        {
                                            // Example: sensitivity 2, gage factor 2 and span 10
                                            // give 4000·2/(2·10) = 400 when unipolar; bipolar
                                            // halves the span to 5 and gives 800.
                                            dShuntResistanceIn = 4000.0 * dSensitivity / (dBridgeFactorIn * dRangeIn);
                                        }
                                        else
                                        {
                                            dShuntResistanceIn = 4000.0 * dSensitivity / (dBridgeFactorIn * 0.5 * dRangeIn);
                                        }

                                        itfSensor.SetSetting(SensorSettingType.SS_Bridge_Resistance, dShuntResistanceIn);
                                    }
                                }
                                else if (!Double.IsNaN(dSensitivityOverAll))
                                {
                                    if (dRangeIn != 0)
                                    {
                                        // From overall sensitivity only the gage factor is used: 2
                                        // and 2 give 4000·2/2 = 4000. The range only has to be
                                        // non-zero.
                                        dShuntResistanceIn = 4000.0 * dSensitivityOverAll / dBridgeFactorIn;
                                        itfSensor.SetSetting(SensorSettingType.SS_Bridge_Resistance, dShuntResistanceIn);
                                    }
                                }
                            }
                        }

                        // When a bridge resistance is known, whether from the file or derived, the
                        // linearization is left unchanged for this sensor.
                        if (!Double.IsNaN(dShuntResistanceIn))
                        {
                            // we have the bridge value, no need to modify the Linearization
                            bNeedToModifyLinearization = false;
                        }
                    }

                    if (bNeedToModifyLinearization)
                    {
                        if (!double.IsNaN(dRangeIn))
                        {
                            // A divider ratio replaces sensitivity with the span per unit of
                            // ratio: span 10 and ratio 4 give 2.5 when unipolar, or 1.25 when
                            // bipolar, where half the span is used.
                            if (!double.IsNaN(dDividerRatio))
                            {
                                if (dDividerRatio != 0)
                                {
                                    if (bUniPolar)
                                    {
                                        dSensitivity = dRangeIn / dDividerRatio;
                                    }
                                    else
                                    {
                                        dSensitivity = (0.5 * dRangeIn) / dDividerRatio;
                                    }
                                }
                            }
                        }

                        PerceptionCommon.SensorLinearizationType SensorLinType;
                        Array linearizationData;
                        PerceptionCommon.SensorLinConversionType linConversionType;
                        // The linearization is written only when SetLinearizationSettings finds
                        // usable inputs; otherwise the sensor keeps what it already had.
                        if (SetLinearizationSettings(dP1X, dP1Y, dP2X, dP2Y, dZero, dSensitivity, dSensitivityOverAll, dRangeIn, dMultiplier, cLinearizationPolynomial, cLinearizationTabular, out SensorLinType, out linearizationData, out linConversionType, bUniPolar))
                        {
                            itfSensor.SetLinearizationSettings(SensorLinType, linearizationData, linConversionType);
                        }
                    }

                    // Ends the delayed-save bracket opened when the sensor was found or created.
                    itfSensor.Save_Delay = false;

                    // AddSensor runs only for sensors created in this row; the cast requires
                    // CreateSensor to return a Sensor instance.
                    if (bNewSensor)
                    {
                        // add the sensor once, when we create a new sensor
                        var cSens = (Sensor) itfSensor;
                        itfSensorManager.AddSensor(cSens);
                    }
                }
            }
            finally
            {
                // Every path out of the try block closes the dialog, including cancellation, the
                // missing-name return and exceptions. Exceptions still propagate after Close.
                Close();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Parses a range cell, removing an RMS marker case-insensitively first. For 5(rms), the
        /// text becomes 5(RMS), the marker is removed, bIsRMS is set true and 5 is returned. The
        /// culture-sensitive TryParse is tried first, then FloatingPoint.ConvertStringToDouble. A
        /// failure there is reported through the assertion helper and yields NaN. A null input
        /// returns NaN with bIsRMS false.
        /// </summary>
        private double GetRangeValue(object oValue, out bool bIsRMS)
        {
            bIsRMS = false;
            if (oValue == null)
            {
                return double.NaN;
            }

            var cStr = oValue.ToString();
            //"Range,1V(RMS),-1,-1,0,0"
            cStr = cStr.ToUpper();
            if (cStr.Contains("RMS"))
            {
                // The bracketed form is removed first so no empty brackets remain; a bare marker,
                // as in 5RMS, is removed on its own.
                if (cStr.Contains("(RMS)"))
                {
                    cStr = cStr.Replace("(RMS)", "");
                }
                else
                {
                    cStr = cStr.Replace("RMS", "");
                }
                bIsRMS = true;
            }

            double output;
            if (double.TryParse(cStr, out output))
            {
                return output;
            }

            try
            {
                output = FloatingPoint.ConvertStringToDouble(cStr);
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                return Double.NaN;
            }

            return output;
        }

        /// <summary>
        /// Maps a normalised unit string to a thermocouple scale: exactly K gives kelvin, exactly
        /// °F gives Fahrenheit, and anything else, including °C, gives Celsius. The comparison is
        /// exact, so SetUnits normalises the text before calling it.
        /// </summary>
        private CtrlThermoCoupleScale ConvertUnits(string strUnits)
        {
            var eScale = CtrlThermoCoupleScale.CTC_degC;
            if (string.Compare(strUnits, "K") == 0)
            {
                eScale = CtrlThermoCoupleScale.CTC_Keln;
            }
            else if (string.Compare(strUnits, "°F") == 0)
            {
                eScale = CtrlThermoCoupleScale.CTC_degF;
            }

            return eScale;
        }

        /// <summary>
        /// Applies a unit string to a sensor. For thermocouple and PT temperature sensors the text
        /// is reduced to one of °C, °F or K, and the scale type is set to match. Every other sensor
        /// type stores the text unchanged.
        /// </summary>
        private void SetUnits(ISensor Sensor, string strUnits)
        {
            if (Sensor.SensorType == PerceptionCommon.SensorType.ST_Temp_TC ||
                Sensor.SensorType == PerceptionCommon.SensorType.ST_Temp_PT)
            {
                // After uppercasing and trimming, only the first letter decides, e.g. " celsius "
                // gives °C, Fahrenheit gives °F and kelvin gives K.
                strUnits = strUnits.ToUpper();
                strUnits = strUnits.Trim();

                // An empty input takes DefaultUnits and loops again; if that is empty too, °C is
                // used. The loop ends as soon as the text is recognised or starts with anything
                // else, such as the ° sign.
                while (true)  // repeated with the default value if the units are empty
                {
                    if (strUnits.StartsWith("C", StringComparison.CurrentCultureIgnoreCase))
                    {
                        strUnits = "°C";
                        break;
                    }
                    else if (strUnits.StartsWith("F", StringComparison.CurrentCultureIgnoreCase))
                    {
                        strUnits = "°F";
                        break;
                    }
                    else if (strUnits.StartsWith("K", StringComparison.CurrentCultureIgnoreCase))
                    {
                        strUnits = "K";
                        break;
                    }
                    else if (string.IsNullOrEmpty(strUnits))
                    {
                        strUnits = Properties.Settings.Default.DefaultUnits;
                        if (string.IsNullOrEmpty(strUnits))
                        {
                            strUnits = "°C";    // This loop will now run again with the default
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                // Text that left the loop unrecognised, such as degC or °X, becomes °C; the three
                // degree-prefixed or plain forms already pass this check.
                if (strUnits != "°C" && strUnits != "°F" && strUnits != "K")
                {
                    strUnits = "°C";
                }

                Sensor.SetSetting(SensorSettingType.SS_Ch_UnitStr, strUnits);
                Sensor.SetSetting(SensorSettingType.SS_ScaleType, ConvertUnits(strUnits));
            }
            else
            {
                Sensor.SetSetting(SensorSettingType.SS_Ch_UnitStr, strUnits);
            }
        }

        /// <summary>
        /// Turns the single range and optional limits into output minimum and maximum settings.
        /// When only one limit is given, the other comes from the polarity: max 10 alone gives 0 to
        /// 10 unipolar or -10 to 10 bipolar. A single range of 10 with no limits gives 0 to 10 or
        /// -5 to 5. Nothing is written if no pair of limits can be formed.
        /// </summary>
        private static void SetRangeSensor(ISensor itfNewSensor, ref double dRange, double dRangeMin, double dRangeMax, ref bool bUniPolar)
        {
            double dMax;
            dMax = double.NaN;
            double dMin;
            dMin = double.NaN;

            if (Double.IsNaN(dRange))
            {
                if (!Double.IsNaN(dRangeMax))
                {
                    dMax = dRangeMax;
                    if (Double.IsNaN(dRangeMin))
                    {
                        if (bUniPolar)
                        {
                            dMin = 0.0;
                        }
                        else
                        {
                            dMin = -dMax;
                        }
                    }
                }

                if (!Double.IsNaN(dRangeMin))
                {
                    dMin = dRangeMin;
                    if (Double.IsNaN(dRangeMax))
                    {
                        if (bUniPolar)
                        {
                            dMax = 0.0;
                        }
                        else
                        {
                            dMax = -dMin;
                        }
                    }
                }
            }
            else
            {
                // we have single Range
                if (Double.IsNaN(dRangeMax) && Double.IsNaN(dRangeMin))
                {
                    if (bUniPolar)
                    {
                        dMax = dRange;
                        dMin = 0.0;
                    }
                    else
                    {
                        dMax = dRange / 2.0;
                        dMin = -dMax;
                    }
                }

                // Explicit limits win over a single range. With a range and one limit, the other
                // is offset by the range: max 8 with range 10 gives a minimum of -2.
                if (!Double.IsNaN(dRangeMax) && !Double.IsNaN(dRangeMin))
                {
                    dMax = dRangeMax;
                    dMin = dRangeMin;
                }
                else if (!Double.IsNaN(dRangeMax))
                {
                    dMax = dRangeMax;
                    dMin = dRangeMax - dRange;
                }
                else if (!Double.IsNaN(dRangeMin))
                {
                    dMin = dRangeMin;
                    dMax = dRangeMin + dRange;
                }
            }

            // Reversed limits are swapped, and polarity is then re-derived from them: symmetric
            // limits mean bipolar and a zero minimum means unipolar.
            if (!Double.IsNaN(dMax) && !Double.IsNaN(dMin))
            {
                // correct the max min if necessary
                if (dMax < dMin)
                {
                    double dTemp = dMax;
                    dMax = dMin;
                    dMin = dTemp;
                }

                if (Math.Abs(dMax) == Math.Abs(dMin))
                {
                    // Example: -5 to 5 is bipolar, 0 to 10 is unipolar, and -2 to 10 goes on to
                    // the offset case below.
                    bUniPolar = false;
                }
                else if (dMin == 0.0)
                {
                    bUniPolar = true;
                }
                else
                {
                    // turn the offset range into a uni-polar span
                    dMax = dMax - dMin;
                    dMin = 0.0;
                    // Example: limits 2 to 10 give a span of 8. A unipolar default stores 0 to 8;
                    // a bipolar default stores -4 to 4.
                    if (Properties.Settings.Default.DefaultRangePolarity == UNI_POLAR)
                    {
                        // user specify uni-polar, so we keep the Range while set the
                        // min to zero
                        bUniPolar = true;
                    }
                    else
                    {
                        // user specify bi-Polar, so we set the zero be centered
                        dMin = -dMax / 2;
                        dMax = dMax / 2;
                        bUniPolar = false;
                    }
                }

                // RMS ranges are converted to peak by √2, e.g. a maximum of 5 becomes about 7.07.
                // The span handed back through dRange is taken after this scaling.
                if (itfNewSensor.RMSRange)
                {
                    dMax = Math.Sqrt(2) * dMax;
                    dMin = Math.Sqrt(2) * dMin;
                }

                itfNewSensor.SetSetting(SensorSettingType.SS_Ch_OutputMax, dMax);
                itfNewSensor.SetSetting(SensorSettingType.SS_Ch_OutputMin, dMin);
                // dRange is handed back as the full span, e.g. 10 for -5 to 5, which the bridge
                // and linearization steps then use.
                dRange = Math.Abs(dMax - dMin);
            }
        }

        /// <summary>
        ///   Finds the group by name in the database collection; if it does not exist,
        ///   a new group is created with the next free group index.
        /// </summary>
        private ISensorGroup GetOrCreateSensorGroupByName(string cGroupName, int nDBCollectionIndex)
        {
            // The search covers nested groups, and only a miss leads to creation.
            ISensorGroup itfSensorGroup = GetSensorGroupByName(cGroupName, nDBCollectionIndex);
            if (itfSensorGroup != null)
            {
                // we can find it
                return itfSensorGroup;
            }

            SensorManager itfSensorManager = SensorManager.Instance;
            if (nDBCollectionIndex < 0 || nDBCollectionIndex > itfSensorManager.DatabaseCollections.Count)
            {
                return null;
            }

            ISensorDatabase itfSensorDatabase = itfSensorManager.DatabaseCollections[nDBCollectionIndex];

            var alstMyGroups = new List<ISensorGroup>();
            SourceGrid.GetSensorGroupsList(itfSensorDatabase.Groups, ref alstMyGroups);

            // start from 1
            int idxGroup = 1;
            // A new group gets one more than the highest GroupIndex in the list returned by
            // SourceGrid.GetSensorGroupsList, and never less than 1: indices 1 and 4 give 5, and
            // an empty list gives 1.
            for (int i = 0; i < alstMyGroups.Count; i++)
            {
                if (alstMyGroups[i].GroupIndex >= idxGroup)
                {
                    idxGroup = alstMyGroups[i].GroupIndex + 1;
                }
            }

            // The new group is created in the database's top-level group collection.
            itfSensorGroup = itfSensorDatabase.Groups.CreateGroup(cGroupName, idxGroup);
            return itfSensorGroup;
        }

        private ISensorGroup GetSensorGroupByName(string cGroupName, int nDBCollectionIndex)
        {
            SensorManager itfSensorManager = SensorManager.Instance;

            // index start from 1, if specified as 0, we report not found (NULL)
            if (nDBCollectionIndex < 1 || nDBCollectionIndex > itfSensorManager.DatabaseCollections.Count)
            {
                return null;
            }

            // The collection is indexed from 1 to Count, which matches the bounds check above.
            ISensorDatabase itfSensorDatabase = itfSensorManager.DatabaseCollections[nDBCollectionIndex];

            // not create if notfound, we search all sub groups
            ISensorGroup itfSensorGroup = GetSensorGroup(itfSensorDatabase.Groups, cGroupName);

            return itfSensorGroup;
        }

        /// <summary>
        /// Depth-first, case-insensitive search. Each group is compared before its subgroups are
        /// searched, and the first match in that order is returned, so with duplicate names the
        /// earlier branch wins. Group collections are indexed from 1 to Count.
        /// </summary>
        private ISensorGroup GetSensorGroup(ISensorGroups aGroups, string cGroupName)
        {
            if (aGroups == null)
            {
                return null;
            }

            if (aGroups.Count < 1)
            {
                return null;
            }

            for (int i = 1; i <= aGroups.Count; i++)
            {
                ISensorGroup itfSensorGroup = aGroups[i];
                if (string.Equals(cGroupName, itfSensorGroup.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    // found it
                    return itfSensorGroup;
                }

                if (itfSensorGroup.Groups.Count > 0)
                {
                    ISensorGroup itfNewGroup = GetSensorGroup(itfSensorGroup.Groups, cGroupName);
                    if (itfNewGroup != null)
                    {
                        return itfNewGroup;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps importer types to stored sensor types. The bridge, strain-gage, counter, frequency
        /// and RPM variants each collapse to one type, user-defined maps to ST_Unknown, and any
        /// value not listed falls back to ST_Voltage.
        /// </summary>
        private PerceptionCommon.SensorType SensorTypeImporterToSensorType(SensorTypeImporter SenTypeImporter)
        {
            switch (SenTypeImporter)
            {
                case SensorTypeImporter.STI_UserDefined:
                    return SensorType.ST_Unknown;

                case SensorTypeImporter.STI_Voltage:
                    return SensorType.ST_Voltage;

                case SensorTypeImporter.STI_FullBridge:
                case SensorTypeImporter.STI_HalfBridge:
                case SensorTypeImporter.STI_QuarterBridge:
                    return SensorType.ST_Bridge;

                case SensorTypeImporter.STI_Piezo_IEPE:
                    return SensorType.ST_Piezo_IEPE;

                case SensorTypeImporter.STI_Temp_TC:
                    return SensorType.ST_Temp_TC;

                case SensorTypeImporter.STI_BasicSensor:
                    return SensorType.ST_BasicSensor;

                case SensorTypeImporter.STI_Piezo_Charge:
                    return SensorType.ST_Piezo_Charge;

                case SensorTypeImporter.STI_InductiveBridge:
                    return SensorType.ST_Inductive_Bridge;

                case SensorTypeImporter.STI_StrainGageFullBridge:
                case SensorTypeImporter.STI_StrainGageHalfBridge:
                case SensorTypeImporter.STI_StrainGageQuarterBridge:
                    return SensorType.ST_StrainGageFullBridge;

                case SensorTypeImporter.STI_Current:
                    return SensorType.ST_Current;

                case SensorTypeImporter.STI_CAN_Signal:
                    return SensorType.ST_Can_Signal;

                case SensorTypeImporter.STI_CounterUniDirectional:
                case SensorTypeImporter.STI_CounterBiDirectional:
                case SensorTypeImporter.STI_CounterQuadrature:
                    return SensorType.ST_Counter;

                case SensorTypeImporter.STI_InductiveCounter:
                    return SensorType.ST_Inductive_Counter;

                case SensorTypeImporter.STI_FrequencyUniDirectional:
                case SensorTypeImporter.STI_FrequencyBiDirectional:
                case SensorTypeImporter.STI_FrequencyQuadrature:
                    return SensorType.ST_Frequency;

                case SensorTypeImporter.STI_InductiveFrequency:
                    return SensorType.ST_Inductive_Frequency;

                case SensorTypeImporter.STI_LVDT:
                    return SensorType.ST_LVDT;

                case SensorTypeImporter.STI_Piezo_Resistive:
                    return SensorType.ST_Piezo_Resistive;

                case SensorTypeImporter.STI_Potentiometer:
                    return SensorType.ST_Potentiometer;

                case SensorTypeImporter.STI_PWM:
                    return SensorType.ST_PWM;

                case SensorTypeImporter.STI_Resistance:
                    return SensorType.ST_Resistance;

                case SensorTypeImporter.STI_RPMUniDirectional:
                case SensorTypeImporter.STI_RPMBiDirectional:
                case SensorTypeImporter.STI_RPMQuadrature:
                    return SensorType.ST_RPM;

                case SensorTypeImporter.STI_SSI:
                    return SensorType.ST_SSI;

                case SensorTypeImporter.STI_Temp_PT:
                    return SensorType.ST_Temp_PT;

                default:
                    return SensorType.ST_Voltage;
            }
        }

        /// <summary>
        /// Restores the variant that SensorTypeImporterToSensorType drops. Bridge and strain-gage
        /// variants set the completion type; counter, frequency and RPM variants set the counter
        /// mode. Other types are left untouched.
        /// </summary>
        private void SetExtraSensorTypeInfo(ISensor itfSensor, SensorType aSensorType, SensorTypeImporter aSensorTypeImporter)
        {
            // for bridge type input, we need to set the bridge completion type
            if (aSensorType == SensorType.ST_Bridge)
            {
                if (aSensorTypeImporter == SensorTypeImporter.STI_HalfBridge)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_Bridge_CompletionType, CtrlChannelBridgeCompletionType.CBC_Half);
                }
                else if (aSensorTypeImporter == SensorTypeImporter.STI_QuarterBridge)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_Bridge_CompletionType, CtrlChannelBridgeCompletionType.CBC_Quarter);
                }
                else if (aSensorTypeImporter == SensorTypeImporter.STI_FullBridge)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_Bridge_CompletionType, CtrlChannelBridgeCompletionType.CBC_Full);
                }
            }

            if (aSensorType == SensorType.ST_StrainGageFullBridge)
            {
                if (aSensorTypeImporter == SensorTypeImporter.STI_StrainGageHalfBridge)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_Bridge_CompletionType, CtrlChannelBridgeCompletionType.CBC_Half);
                }
                else if (aSensorTypeImporter == SensorTypeImporter.STI_StrainGageQuarterBridge)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_Bridge_CompletionType, CtrlChannelBridgeCompletionType.CBC_Quarter);
                }
                else if (aSensorTypeImporter == SensorTypeImporter.STI_StrainGageFullBridge)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_Bridge_CompletionType, CtrlChannelBridgeCompletionType.CBC_Full);
                }
            }

            if (aSensorType == SensorType.ST_Counter)
            {
                if (aSensorTypeImporter == SensorTypeImporter.STI_CounterUniDirectional)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_CounterMode, CtrlTimerCounterMode.TCM_CounterUnidirectional);
                }
                else if (aSensorTypeImporter == SensorTypeImporter.STI_CounterQuadrature)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_CounterMode, CtrlTimerCounterMode.TCM_CounterQuadrature);
                }
                else if (aSensorTypeImporter == SensorTypeImporter.STI_CounterBiDirectional)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_CounterMode, CtrlTimerCounterMode.TCM_CounterBidirectional);
                }
            }

            if (aSensorType == SensorType.ST_Frequency)
            {
                if (aSensorTypeImporter == SensorTypeImporter.STI_FrequencyUniDirectional)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_CounterMode, CtrlTimerCounterMode.TCM_FrequencyUnidirectional);
                }
                else if (aSensorTypeImporter == SensorTypeImporter.STI_FrequencyQuadrature)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_CounterMode, CtrlTimerCounterMode.TCM_FrequencyQuadrature);
                }
                else if (aSensorTypeImporter == SensorTypeImporter.STI_FrequencyBiDirectional)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_CounterMode, CtrlTimerCounterMode.TCM_FrequencyBidirectional);
                }
            }

            if (aSensorType == SensorType.ST_RPM)
            {
                if (aSensorTypeImporter == SensorTypeImporter.STI_RPMUniDirectional)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_CounterMode, CtrlTimerCounterMode.TCM_RPMUnidirectional);
                }
                else if (aSensorTypeImporter == SensorTypeImporter.STI_RPMQuadrature)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_CounterMode, CtrlTimerCounterMode.TCM_RPMQuadrature);
                }
                else if (aSensorTypeImporter == SensorTypeImporter.STI_RPMBiDirectional)
                {
                    itfSensor.SetSetting(SensorSettingType.SS_CounterMode, CtrlTimerCounterMode.TCM_RPMBidirectional);
                }
            }
        }

        /// <summary>
        /// Appends a converted text to an accumulated value with a single space, ignoring empty
        /// texts. Example: empty then A12 gives A12, and then B7 gives A12 B7. The value is turned
        /// into text with ToString, so the converter has to return a non-null object.
        /// </summary>
        private string UpdateStringVal(string cSensorFieldValue, object oFieldValue)
        {
            // using space to connect things, this will make the displayed nicer
            string cSpace = " ";
            string cTestStr = oFieldValue.ToString();
            if (!string.IsNullOrEmpty(cTestStr))
            {
                if (string.IsNullOrEmpty(cSensorFieldValue))
                {
                    cSensorFieldValue = cTestStr;
                }
                else
                {
                    cSensorFieldValue = cSensorFieldValue + cSpace + cTestStr;
                }
            }

            return cSensorFieldValue;
        }

        /// <summary>
        /// Chooses one linearization from the row's values in a fixed priority: polynomial text,
        /// tabular text, two points, one point, zero with sensitivity or overall sensitivity,
        /// overall sensitivity alone, zero with multiplier, multiplier alone, sensitivity alone,
        /// then zero alone. Results from zero, sensitivity or multiplier are an offset and a gain
        /// with the raw-to-true conversion. Returns false when none of these apply.
        /// </summary>
        private bool SetLinearizationSettings(double dP1X, double dP1Y, double dP2X, double dP2Y, double dZero, double dSensitivity, double dSensitivityOverAll, double dRange, double dMultiplier, string cPolynomial, string cTabular, out PerceptionCommon.SensorLinearizationType SensorLinType, out Array linearizationData, out PerceptionCommon.SensorLinConversionType linConversionType, bool bUniPolar)
        {
            SensorLinType = SensorLinearizationType.SLT_None;
            linearizationData = null;
            linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_None;
            if (!string.IsNullOrEmpty(cPolynomial))
            {
                // parsing is culture sensitive, so the values are normalized
                // and parsed with an en-us number format
                cPolynomial = CommaDotReplacement(cPolynomial);
                // The format is a count followed by that many values, separated by tildes. For
                // example, 3~0~1,5~0.2 becomes coefficients 0, 1.5 and 0.2 once commas are turned
                // into dots. Text without a tilde falls through to the next source, and a bad
                // count or value throws.
                string[] pLin = cPolynomial.Split('~');
                if (pLin.Length > 1)
                {
                    // The count is parsed culture-invariant and decides how many values are read;
                    // any values beyond it are ignored.
                    var nLin = int.Parse(pLin[0], System.Globalization.CultureInfo.InvariantCulture);
                    var dLin = new double[nLin];
                    for (int i = 0; i < nLin; i++)
                    {
                        // we cannot use the culture sensitive version of Parse
                        dLin[i] = double.Parse(pLin[i + 1], IFP.Point);
                    }

                    linearizationData = dLin;
                    linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_Polynomial;
                    SensorLinType = SensorLinearizationType.SLT_Polynomial;
                    return true;
                }
            }

            // same, we have to make sure the decipher conforms to en-us
            if (!string.IsNullOrEmpty(cTabular))
            {
                cTabular = CommaDotReplacement(cTabular);
                // Tabular text uses the same count-then-values layout as the polynomial and is
                // reached only when no polynomial applied.
                string[] pTab = cTabular.Split('~');
                if (pTab.Length > 1)
                {
                    var nTab = int.Parse(pTab[0], System.Globalization.CultureInfo.InvariantCulture);
                    var dTab = new double[nTab];
                    for (int i = 0; i < nTab; i++)
                    {
                        dTab[i] = double.Parse(pTab[i + 1], IFP.Point);
                    }

                    linearizationData = dTab;
                    linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_Tabular;
                    SensorLinType = SensorLinearizationType.SLT_Tabular;
                    return true;
                }
            }

            // Two complete points are passed as P1X, P1Y, P2X, P2Y with no conversion type. A
            // single complete point is passed as two values with raw-to-true.
            if (!double.IsNaN(dP1X) && !double.IsNaN(dP1Y) && !double.IsNaN(dP2X) && !double.IsNaN(dP2Y))
            {
                var pLin = new double[4];
                pLin[0] = dP1X;
                pLin[1] = dP1Y;
                pLin[2] = dP2X;
                pLin[3] = dP2Y;
                linearizationData = pLin;
                linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_None;
                SensorLinType = SensorLinearizationType.SLT_None;
                return true;
            }

            if (!double.IsNaN(dP1X) && !double.IsNaN(dP1Y))
            {
                var pLin = new double[2];
                pLin[0] = dP1X;
                pLin[1] = dP1Y;
                linearizationData = pLin;
                linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_RawToTrue;
                SensorLinType = SensorLinearizationType.SLT_None;
                return true;
            }

            // Example with unipolar span 10, zero 0.5 and sensitivity 2: offset = -10·0.5/2 = -2.5
            // and gain = 10/2 = 5. Bipolar uses half the span and gives -1.25 and 2.5. When only
            // overall sensitivity is given, sensitivity is first derived as overall sensitivity
            // times the span in use.
            if (!double.IsNaN(dZero) && (!double.IsNaN(dSensitivity) || !double.IsNaN(dSensitivityOverAll) && double.IsNaN(dSensitivity)))
            {
                if (double.IsNaN(dSensitivity))
                {
                    if (bUniPolar)
                    {
                        dSensitivity = dSensitivityOverAll * dRange;
                    }
                    else
                    {
                        dSensitivity = dSensitivityOverAll * dRange / 2.0;
                    }
                }

                var pLin = new double[2];

                // prevent dividing by zero
                if (dSensitivity == 0.0)
                {
                    // A zero sensitivity is treated as 1, so zero 0.5 over a unipolar span of 10
                    // gives offset -5 and gain 10.
                    dSensitivity = 1.0;
                }

                double dTempRange = dRange;
                if (!bUniPolar)
                {
                    // Bipolar ranges use half the span, matching the halving in SetRangeSensor's
                    // single-range case.
                    dTempRange = dRange / 2.0;
                }

                // from volt to degree or pound
                double dOffset = -dTempRange * dZero / dSensitivity;
                double dGain = dTempRange / dSensitivity;
                pLin[0] = dOffset;
                pLin[1] = dGain;

                linearizationData = pLin;
                linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_RawToTrue;
                SensorLinType = SensorLinearizationType.SLT_None;
            }
            else if (double.IsNaN(dZero) && double.IsNaN(dSensitivity) && !double.IsNaN(dSensitivityOverAll))
            {
                // for some sensors we get only sensitivity over all which is sensivity/range
                // with first offset (Zero) set to zero and gain initially set to 1
                // in that case we adjust the gain according to the range and sensitivity over all
                dZero = 0.0;
                var pLin = new double[2];
                double dOffset = 0.0;
                double dGain = 1.0;
                // With overall sensitivity only, the gain reduces to its reciprocal. 0.2 over span
                // 10 gives sensitivity 2 and gain 5 in either polarity, with offset 0.
                if (double.IsNaN(dSensitivity))
                {
                    if (bUniPolar)
                    {
                        dSensitivity = dSensitivityOverAll * dRange;
                        dGain = dRange / dSensitivity;
                    }
                    else
                    {
                        dSensitivity = dSensitivityOverAll * dRange / 2.0;
                        dGain = 0.5 * dRange / dSensitivity;
                    }
                }

                pLin[0] = dOffset;
                pLin[1] = dGain;

                linearizationData = pLin;
                linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_RawToTrue;
                SensorLinType = SensorLinearizationType.SLT_None;
            }
            else if (!Double.IsNaN(dZero) && !Double.IsNaN(dMultiplier))
            {
                // Zero and multiplier are stored directly as offset and gain; without a zero, the
                // offset is 0.
                var pLin = new double[2];
                pLin[0] = dZero;
                pLin[1] = dMultiplier;
                linearizationData = pLin;
                linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_RawToTrue;
                SensorLinType = SensorLinearizationType.SLT_None;
            }
            else if (Double.IsNaN(dZero) && !Double.IsNaN(dMultiplier))
            {
                var pLin = new double[2];
                pLin[0] = 0.0;
                pLin[1] = dMultiplier;
                linearizationData = pLin;
                linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_RawToTrue;
                SensorLinType = SensorLinearizationType.SLT_None;
            }
            else if (!double.IsNaN(dSensitivity))
            {
                // Sensitivity alone gives offset 0 and gain span/sensitivity, e.g. 10/2 = 5, or
                // 5/2 = 2.5 when bipolar.
                var pLin = new double[2];
                double dOffset = 0.0;
                double dGain;
                if (bUniPolar)
                {
                    dGain = dRange / dSensitivity;
                }
                else
                {
                    dGain = 0.5 * dRange / dSensitivity;
                }

                pLin[0] = dOffset;
                pLin[1] = dGain;

                linearizationData = pLin;
                linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_RawToTrue;
                SensorLinType = SensorLinearizationType.SLT_None;
            }
            else if (!double.IsNaN(dSensitivityOverAll))
            {
                if (bUniPolar)
                {
                    dSensitivity = dSensitivityOverAll * dRange;
                }
                else
                {
                    dSensitivity = dSensitivityOverAll * dRange / 2.0;
                }

                // Range is full span (assumes uni-polar)
                double dTempRange = dRange;
                if (!bUniPolar)
                {
                    dTempRange = dRange / 2.0;
                }

                // from volt to degree or pound
                var pLin = new double[2];
                double dOffset = 0.0;
                double dGain = dTempRange / dSensitivity;
                pLin[0] = dOffset;
                pLin[1] = dGain;

                linearizationData = pLin;
                linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_RawToTrue;
                SensorLinType = SensorLinearizationType.SLT_None;
            }
            else if (!double.IsNaN(dZero))
            {
                // Range is full span (assumes uni-polar)
                var pLin = new double[2];

                // assume range is unipolar
                double dSenGain = dRange;
                if (!bUniPolar)
                {
                    dSenGain = dRange / 2.0;
                }

                // this actually uses gain of one which may not scale the raw volt well
                double dOffset = -dSenGain * dZero;
                double dGain = dSenGain;

                // Zero alone uses the span in use as the gain and shifts by it: span 10 and zero
                // 0.5 give offset -5 and gain 10.
                pLin[0] = dOffset;
                pLin[1] = dGain;

                linearizationData = pLin;
                linConversionType = PerceptionCommon.SensorLinConversionType.SLCT_RawToTrue;
                SensorLinType = SensorLinearizationType.SLT_None;
            }
            else
            {
                // Nothing usable was found: the out values keep their None and null defaults, and
                // the caller leaves the sensor's linearization alone.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Trims the text and turns every comma into a dot, so 1,5 parses as 1.5 with the en-US
        /// format the callers pass.
        /// </summary>
        private string CommaDotReplacement(string cStr)
        {
            // here we make the assummption that user will be putting a "." as the decimal point and "," as the saperator
            // but we should keep in mind that this will not be the case for european users, so we need to sanity this input
            // before sending it to the IFP double parser
            return cStr.Trim().Replace(",", ".");
        }

        #endregion

        private void SensorImportDialog_Load(object sender, EventArgs e)
        {
            // start the import once the dialog is shown
            timer1.Enabled = true;
        }

        /// <summary>
        /// The timer is disabled before the import starts because the import pumps messages. A
        /// timer left enabled could tick again from inside DoEvents and start a second, nested
        /// import.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            ImportSensorData();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only components owned by the designer container, such as the timer, are disposed
            // here.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SensorImportDialog));
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblExtraInfo = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.txtSensorName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblExtraInfo
            // 
            resources.ApplyResources(this.lblExtraInfo, "lblExtraInfo");
            this.lblExtraInfo.Name = "lblExtraInfo";
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Step = 1;
            // 
            // txtSensorName
            // 
            resources.ApplyResources(this.txtSensorName, "txtSensorName");
            this.txtSensorName.Name = "txtSensorName";
            this.txtSensorName.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // SensorImportDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblExtraInfo);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.txtSensorName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SensorImportDialog";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SensorImportDialog_FormClosing);
            this.Load += new System.EventHandler(this.SensorImportDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Holds an en-US number format built with user overrides turned off, so polynomial and
        /// tabular values parse with a dot as the decimal separator whatever the machine's regional
        /// settings are.
        /// </summary>
        internal static class IFP
        {
            public static System.Globalization.NumberFormatInfo Point = new CultureInfo("en-US", false).NumberFormat;
        }
    }
}
