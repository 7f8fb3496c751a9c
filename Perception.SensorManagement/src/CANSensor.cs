/*
 * CAN-bus sensor model, which has no analog signal path. The constructor clears the input range
 * and offset and seeds the scaling defaults: limits of -10 to 10, a scale factor of 1 and an
 * offset of 0. Loading from the database runs the base settings first. It then nulls the analog
 * settings the base may have filled and copies each CAN field from the row. A field is copied only
 * when it has a value, so missing columns keep the constructor defaults or whatever the base set.
 */
namespace Perception.SensorManagement
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    using PerceptionCommon;
    using Perception.SensorManagement.Properties;

    using Perception.SensorManagement.DatabaseSupport.HBMDB;
    using Perception.ILO;

    [ComVisible(true)]
    public class CANSensor : Sensor
    {
        public CANSensor()
            : base(SensorType.CAN, new AmplifierType[] { AmplifierType.CANOI })
        {
            SetStatus = SensorStatusMask.OutOfRange;
            SetSetting(SensorSettingType.SignalConInputRange, null);
            SetSetting(SensorSettingType.SignalConInputOffset, null);
            SetSetting(SensorSettingType.SignalConCANMinVal, -10);
            SetSetting(SensorSettingType.SignalConCANMaxVal, 10);
            SetSetting(SensorSettingType.SignalConCANScaleFac, 1);
            SetSetting(SensorSettingType.SignalConCANOffset, 0);
        }

        /// <summary>
        /// Left empty, so a CAN sensor offers no selectable sensor modes.
        /// </summary>
        internal override void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes,
            ref string strModesDescription, ref string strModesToolTipText)
        {
        }

        protected override string DefaultNamePrefix
        {
            get
            {
                return Resources.IDS_NAME_PREFIX_CAN;
            }
        }

        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            // The base must run first: the nulling below undoes the analog settings (range,
            // offset, excitation, filter, input unit) that it may have set.
            base.SetSensorSpecificSettings(dbRow);

            SetSetting(SensorSettingType.SignalConInputRange, null);
            SetSetting(SensorSettingType.SignalConInputOffset, null);
            SetSetting(SensorSettingType.SignalConMeasurementBridgeExcitationVoltage, null);
            SetSetting(SensorSettingType.SignalConFilterFrequency, null);
            SetSetting(SensorSettingType.SignalConInputSignalUnit, null);

            // Each optional row field overwrites its setting only when present. A null column
            // leaves the earlier value in place rather than clearing it.
            if (dbRow.CAN_ID.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANId, dbRow.CAN_ID.Value);
            }
            if (dbRow.CAN_FrameFormat.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANFrameFormat, dbRow.CAN_FrameFormat.Value);
            }

            if (dbRow.CAN_ByteOrder.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANByteOrder, dbRow.CAN_ByteOrder.Value);
            }

            if (dbRow.CAN_ByteCount.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANByteCount, dbRow.CAN_ByteCount.Value);
            }

            if (dbRow.CAN_RawValueFormat.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANRawValueFormat, dbRow.CAN_RawValueFormat.Value);
            }

            if (dbRow.CAN_SigType.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANSigType, dbRow.CAN_SigType.Value);
            }

            if (dbRow.CAN_StartBit.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANStartBit, dbRow.CAN_StartBit.Value);
            }

            if (dbRow.CAN_BitCount.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANBitCount, dbRow.CAN_BitCount.Value);
            }

            if (dbRow.CAN_ScaleFac.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANScaleFac, dbRow.CAN_ScaleFac.Value);
            }

            if (dbRow.CAN_Offset.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANOffset, dbRow.CAN_Offset.Value);
            }

            if (dbRow.CAN_MinVal.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANMinVal, dbRow.CAN_MinVal.Value);
            }

            if (dbRow.CAN_MaxVal.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANMaxVal, dbRow.CAN_MaxVal.Value);
            }

            // Unlike the other CAN fields, the unit is copied unconditionally, so a null unit in
            // the row clears the setting.
            SetSetting(SensorSettingType.SignalConCANUnit, dbRow.CAN_Unit);

            if (dbRow.CAN_ModeSig.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANModeSig, dbRow.CAN_ModeSig.Value);
            }

            if (dbRow.CAN_ModeByteOrder.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANModeByteOrder, dbRow.CAN_ModeByteOrder.Value);
            }

            if (dbRow.CAN_ModeMode.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANMode, dbRow.CAN_ModeMode.Value);
            }

            if (dbRow.CAN_ModeStartBit.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANModeStartBit, dbRow.CAN_ModeStartBit.Value);
            }

            if (dbRow.CAN_ModeBitCount.HasValue)
            {
                SetSetting(SensorSettingType.SignalConCANModeBitCount, dbRow.CAN_ModeBitCount.Value);
            }
        }
    }
}
