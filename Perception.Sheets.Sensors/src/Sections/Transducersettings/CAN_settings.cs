/*
 * Edits the CAN message and signal settings of one sensor through a set of combo boxes and numeric
 * fields. The constructor fills every combo with ComboBoxIntFormatter items, each pairing a
 * display text with the integer code stored on the sensor. SetSettings has to run before
 * ApplySensor. It stores the sensor, resets the fields, loads each setting that comes back as an
 * int and shows or hides the mode panel. ApplySensor reads the fields back, runs the bit-range,
 * data-type and multiplexer checks, and writes the settings only when every check passes;
 * otherwise it shows one error box and writes nothing. Each field change a user makes is forwarded
 * to the owner given through SetOwner.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Perception.Common;
using Perception.SensorManagement;
namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    internal class CAN_settings : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Sensor loaded by SetSettings and written by ApplySensor; while it is null, ApplySensor
        /// returns without validating or writing anything.
        /// </summary>
        private PerceptionCommon.ISensor m_itfSensor;

        /// <summary>
        /// Receives TriggerInformationChangedEvent on every field change; while it is null, the
        /// change handlers only do their local work.
        /// </summary>
        protected TransducerCharacteristicsUserControl m_Owner;
        #endregion

        #region Constructor & Initialization

        public CAN_settings()
        {
            // The combos are filled after InitializeComponent so that each one holds only
            // ComboBoxIntFormatter entries, which SetSelectedValue and GetSelectedValue need to
            // map between codes and selections.
            InitializeComponent();
            // Populate signal type dropdown
            cmbSignalType.Items.Clear();
            // Signal type codes 0, 1 and 2. Only code 1 shows pnlMode and turns on the multiplexer
            // checks in ApplySensor.
            cmbSignalType.Items.Add(new ComboBoxIntFormatter(0, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_SIGNAL_TYPE_STANDARD));
            cmbSignalType.Items.Add(new ComboBoxIntFormatter(1, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_SIGNAL_TYPE_MODE_DEPENDEND));
            cmbSignalType.Items.Add(new ComboBoxIntFormatter(2, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_SIGNAL_TYPE_MODE));

            // Populate count of bytes
            cmbByteCount.Items.Clear();
            // Offers 0 to 64 bytes, and each item's code equals its number. Item 9, for example,
            // carries code 9 and shows "9" followed by the CANFD resource text in parentheses.
            for (int i = 0; i <= 64; i++)
            {
                string txt = i.ToString();
                if (i > 8)
                {
                    // Append "CANFD" hint
                    txt += " (" + Perception.Sheets.Sensors.Properties.Resources.IDS_CANFD + ")";
                }
                cmbByteCount.Items.Add(new ComboBoxIntFormatter(i, txt));
            }

            // Populate frame format
            cmbFrameFormat.Items.Clear();
            // Frame format codes 0 and 1 are stored as they are; no check in this class looks at
            // them.
            cmbFrameFormat.Items.Add(new ComboBoxIntFormatter(0, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_FRAMEFORMAT_STANDARD));
            cmbFrameFormat.Items.Add(new ComboBoxIntFormatter(1, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_FRAMEFORMAT_EXTENDED));

            // Populate byte order
            cmbByteSequence.Items.Clear();
            // Byte order codes: 0 is Motorola and 1 is Intel. ValidateBitShift treats 0 as
            // Motorola and any other code as Intel.
            cmbByteSequence.Items.Add(new ComboBoxIntFormatter(0, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_BYTESEQUENCE_MOTOROLA));
            cmbByteSequence.Items.Add(new ComboBoxIntFormatter(1, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_BYTESEQUENCE_INTEL));

            // Populate data format
            cmbDataFormat.Items.Clear();
            // The codes are not in list order, because the 16-bit types coded 6 and 7 come first.
            // Selection therefore always goes through the code and never the index.
            // ValidateDataType switches on these same codes.
            cmbDataFormat.Items.Add(new ComboBoxIntFormatter(6, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_UINT16));
            cmbDataFormat.Items.Add(new ComboBoxIntFormatter(7, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_INT16));
            cmbDataFormat.Items.Add(new ComboBoxIntFormatter(0, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_UINT32));
            cmbDataFormat.Items.Add(new ComboBoxIntFormatter(1, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_INT32));
            cmbDataFormat.Items.Add(new ComboBoxIntFormatter(2, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_UINT64));
            cmbDataFormat.Items.Add(new ComboBoxIntFormatter(3, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_INT64));
            cmbDataFormat.Items.Add(new ComboBoxIntFormatter(4, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_FLOAT32));
            cmbDataFormat.Items.Add(new ComboBoxIntFormatter(5, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_FLOAT64));

            // Populate mode byte sequence
            cmbByteSequencyOfModeSignal.Items.Clear();
            cmbByteSequencyOfModeSignal.Items.Add(new ComboBoxIntFormatter(0, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_BYTESEQUENCE_MOTOROLA));
            cmbByteSequencyOfModeSignal.Items.Add(new ComboBoxIntFormatter(1, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_BYTESEQUENCE_INTEL));

            // Populate mode data format
            cmbModeDataFormat.Items.Clear();
            // Uses the same codes as cmbDataFormat, but ValidateMultiplexer accepts only 0, 1, 6
            // and 7 for the mode signal.
            cmbModeDataFormat.Items.Add(new ComboBoxIntFormatter(6, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_UINT16));
            cmbModeDataFormat.Items.Add(new ComboBoxIntFormatter(7, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_INT16));
            cmbModeDataFormat.Items.Add(new ComboBoxIntFormatter(0, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_UINT32));
            cmbModeDataFormat.Items.Add(new ComboBoxIntFormatter(1, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_INT32));
            cmbModeDataFormat.Items.Add(new ComboBoxIntFormatter(2, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_UINT64));
            cmbModeDataFormat.Items.Add(new ComboBoxIntFormatter(3, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_INT64));
            cmbModeDataFormat.Items.Add(new ComboBoxIntFormatter(4, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_FLOAT32));
            cmbModeDataFormat.Items.Add(new ComboBoxIntFormatter(5, Perception.Sheets.Sensors.Properties.Resources.IDS_CAN_DATAFORMAT_FLOAT64));

            // UpDown maximums
            nudCanId.Maximum = int.MaxValue;
            // With the maxima at int.MaxValue, loaded ints up to that value do not exceed Maximum,
            // and ApplySensor's (int) casts of the decimal values always fit. Assigning a Value
            // outside Minimum..Maximum throws ArgumentOutOfRangeException.
            nudStartBit.Maximum = int.MaxValue;
            nudNumberOfBits.Maximum = int.MaxValue;
            nudModeStartBit.Maximum = int.MaxValue;
            nudNumberOfBitsForModeSignal.Maximum = int.MaxValue;
            nudModeValue.Maximum = int.MaxValue;
        }
        #endregion

        #region Internal Setup Methods

        /// <summary>
        /// Allow external code to set an owner
        /// </summary>
        internal void SetOwner(TransducerCharacteristicsUserControl Owner)
        {
            // May be called before or after SetSettings, because every handler reads m_Owner at
            // the moment a change happens.
            m_Owner = Owner;
        }

        /// <summary>
        /// Import data from sensor.
        /// </summary>
        internal void SetSettings(SensorManagement.Sensor objSensor)
        {
            // Stored first so that the visibility check, the load below and later ApplySensor
            // calls all use this sensor. Passing null still resets every field to its default.
            m_itfSensor = objSensor;

            // A null sensor makes the null-conditional comparison false, so the control is hidden.
            // Any sensor type other than CAN_VCAN hides it as well.
            this.Visible = (m_itfSensor?.SensorType == PerceptionCommon.SensorType.PerceptionSensorCAN_VCAN);
            this.BringToFront();

            // Reset first
            nudCanId.Value = 0;
            // The resets select by code, not by position. Code 0 picks the standard signal type,
            // byte count 0, standard frame, Motorola order and UINT32, which is the third data
            // format item. Setting the NumericUpDown values raises ValueChanged and so notifies
            // the owner, whereas programmatic SelectedItem changes do not raise
            // SelectionChangeCommitted.
            SetSelectedValue(cmbSignalType, 0);
            // A byte count of 0 makes totalBits zero or negative in ValidateBitShift. ApplySensor
            // then rejects every signal until a real byte count is loaded or picked.
            SetSelectedValue(cmbByteCount, 0);
            SetSelectedValue(cmbFrameFormat, 0);
            SetSelectedValue(cmbByteSequence, 0);
            SetSelectedValue(cmbDataFormat, 0);
            nudStartBit.Value = 0;
            nudNumberOfBits.Value = 0;
            nudModeStartBit.Value = 0;
            nudNumberOfBitsForModeSignal.Value = 0;
            SetSelectedValue(cmbByteSequencyOfModeSignal, 0);
            SetSelectedValue(cmbModeDataFormat, 0);
            nudModeValue.Value = 0;

            // Each setting is read into an object and applied only when it is a boxed int; any
            // other type, or null, keeps the reset value. An int code that matches no item clears
            // that combo's selection.
            if (m_itfSensor != null)
            {
                object o;

                // 1) CAN_ID
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_CANID, out o);
                if (o is int) nudCanId.Value = (int)o;

                // 2) ByteCount
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_BYTECOUNT, out o);
                if (o is int) SetSelectedValue(cmbByteCount, (int)o);

                // 3) SignalType
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_SIGNALTYPE, out o);
                if (o is int) SetSelectedValue(cmbSignalType, (int)o);

                // 4) FrameFormat
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_FRAMEFORMAT, out o);
                if (o is int) SetSelectedValue(cmbFrameFormat, (int)o);

                // 5) ByteOrder
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_BYTEORDER, out o);
                if (o is int) SetSelectedValue(cmbByteSequence, (int)o);

                // 6) DataFormat
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_DATAFORMAT, out o);
                if (o is int) SetSelectedValue(cmbDataFormat, (int)o);

                // 7) StartBit
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_STARTBIT, out o);
                if (o is int) nudStartBit.Value = (int)o;

                // 8) NumberOfBits
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_NUMBEROFBITS, out o);
                if (o is int) nudNumberOfBits.Value = (int)o;

                // 9) ModeStartBit
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_MODE_STARTBIT, out o);
                if (o is int) nudModeStartBit.Value = (int)o;

                // 10) ModeNumberOfBits
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_MODE_NUMBEROFBITS, out o);
                if (o is int) nudNumberOfBitsForModeSignal.Value = (int)o;

                // 11) ModeBytes
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_MODE_BYTES, out o);
                // The MODE_BYTES key carries the mode signal's byte order code, the same value
                // ApplySensor writes back under this key.
                if (o is int) SetSelectedValue(cmbByteSequencyOfModeSignal, (int)o);

                // 12) ModeDataFormat
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_MODE_DATAFORMAT, out o);
                if (o is int) SetSelectedValue(cmbModeDataFormat, (int)o);

                // 13) ModeValue
                m_itfSensor.GetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_MODE_MODEVALUE, out o);
                if (o is int) nudModeValue.Value = (int)o;
            }

            // Update the mode panel visibility for the loaded signal type
            cmbSignalType_SelectionChangeCommitted(cmbSignalType, EventArgs.Empty);
        }

        /// <summary>
        /// Helper to select an item in a ComboBox by an integer code
        /// </summary>
        private void SetSelectedValue(ComboBox comboBox, long value)
        {
            if (comboBox == null) return;

            // Selects the first item whose code equals value; the int code widens to long for the
            // comparison. For example, value 70 on cmbByteCount matches nothing, so the loop ends
            // and the selection is cleared.
            foreach (var item in comboBox.Items)
            {
                var cbItem = item as ComboBoxIntFormatter;
                // An item that is not a ComboBoxIntFormatter stops the scan and leaves the current
                // selection untouched instead of clearing it.
                if (cbItem == null) return;
                if (cbItem.Value == value)
                {
                    comboBox.SelectedItem = item;
                    return;
                }
            }
            // If not found, select none
            comboBox.SelectedItem = null;
        }
        /// <summary>
        /// Returns the integer code of the selected ComboBoxIntFormatter item
        /// </summary>
        private int GetSelectedValue(ComboBox comboBox)
        {
            // A missing selection yields 0, which is also a valid code in every combo. An empty
            // combo is therefore validated and written as code 0, for example UINT32 in the data
            // format lists.
            var item = comboBox.SelectedItem as ComboBoxIntFormatter;
            if (item != null) return item.Value;
            return 0;
        }
        #endregion

        #region Apply Sensor Settings

        /// <summary>
        /// Apply new settings to the sensor. Validate first to prevent mismatched configurations.
        /// </summary>
        internal void ApplySensor()
        {
            if (m_itfSensor == null)
                return;

            // Applies the same type rule that SetSettings uses for visibility, so a hidden control
            // never writes.
            if (m_itfSensor.SensorType != PerceptionCommon.SensorType.PerceptionSensorCAN_VCAN)
                return;

            #region GET_CURRENT_UI_VALUES

            // Gather each pertinent UI value
            int startBit = (int)nudStartBit.Value;
            int bitCount = (int)nudNumberOfBits.Value;
            int byteOrder = GetSelectedValue(cmbByteSequence);
            int dataFormat = GetSelectedValue(cmbDataFormat);
            int byteCount = GetSelectedValue(cmbByteCount);
            #endregion

            #region VALIDATE_BASIC_SIGNAL

            // Validate shift
            if (!ValidateBitShift(startBit, bitCount, byteOrder, byteCount))
            {
                // The bit range is checked first. Any failure here or below returns before the
                // first SetSetting call, so the sensor keeps all its previous values.
                ShowCANError(CANSignalStatus.InvalidBitRange);
                return; // Abort
            }
            // Validate datatype vs bitcount
            var dataStatus = ValidateDataType(dataFormat, bitCount);
            // Runs only after ValidateBitShift has confirmed a count of 1 to 64 bits, which is why
            // the 64-bit cases in ValidateDataType need no bounds of their own.
            if (dataStatus != CANSignalStatus.OK)
            {
                ShowCANError(dataStatus);
                return;
            }
            #endregion

            #region VALIDATE_MULTIPLEXER

            int modeStartBit = (int)nudModeStartBit.Value;
            int modeBitCount = (int)nudNumberOfBitsForModeSignal.Value;
            int modeByteOrder = GetSelectedValue(cmbByteSequencyOfModeSignal);
            int modeDataFormat = GetSelectedValue(cmbModeDataFormat);
            // The mode fields are always read and written, but ValidateMultiplexer checks them
            // only when sigType is 1.
            int sigType = GetSelectedValue(cmbSignalType);
            int modeValue = (int)nudModeValue.Value;

            // Validate the multiplexer signal config
            var modeStatus = ValidateMultiplexer(modeStartBit, modeBitCount, modeByteOrder, byteCount, sigType, modeDataFormat, modeValue);
            if (modeStatus != CANSignalStatus.OK)
            {
                ShowCANError(modeStatus);
                return;
            }
            #endregion

            #region APPLY_TO_SENSOR
            // If all passes, apply new settings
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_CANID, (int)nudCanId.Value);
            // These writes happen only after every check has passed. The mode values are written
            // even when the signal type is not 1, so the hidden pnlMode fields still reach the
            // sensor.
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_BYTECOUNT, byteCount);
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_SIGNALTYPE, GetSelectedValue(cmbSignalType));
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_FRAMEFORMAT, GetSelectedValue(cmbFrameFormat));
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_BYTEORDER, byteOrder);
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_DATAFORMAT, dataFormat);
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_STARTBIT, startBit);
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_NUMBEROFBITS, bitCount);
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_MODE_STARTBIT, (int)nudModeStartBit.Value);
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_MODE_NUMBEROFBITS, (int)nudNumberOfBitsForModeSignal.Value);
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_MODE_BYTES, GetSelectedValue(cmbByteSequencyOfModeSignal));
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_MODE_DATAFORMAT, GetSelectedValue(cmbModeDataFormat));
            m_itfSensor.SetSetting(PerceptionCommon.SensorSettingType.PERCEPTION_SENS_SETTING_CAN_MODE_MODEVALUE, (int)nudModeValue.Value);
            #endregion
        }

        /// <summary>
        /// Displays an error message for the given signal status.
        /// </summary>
        private void ShowCANError(CANSignalStatus status)
        {
            // OK produces no message box. A status with no case below leaves msg empty, so the box
            // shows only the changes-reverted text.
            if (status == CANSignalStatus.OK)
                return;

            string msg = "";
            string caption = Sheets.Sensors.Properties.Resources.IDS_CAN_SIGNAL_ERROR_CAPTION;

            // Construct a message based on status
            switch (status)
            {
                case CANSignalStatus.InvalidMessage:
                    msg = Sheets.Sensors.Properties.Resources.IDS_CAN_SIGNAL_ERROR_INVALIDMESSAGE;
                    break;
                case CANSignalStatus.ModeSetupError:
                    msg = Sheets.Sensors.Properties.Resources.IDS_CAN_SIGNAL_ERROR_MODESETUPERROR;
                    break;
                case CANSignalStatus.InvalidScaling:
                    msg = Sheets.Sensors.Properties.Resources.IDS_CAN_SIGNAL_ERROR_INVALIDSCALING;
                    break;
                case CANSignalStatus.InvalidBitRange:
                    msg = Sheets.Sensors.Properties.Resources.IDS_CAN_SIGNAL_ERROR_INVALIDBITRANGE;
                    break;
                case CANSignalStatus.InvalidDataSize:
                    msg = Sheets.Sensors.Properties.Resources.IDS_CAN_SIGNAL_ERROR_INVALIDDATASIZE;
                    break;
                case CANSignalStatus.UnknownDataType:
                    msg = Sheets.Sensors.Properties.Resources.IDS_CAN_SIGNAL_ERROR_UNKNOWNDATATYPE;
                    break;
            }

            // Display a message that changes were reverted
            var fullMsg = msg + "\n\n" + Sheets.Sensors.Properties.Resources.IDS_CAN_SIGNAL_ERROR_CHANGES_REVERTED + "\n\n";

            // Shows a modal error box. ApplySensor returns right after it without writing any
            // setting.
            Common.PerceptionMessageBox.Show(fullMsg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Validates whether the bit range is within the message size.
        /// byteOrder: 0=Motorola, 1=Intel.
        /// byteCount: total bytes in the CAN payload.
        /// </summary>
        private bool ValidateBitShift(int startBit, int bitCount, int byteOrder, int byteCount)
        {
            // Rejects zero, negative and over-64 counts and negative start bits before any
            // arithmetic. Every true result therefore implies a bitCount from 1 to 64.
            if (bitCount < 1 || bitCount > 64 || startBit < 0)
                return false;

            int startByteIndex = startBit / 8;  // which byte the startBit falls into
            // totalBits counts from the first bit of the start bit's byte to the end of the
            // payload. A start bit past the payload makes it zero or negative and fails both
            // branches; for example, byteCount 2 with startBit 16 gives startByteIndex 2 and
            // totalBits 0.
            int totalBits = 8 * (byteCount - startByteIndex); // how many bits remain from there

            if (byteOrder == 0)
            {
                // Motorola => bits run back from the start bit and must stay within the remaining bits
                var v = startBit % 8;
                 // The bits available are startBit % 8 + 1 in the start byte plus 8 for each later
                 // byte. Example: byteCount 1 and startBit 7 give totalBits 8 and v = 8 - 8 + 7 =
                 // 7. bitCount 8 then gives 7 - 7 = 0 and passes, while bitCount 9 gives -1 and
                 // fails; with startBit 3, at most 4 bits fit.
                 v = totalBits - 8 + v;

                int alternativeResult = v - (bitCount - 1);

                return alternativeResult >= 0;
            }
            else
            {
                // Intel => bits run forward from the start bit
                int remBits = startBit % 8;
                // The bits available are totalBits minus the offset inside the start byte.
                // Example: byteCount 2 and startBit 4 give totalBits 16 and remBits 4, so up to 12
                // bits pass and 13 fail.
                return ((remBits + bitCount) <= totalBits);
            }
        }

        /// <summary>
        /// Ensures the chosen data format matches the bit count.
        /// </summary>
        private CANSignalStatus ValidateDataType(int dataFormat, int bitCount)
        {
            // The codes match the items the constructor builds. C# ignores where the default
            // section sits among the cases; an unknown code returns InvalidDataSize, not
            // UnknownDataType. The float codes need an exact width: 32 bits for code 4 and 64 for
            // code 5.
            switch (dataFormat)
            {
                case 0: // UINT32
                case 1: // INT32
                    return (bitCount <= 32) ? CANSignalStatus.OK : CANSignalStatus.InvalidDataSize;

                case 4: // FLOAT32
                    return (bitCount == 32) ? CANSignalStatus.OK : CANSignalStatus.InvalidDataSize;

                case 5: // FLOAT64
                    return (bitCount == 64) ? CANSignalStatus.OK : CANSignalStatus.InvalidDataSize;

                case 6: // UINT16
                case 7: // INT16
                    return (bitCount <= 16) ? CANSignalStatus.OK : CANSignalStatus.InvalidDataSize;
                default:
                    return CANSignalStatus.InvalidDataSize;
                // Codes 2 and 3 accept any count, because ValidateBitShift has already held
                // bitCount to 1 to 64.
                case 2: // UINT64
                case 3: // INT64
                        // anything up to 64 bits is fine
                        return CANSignalStatus.OK;
            }
        }

        /// <summary>
        /// Validate the multiplexer (Mode) signal if present.
        /// </summary>
        private CANSignalStatus ValidateMultiplexer(
            int modeStartBit,
            int modeBitCount,
            int modeByteOrder,
            int byteCount,
            int sigType,
            int modeDataFormat,
            int modeValue)
        {
            // If it's not a mode-dependent signal, skip
            if (sigType != 1) // 1 = CAN_SIGNAL_TYPE_MODE_DEPENDEND
                return CANSignalStatus.OK;

            // 1) Check shift
            if (!ValidateBitShift(modeStartBit, modeBitCount, modeByteOrder, byteCount))
                return CANSignalStatus.ModeSetupError;

            // 2) Check modeBitCount <= 32
            if (modeBitCount > 32)
                return CANSignalStatus.ModeSetupError;

            // 3) Validate data type
            switch (modeDataFormat)
            {
                // The mode signal is checked against the same byteCount as the main signal.
                // Refusing the 64-bit and float codes here, together with the check above, keeps a
                // mode signal to at most 32 bits, or 16 bits for codes 6 and 7.
                case 2: // uint64
                case 3: // int64
                case 4: // float32
                case 5: // float64
                    // not valid for multiplexer
                    return CANSignalStatus.ModeSetupError;

                case 6: // uint16
                case 7: // int16
                        // max 16 bits
                    if (modeBitCount > 16)
                        return CANSignalStatus.ModeSetupError;
                    break;

                case 0: // uint32
                case 1: // int32
                    break;

                default:
                    return CANSignalStatus.ModeSetupError;
            }

            // 4) Check if modeValue is within bit range
            //    e.g. if bitCount=8, max value= 255 (unsigned) or up to 127 if signed.
            //      - signed: negate a negative value, then shift right by (modeBitCount - 1)
            //      - unsigned: shift right by modeBitCount
            //    Any remaining bits mean the value does not fit.

            if (modeBitCount < 32)
            {
                // Only widths below 32 are range-checked, so a 32-bit mode accepts any int.
                // Signed, 8 bits: 127 >> 7 is 0 and passes, 128 >> 7 is 1 and fails, and -127
                // becomes 127 and passes. Unsigned, 8 bits: 256 >> 8 is 1 and fails. A negative
                // unsigned value stays negative under int's arithmetic right shift and always
                // fails.
                int shiftedValue = modeValue;
                // handle sign extension
                if (modeDataFormat == 1 || modeDataFormat == 7)
                {
                    // if negative => negate
                    if (modeValue < 0) shiftedValue = -modeValue;
                    // shift by (modeBitCount -1) => signed
                    shiftedValue >>= (modeBitCount - 1);
                }
                else
                {
                    // unsigned => shift by modeBitCount
                    shiftedValue >>= modeBitCount;
                }

                if (shiftedValue != 0)
                {
                    // means the specified modeValue is out of range for that bit count
                    return CANSignalStatus.ModeSetupError;
                }
            }

            return CANSignalStatus.OK;
        }
        #endregion
        
        #region Event Handlers
        /// <summary>
        /// Each ValueChanged and SelectionChangeCommitted handler does nothing but notify the
        /// owner. ValueChanged also fires when code assigns a value, as in SetSettings, while
        /// SelectionChangeCommitted fires only when a user picks an item.
        /// </summary>
        private void nudCanId_ValueChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void cmbByteCount_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void cmbFrameFormat_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void nudStartBit_ValueChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void nudNumberOfBits_ValueChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void cmbDataFormat_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void cmbByteSequence_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        /// <summary>
        /// SetSettings also calls this handler directly after loading, so it both notifies the
        /// owner and brings pnlMode in line with the loaded signal type.
        /// </summary>
        private void cmbSignalType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
            // Show/hide the panel depending on selected signal type
            var item = cmbSignalType.SelectedItem as ComboBoxIntFormatter;
            // A null selection gives a null Value, which does not equal 1, so the panel hides;
            // codes 0 and 2 hide it too.
            pnlMode.Visible = (item?.Value == 1); // "Mode dependend signal" => 1
        }

        private void nudModeValue_ValueChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void nudModeStartBit_ValueChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void nudNumberOfBitsForModeSignal_ValueChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void cmbModeDataFormat_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void cmbByteSequencyOfModeSignal_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }
        #endregion

        public delegate void SensorInformationChangedDelegate();

        /// <summary>
        /// components owns the tooltip. The base UserControl disposes the child controls through
        /// its Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Creates the controls, applies the localized texts and positions from the resource file,
        /// and hooks each NumericUpDown's ValueChanged and each combo's SelectionChangeCommitted to
        /// the handlers above. Every combo uses DropDownList, so a user can pick only the items the
        /// constructor adds. The mode controls are children of pnlMode, so hiding the panel hides
        /// all of them.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAN_settings));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.nudCanId = new System.Windows.Forms.NumericUpDown();
            this.lblCanId = new System.Windows.Forms.Label();
            this.cmbFrameFormat = new System.Windows.Forms.ComboBox();
            this.lblFrameFormat = new System.Windows.Forms.Label();
            this.cmbByteCount = new System.Windows.Forms.ComboBox();
            this.lblByteCount = new System.Windows.Forms.Label();
            this.lblMessageHeader = new System.Windows.Forms.Label();
            this.lblSignalHeader = new System.Windows.Forms.Label();
            this.cmbSignalType = new System.Windows.Forms.ComboBox();
            this.lblSignalType = new System.Windows.Forms.Label();
            this.nudNumberOfBits = new System.Windows.Forms.NumericUpDown();
            this.nudStartBit = new System.Windows.Forms.NumericUpDown();
            this.lblNumberOfBits = new System.Windows.Forms.Label();
            this.lblStartBit = new System.Windows.Forms.Label();
            this.cmbDataFormat = new System.Windows.Forms.ComboBox();
            this.lblDataFormat = new System.Windows.Forms.Label();
            this.cmbByteSequence = new System.Windows.Forms.ComboBox();
            this.lblByteOrder = new System.Windows.Forms.Label();
            this.pnlMode = new System.Windows.Forms.Panel();
            this.lblModeSignal = new System.Windows.Forms.Label();
            this.cmbByteSequencyOfModeSignal = new System.Windows.Forms.ComboBox();
            this.lblByteSequencyOfModeSignal = new System.Windows.Forms.Label();
            this.cmbModeDataFormat = new System.Windows.Forms.ComboBox();
            this.lblModeDataFormat = new System.Windows.Forms.Label();
            this.nudNumberOfBitsForModeSignal = new System.Windows.Forms.NumericUpDown();
            this.lblNumberOfBitsForModeSignal = new System.Windows.Forms.Label();
            this.nudModeStartBit = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.nudModeValue = new System.Windows.Forms.NumericUpDown();
            this.lblModeValue = new System.Windows.Forms.Label();
            this.lblByteCountUnit = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudCanId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumberOfBits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStartBit)).BeginInit();
            this.pnlMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumberOfBitsForModeSignal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudModeStartBit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudModeValue)).BeginInit();
            this.SuspendLayout();
            // 
            // nudCanId
            // 
            resources.ApplyResources(this.nudCanId, "nudCanId");
            this.nudCanId.Name = "nudCanId";
            this.nudCanId.ValueChanged += new System.EventHandler(this.nudCanId_ValueChanged);
            // 
            // lblCanId
            // 
            resources.ApplyResources(this.lblCanId, "lblCanId");
            this.lblCanId.Name = "lblCanId";
            // 
            // cmbFrameFormat
            // 
            this.cmbFrameFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFrameFormat.FormattingEnabled = true;
            resources.ApplyResources(this.cmbFrameFormat, "cmbFrameFormat");
            this.cmbFrameFormat.Name = "cmbFrameFormat";
            this.cmbFrameFormat.SelectionChangeCommitted += new System.EventHandler(this.cmbFrameFormat_SelectionChangeCommitted);
            // 
            // lblFrameFormat
            // 
            resources.ApplyResources(this.lblFrameFormat, "lblFrameFormat");
            this.lblFrameFormat.Name = "lblFrameFormat";
            // 
            // cmbByteCount
            // 
            this.cmbByteCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbByteCount.FormattingEnabled = true;
            resources.ApplyResources(this.cmbByteCount, "cmbByteCount");
            this.cmbByteCount.Name = "cmbByteCount";
            this.cmbByteCount.SelectionChangeCommitted += new System.EventHandler(this.cmbByteCount_SelectionChangeCommitted);
            // 
            // lblByteCount
            // 
            resources.ApplyResources(this.lblByteCount, "lblByteCount");
            this.lblByteCount.Name = "lblByteCount";
            // 
            // lblMessageHeader
            // 
            resources.ApplyResources(this.lblMessageHeader, "lblMessageHeader");
            this.lblMessageHeader.Name = "lblMessageHeader";
            // 
            // lblSignalHeader
            // 
            resources.ApplyResources(this.lblSignalHeader, "lblSignalHeader");
            this.lblSignalHeader.Name = "lblSignalHeader";
            // 
            // cmbSignalType
            // 
            this.cmbSignalType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSignalType.FormattingEnabled = true;
            resources.ApplyResources(this.cmbSignalType, "cmbSignalType");
            this.cmbSignalType.Name = "cmbSignalType";
            this.cmbSignalType.SelectionChangeCommitted += new System.EventHandler(this.cmbSignalType_SelectionChangeCommitted);
            // 
            // lblSignalType
            // 
            resources.ApplyResources(this.lblSignalType, "lblSignalType");
            this.lblSignalType.Name = "lblSignalType";
            // 
            // nudNumberOfBits
            // 
            resources.ApplyResources(this.nudNumberOfBits, "nudNumberOfBits");
            this.nudNumberOfBits.Name = "nudNumberOfBits";
            this.nudNumberOfBits.ValueChanged += new System.EventHandler(this.nudNumberOfBits_ValueChanged);
            // 
            // nudStartBit
            // 
            resources.ApplyResources(this.nudStartBit, "nudStartBit");
            this.nudStartBit.Name = "nudStartBit";
            this.nudStartBit.ValueChanged += new System.EventHandler(this.nudStartBit_ValueChanged);
            // 
            // lblNumberOfBits
            // 
            resources.ApplyResources(this.lblNumberOfBits, "lblNumberOfBits");
            this.lblNumberOfBits.Name = "lblNumberOfBits";
            // 
            // lblStartBit
            // 
            resources.ApplyResources(this.lblStartBit, "lblStartBit");
            this.lblStartBit.Name = "lblStartBit";
            // 
            // cmbDataFormat
            // 
            this.cmbDataFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataFormat.FormattingEnabled = true;
            resources.ApplyResources(this.cmbDataFormat, "cmbDataFormat");
            this.cmbDataFormat.Name = "cmbDataFormat";
            this.cmbDataFormat.SelectionChangeCommitted += new System.EventHandler(this.cmbDataFormat_SelectionChangeCommitted);
            // 
            // lblDataFormat
            // 
            resources.ApplyResources(this.lblDataFormat, "lblDataFormat");
            this.lblDataFormat.Name = "lblDataFormat";
            // 
            // cmbByteSequence
            // 
            this.cmbByteSequence.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbByteSequence.FormattingEnabled = true;
            resources.ApplyResources(this.cmbByteSequence, "cmbByteSequence");
            this.cmbByteSequence.Name = "cmbByteSequence";
            this.cmbByteSequence.SelectionChangeCommitted += new System.EventHandler(this.cmbByteSequence_SelectionChangeCommitted);
            // 
            // lblByteOrder
            // 
            resources.ApplyResources(this.lblByteOrder, "lblByteOrder");
            this.lblByteOrder.Name = "lblByteOrder";
            // 
            // pnlMode
            // 
            resources.ApplyResources(this.pnlMode, "pnlMode");
            this.pnlMode.Controls.Add(this.lblModeSignal);
            this.pnlMode.Controls.Add(this.cmbByteSequencyOfModeSignal);
            this.pnlMode.Controls.Add(this.lblByteSequencyOfModeSignal);
            this.pnlMode.Controls.Add(this.cmbModeDataFormat);
            this.pnlMode.Controls.Add(this.lblModeDataFormat);
            this.pnlMode.Controls.Add(this.nudNumberOfBitsForModeSignal);
            this.pnlMode.Controls.Add(this.lblNumberOfBitsForModeSignal);
            this.pnlMode.Controls.Add(this.nudModeStartBit);
            this.pnlMode.Controls.Add(this.label1);
            this.pnlMode.Controls.Add(this.nudModeValue);
            this.pnlMode.Controls.Add(this.lblModeValue);
            this.pnlMode.Name = "pnlMode";
            // 
            // lblModeSignal
            // 
            resources.ApplyResources(this.lblModeSignal, "lblModeSignal");
            this.lblModeSignal.Name = "lblModeSignal";
            // 
            // cmbByteSequencyOfModeSignal
            // 
            this.cmbByteSequencyOfModeSignal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbByteSequencyOfModeSignal.FormattingEnabled = true;
            resources.ApplyResources(this.cmbByteSequencyOfModeSignal, "cmbByteSequencyOfModeSignal");
            this.cmbByteSequencyOfModeSignal.Name = "cmbByteSequencyOfModeSignal";
            this.cmbByteSequencyOfModeSignal.SelectionChangeCommitted += new System.EventHandler(this.cmbByteSequencyOfModeSignal_SelectionChangeCommitted);
            // 
            // lblByteSequencyOfModeSignal
            // 
            resources.ApplyResources(this.lblByteSequencyOfModeSignal, "lblByteSequencyOfModeSignal");
            this.lblByteSequencyOfModeSignal.Name = "lblByteSequencyOfModeSignal";
            // 
            // cmbModeDataFormat
            // 
            this.cmbModeDataFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModeDataFormat.FormattingEnabled = true;
            resources.ApplyResources(this.cmbModeDataFormat, "cmbModeDataFormat");
            this.cmbModeDataFormat.Name = "cmbModeDataFormat";
            this.cmbModeDataFormat.SelectionChangeCommitted += new System.EventHandler(this.cmbModeDataFormat_SelectionChangeCommitted);
            // 
            // lblModeDataFormat
            // 
            resources.ApplyResources(this.lblModeDataFormat, "lblModeDataFormat");
            this.lblModeDataFormat.Name = "lblModeDataFormat";
            // 
            // nudNumberOfBitsForModeSignal
            // 
            resources.ApplyResources(this.nudNumberOfBitsForModeSignal, "nudNumberOfBitsForModeSignal");
            this.nudNumberOfBitsForModeSignal.Name = "nudNumberOfBitsForModeSignal";
            this.nudNumberOfBitsForModeSignal.ValueChanged += new System.EventHandler(this.nudNumberOfBitsForModeSignal_ValueChanged);
            // 
            // lblNumberOfBitsForModeSignal
            // 
            resources.ApplyResources(this.lblNumberOfBitsForModeSignal, "lblNumberOfBitsForModeSignal");
            this.lblNumberOfBitsForModeSignal.Name = "lblNumberOfBitsForModeSignal";
            // 
            // nudModeStartBit
            // 
            resources.ApplyResources(this.nudModeStartBit, "nudModeStartBit");
            this.nudModeStartBit.Name = "nudModeStartBit";
            this.nudModeStartBit.ValueChanged += new System.EventHandler(this.nudModeStartBit_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // nudModeValue
            // 
            resources.ApplyResources(this.nudModeValue, "nudModeValue");
            this.nudModeValue.Name = "nudModeValue";
            this.nudModeValue.ValueChanged += new System.EventHandler(this.nudModeValue_ValueChanged);
            // 
            // lblModeValue
            // 
            resources.ApplyResources(this.lblModeValue, "lblModeValue");
            this.lblModeValue.Name = "lblModeValue";
            // 
            // lblByteCountUnit
            // 
            resources.ApplyResources(this.lblByteCountUnit, "lblByteCountUnit");
            this.lblByteCountUnit.Name = "lblByteCountUnit";
            // 
            // CAN_settings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblByteCountUnit);
            this.Controls.Add(this.pnlMode);
            this.Controls.Add(this.cmbByteSequence);
            this.Controls.Add(this.lblByteOrder);
            this.Controls.Add(this.cmbDataFormat);
            this.Controls.Add(this.lblDataFormat);
            this.Controls.Add(this.nudNumberOfBits);
            this.Controls.Add(this.nudStartBit);
            this.Controls.Add(this.lblNumberOfBits);
            this.Controls.Add(this.lblStartBit);
            this.Controls.Add(this.cmbSignalType);
            this.Controls.Add(this.lblSignalType);
            this.Controls.Add(this.lblSignalHeader);
            this.Controls.Add(this.lblMessageHeader);
            this.Controls.Add(this.cmbByteCount);
            this.Controls.Add(this.lblByteCount);
            this.Controls.Add(this.cmbFrameFormat);
            this.Controls.Add(this.lblFrameFormat);
            this.Controls.Add(this.nudCanId);
            this.Controls.Add(this.lblCanId);
            this.Name = "CAN_settings";
            ((System.ComponentModel.ISupportInitialize)(this.nudCanId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumberOfBits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStartBit)).EndInit();
            this.pnlMode.ResumeLayout(false);
            this.pnlMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumberOfBitsForModeSignal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudModeStartBit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudModeValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Owns toolTip1 and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.NumericUpDown nudCanId;
        private System.Windows.Forms.Label lblCanId;
        private System.Windows.Forms.ComboBox cmbFrameFormat;
        private System.Windows.Forms.Label lblFrameFormat;
        private System.Windows.Forms.ComboBox cmbByteCount;
        private System.Windows.Forms.Label lblByteCount;
        private System.Windows.Forms.Label lblMessageHeader;
        private System.Windows.Forms.Label lblSignalHeader;
        private System.Windows.Forms.ComboBox cmbSignalType;
        private System.Windows.Forms.Label lblSignalType;
        private System.Windows.Forms.NumericUpDown nudNumberOfBits;
        private System.Windows.Forms.NumericUpDown nudStartBit;
        private System.Windows.Forms.Label lblNumberOfBits;
        private System.Windows.Forms.Label lblStartBit;
        private System.Windows.Forms.ComboBox cmbDataFormat;
        private System.Windows.Forms.Label lblDataFormat;
        private System.Windows.Forms.ComboBox cmbByteSequence;
        private System.Windows.Forms.Label lblByteOrder;
        /// <summary>
        /// Holds all the mode signal fields and is shown only while signal type code 1 is selected.
        /// </summary>
        private System.Windows.Forms.Panel pnlMode;
        private System.Windows.Forms.NumericUpDown nudModeValue;
        private System.Windows.Forms.Label lblModeValue;
        private System.Windows.Forms.NumericUpDown nudModeStartBit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nudNumberOfBitsForModeSignal;
        private System.Windows.Forms.Label lblNumberOfBitsForModeSignal;
        private System.Windows.Forms.ComboBox cmbModeDataFormat;
        private System.Windows.Forms.Label lblModeDataFormat;
        private System.Windows.Forms.Label lblModeSignal;
        private System.Windows.Forms.ComboBox cmbByteSequencyOfModeSignal;
        private System.Windows.Forms.Label lblByteSequencyOfModeSignal;
        private System.Windows.Forms.Label lblByteCountUnit;
    }
}
