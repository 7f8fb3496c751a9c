/*
 * Copies a sensor's state into a DB.SenPara database row in one of three ways: as defaults for a
 * new row, as a full snapshot, or for a set of changed properties only. A shared static map is
 * filled on the first lookup. It links sensor property names, and boxed setting or linearization
 * enum values, to SenPara property names; the generic writers use those names to set row
 * properties through reflection. CreateNewRowFromSensor fills defaults. The full
 * UpdateDBRowFromSensor copies plain properties and units, then encodes the linearization. The
 * partial overload sends each changed key to the linearization encoder, the per-setting writer or
 * a reflection write. Setting and linearization values are read back from the sensor, and the
 * N-point and polynomial encodings append the row's EngUnit as it stands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;
using Perception.ILO;
using Perception.Win32;
#pragma warning disable CS8670

namespace Perception.SensorManagement
{
    using DB = Perception.SensorManagement.DatabaseSupport.HBMDB;

    /// <summary>
    /// Every member is static and works on a row passed in by the caller; the only shared state is
    /// the name map below.
    /// </summary>
    internal class SensorRowEx
    {
        /// <summary>
        /// Keys mix plain property names (strings) with boxed SensorSettingType and
        /// SensorLinearizationType values. Lookups match by both type and value, so the string
        /// "Range" and SensorSettingType.Range are separate keys. Several setting types share the
        /// Probe_Setting column.
        /// </summary>
        private static Dictionary<Object, String> SensorPropToDBColumn = new Dictionary<Object, String>();

        /// <summary>
        /// Adds entries only while the map is empty, so the table is built once, on the first
        /// lookup. Each key must stay distinct, because Dictionary.Add throws ArgumentException on
        /// a repeated key.
        /// </summary>
        private static void fillList()
        {
            if (SensorPropToDBColumn.Count == 0)
            {
                // Row Properties
                SensorPropToDBColumn.Add("Group", "GroupIndex");
                // The left side is the sensor-side key and the right side the SenPara property
                // name that the reflection writers pass to GetProperty, so each right-hand name
                // must match a row property exactly.
                SensorPropToDBColumn.Add("SerialNumber", "SNR");
                SensorPropToDBColumn.Add("Name", "Description");
                SensorPropToDBColumn.Add("Description", "Descriptor");
                SensorPropToDBColumn.Add("CalibratorName", "CalInitials");
                SensorPropToDBColumn.Add("Comment", "Comment");
                SensorPropToDBColumn.Add("CalibrationDate", "CalDate");
                SensorPropToDBColumn.Add("CalibrationExpiration", "CalExpiration");
                SensorPropToDBColumn.Add("Manufacturer", "Manufacturer");
                SensorPropToDBColumn.Add("Type", "Type");
                SensorPropToDBColumn.Add("Store", "Store");
                SensorPropToDBColumn.Add("UniqueSensor", "IsUnique");
                SensorPropToDBColumn.Add("NotActive", "perc_NotActive");
                SensorPropToDBColumn.Add("SensorImageRaw", "SensorImage");
                SensorPropToDBColumn.Add("Modified", "perc_Modified");

                // Setting Types
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.ElectricalUnit, "ElectrUnit");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.EngineeringUnit, "EngUnit");
                SensorPropToDBColumn.Add("Excitation", "Excitation");
                SensorPropToDBColumn.Add("ExcitationType", "ExcitationType");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.ChannelName, "ChannelName");
                SensorPropToDBColumn.Add("PositionIndex", "PositionIndex");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.RangeMin, "RangeMin");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.Range, "Range");
                SensorPropToDBColumn.Add("RMSRange", "RMSRange");
                SensorPropToDBColumn.Add("P1X", "P1X");
                SensorPropToDBColumn.Add("P2X", "P2X");
                SensorPropToDBColumn.Add("P1Y", "P1Y");
                SensorPropToDBColumn.Add("P2Y", "P2Y");
                // Linearization keys pick which scale-data column receives the encoded point
                // string: TwoPointLinear goes to ScaleData1 and Polynomial to ScaleData2.
                SensorPropToDBColumn.Add(PerceptionCommon.SensorLinearizationType.TwoPointLinear, "ScaleData1");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorLinearizationType.Polynomial, "ScaleData2");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.GageFactor, "GageFactor");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.BridgeFactor, "BridgeFactor");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.Resistance, "Resistance");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.Wiring, "Wiring");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.ExcitationFrequency, "ExcitationFrequency");
                SensorPropToDBColumn.Add("Probe_Factor", "Probe_Factor");
                // These four setting types all name Probe_Setting; UpdateDBRowFromSensorSetting
                // gives each of them its own case and returns before it reaches the map lookup.
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.ProbeCurrentCalibrationThresholdCurve, "Probe_Setting");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.ChargeOutput, "Probe_Setting");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.VoltageOutput, "Probe_Setting");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.GeneralPurposeParameter, "Probe_Setting");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.PulsesPerRound, "PulsesPerRound");
                SensorPropToDBColumn.Add("Barcode", "Barcode");

                // CAN specific properties
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANID, "CAN_ID");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANFrameFormat, "CAN_FrameFormat");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.ByteOrder, "CAN_ByteOrder");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANByteCount, "CAN_ByteCount");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANRawValueFormat, "CAN_RawValueFormat");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANSigType, "CAN_SigType");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.StartBit, "CAN_StartBit");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.BitCount, "CAN_BitCount");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANScaleFac, "CAN_ScaleFac");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANOffset, "CAN_Offset");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANMinVal, "CAN_MinVal");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANMaxVal, "CAN_MaxVal");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANUnit, "CAN_Unit");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANModeSig, "CAN_ModeSig");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANModeByteOrder, "CAN_ModeByteOrder");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANModeMode, "CAN_ModeMode");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANModeStartBit, "CAN_ModeStartBit");
                SensorPropToDBColumn.Add(PerceptionCommon.SensorSettingType.CANModeBitCount, "CAN_ModeBitCount");
            }
        }

        /// <summary>
        /// Returns the mapped column name, or null when the key is absent, because TryGetValue
        /// leaves the out value at its default. Callers treat null or empty as "no column" and skip
        /// the write. It calls fillList first, so the map is ready whichever entry point runs
        /// first.
        /// </summary>
        private static String SensorPropertyToDBColumn(Object sensorProp)
        {
            fillList();
            String DBProperty;
            SensorPropToDBColumn.TryGetValue(sensorProp, out DBProperty);
            return DBProperty;
        }

        /// <summary>
        /// Update the Linearization-Setting of the sensor.
        /// </summary>
        /// <param name="sensor">The ISensor object to update from</param>
        /// <param name="r">The SenPara Row to update</param>
        private static void UpdateDBRowFromSensorLinearization(PerceptionCommon.ISensor sensor, ref DB.SenPara r)
        {
            // The sensor reports its linearization in three parts. The type selects the target
            // scale-data column, scalingPoints holds the values, and scalingType decides the
            // encoding and the ScaleType code stored in the row (0, 1, 2, 4 or 64 below). Fields
            // that a branch does not touch keep their previous values.
            PerceptionCommon.SensorLinearizationType type;
            Array scalingPoints;
            PerceptionCommon.SensorLinConversionType scalingType;
            sensor.GetLinearizationSettings(out type, out scalingPoints, out scalingType);
            String scaleData, property;

            // Switches on the conversion type, not on the linearization type; conversion types not
            // listed here change nothing in the row.
            switch (scalingType)
            {
                // Points arrive flattened as P1X, P1Y, P2X, P2Y. A shorter array fills only the
                // leading fields; for example, two values set P1X and P1Y and leave P2X and P2Y
                // unchanged.
                case PerceptionCommon.SensorLinConversionType.TwoPointLinear:
                    r.ScaleType = 0;
                    int pointCount = scalingPoints.Length;
                    if (pointCount > 0)
                        r.P1X = (double)ConvertObjectToFloat(scalingPoints.GetValue(0));
                    if (pointCount > 1)
                        r.P1Y = (double)ConvertObjectToFloat(scalingPoints.GetValue(1));
                    if (pointCount > 2)
                        r.P2X = (double)ConvertObjectToFloat(scalingPoints.GetValue(2));
                    if (pointCount > 3)
                        r.P2Y = (double)ConvertObjectToFloat(scalingPoints.GetValue(3));
                    break;
                // No scaling only resets ScaleType to 0; the stored points stay in the row.
                case PerceptionCommon.SensorLinConversionType.NoScaling:
                    r.ScaleType = 0;
                    break;
                // Gage scaling arrives as an offset and a gain factor and is stored as two X
                // points. If either value is missing or converts to NaN, only ScaleType changes.
                case PerceptionCommon.SensorLinConversionType.Gage:
                    r.ScaleType = 1;
                    float offset = float.NaN;
                    float gainFactor = float.NaN;
                    pointCount = scalingPoints.Length;
                    if (pointCount > 0)
                        offset = ConvertObjectToFloat(scalingPoints.GetValue(0));
                    if (pointCount > 1)
                        gainFactor = ConvertObjectToFloat(scalingPoints.GetValue(1));
                    if (!float.IsNaN(offset) && !float.IsNaN(gainFactor))
                    {
                        // P1X is the x at which offset + gain * x equals zero. Example: offset 2
                        // and gain 4 give P1X = -0.5.
                        r.P1X = (double)-(offset / gainFactor);

                        double rangeMin = double.NaN;
                        double range = double.NaN;
                        Object temp;
                        // Range and RangeMin come from the sensor's settings, not from the row. A
                        // null RangeMin is taken as symmetric, -Range. A RangeMin that is neither
                        // null nor a double stays NaN, which skips the range part.
                        sensor.GetSetting(PerceptionCommon.SensorSettingType.Range, out temp);
                        if (temp is double)
                            range = (double)temp;
                        sensor.GetSetting(PerceptionCommon.SensorSettingType.RangeMin, out temp);
                        if (temp is double)
                            rangeMin = (double)temp;
                        else if ((temp == null) && !double.IsNaN(range))
                            rangeMin = -range;

                        // Only when both ends are known are the range fields and P2X written.
                        // Continuing the example with Range 10: P2X = 10 / 4 + (-0.5) = 2.0.
                        if (!double.IsNaN(rangeMin) && !double.IsNaN(range))
                        {
                            r.RangeMin = rangeMin;
                            r.Range = range;
                            r.P2X = (range / gainFactor) + r.P1X;
                        }
                    }
                    break;
                // N-point data is encoded as count~v0~v1~...~EngUnit. For two points and EngUnit
                // "N" this gives "2~<v0>~<v1>~N", with each value formatted by
                // GetNullableDoubleAsString. Each point must be a boxed double, because the
                // unboxing cast throws InvalidCastException otherwise.
                case PerceptionCommon.SensorLinConversionType.NPoint:
                    r.ScaleType = 2;
                    scaleData = scalingPoints.Length.ToString();
                    for (int i = 0; i < scalingPoints.Length; i++)
                    {
                        scaleData += ("~" + GetNullableDoubleAsString((double)scalingPoints.GetValue(i), "0"));
                    }
                    // Uses the row's current EngUnit. The full update therefore sets EngUnit
                    // before calling this method, while the partial update uses whatever unit the
                    // row holds at that moment.
                    scaleData += ("~" + r.EngUnit);

                    // The linearization type picks the column. A type without a map entry leaves
                    // the encoded string unwritten, although ScaleType has already been set to 2.
                    property = SensorPropertyToDBColumn(type);
                    if (String.IsNullOrEmpty(property))
                        break;
                    switch (property)
                    {
                        case "ScaleData1":
                            r.ScaleData1 = scaleData;
                            break;
                        case "ScaleData2":
                            r.ScaleData2 = scaleData;
                            break;
                    }
                    break;
                // The Polynomial conversion type serves two cases, told apart by the linearization
                // type: a polynomial curve, or no scaling with a two-value pair. Any other
                // linearization type writes nothing here.
                case PerceptionCommon.SensorLinConversionType.Polynomial:
                    if (type == PerceptionCommon.SensorLinearizationType.Polynomial)
                    {
                        r.ScaleType = 4;
                        // For a non-empty array, highestIndex ends as Length - 1 and the inner
                        // search finds every index below Length, so each coefficient is written in
                        // order. Example: coefficients a, b and c give "3~a~b~c~unit".
                        double highestIndex = double.MinValue;
                        for (int i = 0; i < scalingPoints.Length; i++)
                        {
                            if (i > highestIndex)
                                highestIndex = i;
                        }
                        scaleData = scalingPoints.Length.ToString();
                        for (int i = 0; i <= (int)highestIndex; i++)
                        {
                            bool exists = false;
                            for (int val = 0; val < scalingPoints.Length; val++)
                            {
                                if (val == i)
                                {
                                    exists = true;
                                    break;
                                }
                            }
                            if (exists)
                                scaleData += ("~" + GetNullableDoubleAsString((double)scalingPoints.GetValue(i), "0"));
                            else
                                scaleData += "~0";
                        }
                        scaleData += ("~" + r.EngUnit);

                        // The Polynomial type maps to ScaleData2 in the table above, so the curve
                        // string lands there.
                        property = SensorPropertyToDBColumn(type);
                        if (String.IsNullOrEmpty(property))
                            break;
                        switch (property)
                        {
                            case "ScaleData1":
                                r.ScaleData1 = scaleData;
                                break;
                            case "ScaleData2":
                                r.ScaleData2 = scaleData;
                                break;
                        }
                    }
                    else if (type == PerceptionCommon.SensorLinearizationType.NoScaling)
                    {
                        // ScaleType 64 stores the first two values as "v0~v1" in ScaleData5. With
                        // fewer than two values, ScaleData5 keeps its old content.
                        r.ScaleType = 64;

                        if (scalingPoints.Length > 1)
                        {
                            scaleData = GetNullableDoubleAsString((double)scalingPoints.GetValue(0), "0");
                            scaleData += ("~");
                            scaleData += GetNullableDoubleAsString((double)scalingPoints.GetValue(1), "0");
                            r.ScaleData5 = scaleData;
                        }

                        // Only the listed probe and transformer IDs also get Probe_Factor. Each is
                        // matched against sensor.ToString() with the default String.Compare, which
                        // is case-sensitive and culture-aware.
                        if ((String.Compare(sensor.ToString(), SensorID.VOLTAGE_PROBE_ACT_DIFF) == 0) ||
                           (String.Compare(sensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_DIFF) == 0) ||
                           (String.Compare(sensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_DIFF_SAFETY_EARTHED) == 0) ||
                           (String.Compare(sensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_FLOATING_DIFF) == 0) ||
                           (String.Compare(sensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE) == 0) ||
                           (String.Compare(sensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE_ISO) == 0) ||
                           (String.Compare(sensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE_ISO_XT) == 0) ||
                           (String.Compare(sensor.ToString(), SensorID.VOLTAGE_PROBE_CURRENT) == 0) ||
                           (String.Compare(sensor.ToString(), SensorID.VOLTAGE_TRANSFORMER) == 0) ||
                           (String.Compare(sensor.ToString(), SensorID.CURRENT_PROBE) == 0))
                        {
                            // Probe-Factor set to 2nd Scale point -> linear scale factor
                            float val = float.NaN;
                            if (scalingPoints.Length > 1)
                                val = ConvertObjectToFloat(scalingPoints.GetValue(1));
                            // When the second value is missing or converts to NaN, the factor
                            // defaults to 1.0.
                            if (float.IsNaN(val))
                                val = 1.0f;
                            r.Probe_Factor = (double)val;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Formats a present value with IFP.Point; the default string is returned only when the
        /// input is null.
        /// </summary>
        private static String GetNullableDoubleAsString(Nullable<double> nullableValue, string defaultValue)
        {
            if (nullableValue.HasValue)
                return nullableValue.Value.ToString(IFP.Point);
            return defaultValue;
        }

        /// <summary>
        /// Converts a scaling point to float, with NaN marking failure for the callers. A string
        /// goes through float.TryParse with the current culture, and a failed parse yields 0, not
        /// NaN, because TryParse sets its out value to 0. A double is narrowed. Anything else must
        /// be a boxed float: a boxed int or null throws in the unboxing cast, the exception goes to
        /// percLib32.PERC_ASSERT_FAILURE_EXCEPTION, and NaN is returned.
        /// </summary>
        private static float ConvertObjectToFloat(Object objValue)
        {
            float convValue = float.NaN;
            if (objValue is String)
                float.TryParse((String)objValue, out convValue);
            else if (objValue is double)
            {
                convValue = (float)(double)objValue;
            }
            else
            {
                try
                {
                    convValue = (float)objValue;
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    convValue = float.NaN;
                }
            }
            return convValue;
        }

        /// <summary>
        /// Writes one setting, read fresh from the sensor, into the row. Excitation, probe, counter
        /// and wiring settings have custom encodings and return early. Every other type falls
        /// through to a reflection write of the raw value into the column named by the map, and
        /// types without a map entry write nothing.
        /// </summary>
        private static void UpdateDBRowFromSensorSetting(PerceptionCommon.ISensor sensor, ref DB.SenPara r, PerceptionCommon.SensorSettingType type)
        {
            Object temp;
            sensor.GetSetting(type, out temp);
            String property;

            switch (type)
            {
                // Voltage and current share the Excitation column, and ExcitationType tells them
                // apart: 0 for voltage, 1 for current. The value must be a boxed double.
                case PerceptionCommon.SensorSettingType.ExcitationVoltage:
                    if (temp != null)
                    {
                        r.Excitation = (double)temp;
                        r.ExcitationType = 0;
                    }
                    return;
                case PerceptionCommon.SensorSettingType.ExcitationCurrent:
                    if (temp != null)
                    {
                        r.Excitation = (double)temp;
                        r.ExcitationType = 1;
                    }
                    return;
                // The threshold curve and ChargeOutput replace Probe_Setting with a single number,
                // so they begin the field list. A value that is not a double leaves the field as
                // it was.
                case PerceptionCommon.SensorSettingType.ProbeCurrentCalibrationThresholdCurve:
                    if (temp != null)
                    {
                        double val = double.NaN;
                        if (temp is double)
                        {
                            val = (double)temp;
                        }
                        if (!double.IsNaN(val))
                            r.Probe_Setting = val.ToString();
                    }
                    return;
                case PerceptionCommon.SensorSettingType.ChargeOutput:
                    if (temp != null)
                    {
                        double val1Conv = double.NaN;
                        if (temp is double)
                        {
                            // Scaled by 1e12 before storing, so 2e-12 is stored as "2". The text
                            // comes from double.ToString with the current culture.
                            val1Conv = (double)temp * (double)1e12;
                        }
                        if (!double.IsNaN(val1Conv))
                            r.Probe_Setting = val1Conv.ToString();
                    }
                    return;
                // The remaining probe settings append "~value" to Probe_Setting. ChargeOutput or
                // the threshold curve must be written first, because they replace the string.
                // VoltageOutput replaces the second field when one is already present.
                case PerceptionCommon.SensorSettingType.VoltageOutput:
                    // VoltageOutput uses the same 1e12 scale. With Probe_Setting "5" and a new
                    // value of 3 the result is "5~3"; with "5~3~7" and 4 it becomes "5~4~7". A
                    // null Probe_Setting gives "~3".
                    if (temp != null)
                    {
                        double val2Conv = double.NaN;
                        if (temp is double)
                        {
                            val2Conv = (double)temp * (double)1e12;
                        }
                        if (!double.IsNaN(val2Conv))
                        {
                            String[] parts = (r.Probe_Setting ?? String.Empty).Split('~');
                            if (parts.Length > 1)
                            {
                                parts[1] = val2Conv.ToString();
                                r.Probe_Setting = String.Join("~", parts);
                            }
                            else
                                r.Probe_Setting = r.Probe_Setting + "~" + val2Conv.ToString();
                        }
                    }
                    return;
                // Always appends, so each call adds another field, and a value that is not an int
                // is written as 0. Example: "5~3" becomes "5~3~2" for a value of 2.
                case PerceptionCommon.SensorSettingType.GeneralPurposeParameter:
                    if (temp != null)
                    {
                        int val2Conv = 0;
                        if (temp is int)
                        {
                            val2Conv = (int)temp;
                        }
                        r.Probe_Setting = r.Probe_Setting + "~" + val2Conv.ToString();
                    }
                    return;
                // Derives two capture flags from the counter mode. In every listed mode where B
                // capture is on, A capture is on too, so testing B first picks the two-signal
                // type. Modes not listed leave both flags false.
                case PerceptionCommon.SensorSettingType.CounterEventDetectorMode:
                    if (temp != null)
                    {
                        bool A_Capture = false;
                        bool B_Capture = false;
                        switch (((Perception.ILO.Engine.CtrlTimerCounterMode)temp))
                        {
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TAQI:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TDTI:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TDTV:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TPI:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TPM:
                                B_Capture = false;
                                A_Capture = false;
                                break;
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TAQE:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TAQM:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TDTE:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TDTFSI:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TDTFSV:
                                B_Capture = true;
                                A_Capture = true;
                                break;
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TAQS:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TDTS:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.THBLM:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.THNLM:
                            case Perception.ILO.Engine.CtrlTimerCounterMode.TPE:
                                A_Capture = true;
                                B_Capture = false;
                                break;
                        }
                        // Only concrete Sensor objects expose SensorType; for any other ISensor
                        // implementation nothing is written.
                        Sensor sen = sensor as Sensor;
                        if (sen == null)
                            return;
                        // Only the two angle-timer types change the row's SensorType. Their
                        // fallback differs: IDS_Cnt for the SSI absolute angle timer and IDS_Freq
                        // for the plain angle timer.
                        switch (sen.SensorType)
                        {
                            case PerceptionCommon.SensorType.SSIAbsAngleTimer:
                                {
                                    if (B_Capture)
                                        r.SensorType = SELDAVIKSensorTypes.IDS_2P1F;
                                    else if (A_Capture)
                                        r.SensorType = SELDAVIKSensorTypes.IDS_FuD;
                                    else
                                        r.SensorType = SELDAVIKSensorTypes.IDS_Cnt;
                                }
                                break;
                            case PerceptionCommon.SensorType.AngleTimer:
                                {
                                    if (B_Capture)
                                        r.SensorType = SELDAVIKSensorTypes.IDS_2P1F;
                                    else if (A_Capture)
                                        r.SensorType = SELDAVIKSensorTypes.IDS_FuD;
                                    else
                                        r.SensorType = SELDAVIKSensorTypes.IDS_Freq;
                                }
                                break;
                        }
                    }
                    return;
                case PerceptionCommon.SensorSettingType.CounterEventDetectorDivisorOrVariant:
                    if (temp != null)
                    {
                        // Only a value of 4 turns the counter index on, and any other number turns
                        // it off. The value must be a boxed int.
                        if (((int)temp) == 4)
                            r.CounterIndexEnabled = 1;
                        else
                            r.CounterIndexEnabled = 0;
                    }
                    return;
                case PerceptionCommon.SensorSettingType.Wiring:
                    // Unboxed as int, then narrowed to short for the Wiring column.
                    if (temp != null)
                        r.Wiring = (short)(int)temp;
                    return;
                // These cases do nothing beyond the default and continue to the generic write.
                // Several of them, for example RangeMax, the SSI settings, Supply and
                // CANMaxReptime, have no map entry and stop at the lookup without writing.
                case PerceptionCommon.SensorSettingType.RangeMin:
                    break;
                case PerceptionCommon.SensorSettingType.Range:
                    break;
                case PerceptionCommon.SensorSettingType.RangeMax:
                    break;
                case PerceptionCommon.SensorSettingType.GageFactor:
                    break;
                case PerceptionCommon.SensorSettingType.BridgeFactor:
                    break;
                case PerceptionCommon.SensorSettingType.BridgeFactor_DiagnosticMode:
                    break;
                case PerceptionCommon.SensorSettingType.UpperBridgeDiagnosticLimit:
                    break;
                case PerceptionCommon.SensorSettingType.LowerBridgeDiagnosticLimit:
                    break;
                case PerceptionCommon.SensorSettingType.BridgeAvgOver_DiagnosticMode:
                    break;
                case PerceptionCommon.SensorSettingType.Resistance:
                    break;
                case PerceptionCommon.SensorSettingType.CANMaxReptime:
                    break;
                case PerceptionCommon.SensorSettingType.CANID:
                    break;
                case PerceptionCommon.SensorSettingType.CANFrameFormat:
                    break;
                case PerceptionCommon.SensorSettingType.StartBit:
                    break;
                case PerceptionCommon.SensorSettingType.BitCount:
                    break;
                case PerceptionCommon.SensorSettingType.ByteOrder:
                    break;
                case PerceptionCommon.SensorSettingType.CANByteCount:
                    break;
                case PerceptionCommon.SensorSettingType.CANScaleFac:
                    break;
                case PerceptionCommon.SensorSettingType.CANOffset:
                    break;
                case PerceptionCommon.SensorSettingType.CANRawValueFormat:
                    break;
                case PerceptionCommon.SensorSettingType.CANSigType:
                    break;
                case PerceptionCommon.SensorSettingType.CANMinVal:
                    break;
                case PerceptionCommon.SensorSettingType.CANMaxVal:
                    break;
                case PerceptionCommon.SensorSettingType.CANModeSig:
                    break;
                case PerceptionCommon.SensorSettingType.CANModeByteOrder:
                    break;
                case PerceptionCommon.SensorSettingType.CANModeMode:
                    break;
                case PerceptionCommon.SensorSettingType.CANModeStartBit:
                    break;
                case PerceptionCommon.SensorSettingType.CANModeBitCount:
                    break;
                case PerceptionCommon.SensorSettingType.ExcitationFrequency:
                    break;
                case PerceptionCommon.SensorSettingType.SSIClockFrequency:
                    break;
                case PerceptionCommon.SensorSettingType.SSIResolution:
                    break;
                case PerceptionCommon.SensorSettingType.SSICoding:
                    break;
                case PerceptionCommon.SensorSettingType.Supply:
                    break;
                case PerceptionCommon.SensorSettingType.PulsesPerRound:
                    break;
                case PerceptionCommon.SensorSettingType.ElectricalUnit:
                    break;
                case PerceptionCommon.SensorSettingType.EngineeringUnit:
                    break;
                case PerceptionCommon.SensorSettingType.ChannelName:
                    break;
                default:
                    break;
            }


            // The map gives the SenPara property name; null means this setting has no column.
            property = SensorPropertyToDBColumn(type);
            if (String.IsNullOrEmpty(property))
                return;

            try
            {
                Type propType = null;
                PropertyInfo prop = r.GetType().GetProperty(property);
                if (prop != null)
                {
                    propType = prop.PropertyType;
                    Object o = temp;
                    if (Object.Equals(propType, typeof(Nullable<Int64>)))
                    {
                        Int64 val = Convert.ToInt64(o);
                        r.GetType().InvokeMember(property, BindingFlags.SetProperty, null, r, new Object[] { val }, CultureInfo.CurrentCulture);
                    }
                    else if (Object.Equals(propType, typeof(Nullable<Double>)))
                    {
                        Double val = Convert.ToDouble(o);
                        r.GetType().InvokeMember(property, BindingFlags.SetProperty, null, r, new Object[] { val }, CultureInfo.CurrentCulture);
                    }
                    else if (Object.Equals(propType, typeof(Nullable<DateTime>)))
                    {
                        DateTime val = Convert.ToDateTime(o);
                        if (val == DateTime.MinValue)
                            o = null;
                        r.GetType().InvokeMember(property, BindingFlags.SetProperty, null, r, new Object[] { o }, CultureInfo.CurrentCulture);
                    }
                    else
                        r.GetType().InvokeMember(property, BindingFlags.SetProperty, null, r, new Object[] { o }, CultureInfo.CurrentCulture);
                }
            }
            catch (Exception ex)
            {
                // A conversion failure, such as a string that is not a number, throws before the
                // setter runs, so that column keeps its old value.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Creates a new Row from sensor data and update the given row.
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        internal static bool CreateNewRowFromSensor(PerceptionCommon.ISensor sensor, ref DB.SenPara r)
        {
            // Returns false and changes nothing when either argument is null. Otherwise each
            // column listed below is overwritten with a default; GroupIndex is the exception and
            // is set only when the sensor has a group.
            if (r == null || sensor == null)
                return false;

            r.Description = sensor.Name;
            r.SetSensorAndGenericType(sensor);
            r.Type = string.Empty;
            // The row starts as a plain voltage channel: volt units, a two-point scale through
            // (0,0) and (1,1) that maps each value to itself, and a range of 10.
            r.ElectrUnit = "V";
            r.EngUnit = "V";
            r.GageFactor = 0;
            r.BridgeFactor = 0;
            r.SADPara = 0;
            r.Excitation = 0;
            r.ScaleType = 0;
            r.P1X = 0.0F;
            r.P2X = 1.0F;
            r.P1Y = 0.0F;
            r.P2Y = 1.0F;
            r.Range = 10;
            r.ScaleData1 = String.Empty;
            r.ScaleData2 = String.Empty;
            r.ScaleData3 = String.Empty;
            r.ScaleData4 = String.Empty;
            r.ScaleData5 = String.Empty;
            Guid guid = Guid.NewGuid();
            // Guid.ToString() gives the 36-character hyphenated form, so TID takes its first 32
            // characters. The length check keeps Substring in range for shorter strings.
            r.TID = guid.ToString().Substring(0, guid.ToString().Length > 32 ? 32 : guid.ToString().Length);
            r.SNR = string.Empty;
            if (sensor.Group != null)
            {
                r.GroupIndex = sensor.Group.GroupIndex;
            }
            r.PositionIndex = 0;
            r.Comment = string.Empty;
            r.Store = String.Empty;
            // DateTime.MinValue on the sensor means no date and is stored as null.
            if (sensor.CalibrationDate != DateTime.MinValue)
            {
                r.CalDate = sensor.CalibrationDate;
            }
            else
            {
                r.CalDate = null;
            }
            if (sensor.CalibrationExpiration != DateTime.MinValue)
            {
                r.CalExpiration = sensor.CalibrationExpiration;
            }
            else
            {
                r.CalExpiration = null;
            }
            r.Descriptor = String.Empty;
            // The CAN defaults describe one 8-bit field: byte count 1, bit count 8 starting at bit
            // 0, scale 1 and offset 0.
            r.CAN_ID = 0;
            r.CAN_FrameFormat = 0;
            r.CAN_ByteOrder = 0;
            r.CAN_ByteCount = 1;
            r.CAN_RawValueFormat = 0;
            r.CAN_SigType = 0;
            r.CAN_StartBit = 0;
            r.CAN_BitCount = 8;
            r.CAN_ScaleFac = 1.0F;
            r.CAN_Offset = 0.0F;
            r.CAN_MinVal = 1.0F;
            r.CAN_MaxVal = 0.0F;
            r.CAN_ModeSig = 0;
            r.CAN_ModeByteOrder = 0;
            r.CAN_ModeMode = 0;
            r.CAN_ModeStartBit = 0;
            r.CAN_ModeBitCount = 8;
            r.ExcitationFrequency = 0.0F;
            r.SSIClockFrequency = 0;
            r.SSIResolution = 0;
            r.SSICoding = 0;
            r.Supply = 0;
            r.Resistance = 0;
            r.Wiring = 0;
            r.CAN_MaxRepTime = 1.0F;
            r.ActiveSupplyVoltage = 0;
            r.CounterIndexEnabled = 0;
            r.CounterIndexDivisor = 1;
            r.ExpectedShuntValue = 0.0F;
            r.PulsesPerRound = 0;
            r.GlitchFilter = 0;
            r.Polarity = 0;
            r.CAN_ActiveQueryEnabled = 0;
            r.CAN_ActiveQueryRate = 1.0F;
            r.MeasRangeMicroStrain = 0;
            r.ActiveSupply = 0;
            // New rows start as not unique, active and not modified.
            r.IsUnique = false;
            r.perc_NotActive = false;
            r.perc_Modified = 0;
            r.RangeMin = 0.0F;
            r.ExcitationType = 0;
            r.Barcode = String.Empty;

            return true;
        }

        /// <summary>
        /// Updates a sensor row from given changed Properties only, if the sensor exists in Db at the moment!
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="r"></param>
        /// <param name="changedProperties"></param>
        internal static void UpdateDBRowFromSensor(PerceptionCommon.ISensor sensor, ref DB.SenPara r, Dictionary<Object, Object> changedProperties)
        {
            // Does nothing for null arguments. changedProperties must not be null, because the
            // loop enumerates it directly.
            if (r == null || sensor == null)
                return;

            r.SetSensorAndGenericType(sensor);
            String propertyName = String.Empty;
            // Dispatches on the key's type. Linearization and setting keys only name what changed:
            // their dictionary values are ignored, and the current values are read back from the
            // sensor. Any other key is turned into a string with ToString, mapped to a column, and
            // its dictionary value is written there.
            foreach (KeyValuePair<Object, Object> entry in changedProperties)
            {
                if (entry.Key.GetType() == typeof(PerceptionCommon.SensorLinearizationType))
                {
                    // Rebuilds all linearization columns from the sensor, so several linearization
                    // keys repeat the same work. The encoded strings use the row's EngUnit as it
                    // stands at this point of the loop.
                    UpdateDBRowFromSensorLinearization(sensor, ref r);
                }
                else if (entry.Key.GetType() == typeof(PerceptionCommon.SensorSettingType))
                {
                    UpdateDBRowFromSensorSetting(sensor, ref r, (PerceptionCommon.SensorSettingType)entry.Key);
                }
                else
                {
                    // Example: the key "SerialNumber" maps to SNR and its value is written there.
                    // A key without a map entry is skipped without any report.
                    propertyName = SensorPropertyToDBColumn(entry.Key.ToString());
                    try
                    {
                        if (!String.IsNullOrEmpty(propertyName))
                        {
                            Type propType = null;
                            PropertyInfo prop = r.GetType().GetProperty(propertyName);
                            if (prop != null)
                            {
                                propType = prop.PropertyType;
                                Object o = entry.Value;
                                // Uses the same conversion rules as the generic write in
                                // UpdateDBRowFromSensorSetting: null becomes 0 for Int64 and
                                // Double columns, and null or DateTime.MinValue becomes a null
                                // date.
                                if (Object.Equals(propType, typeof(Nullable<Int64>)))
                                {
                                    Int64 val = Convert.ToInt64(o);
                                    r.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, r, new Object[] { val }, CultureInfo.CurrentCulture);
                                }
                                else if (Object.Equals(propType, typeof(Nullable<Double>)))
                                {
                                    Double val = Convert.ToDouble(o);
                                    r.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, r, new Object[] { val }, CultureInfo.CurrentCulture);
                                }
                                else if (Object.Equals(propType, typeof(Nullable<DateTime>)))
                                {
                                    DateTime val = Convert.ToDateTime(o);
                                    if (val == DateTime.MinValue)
                                        o = null;
                                    r.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, r, new Object[] { o }, CultureInfo.CurrentCulture);
                                }
                                else
                                    r.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, r, new Object[] { o }, CultureInfo.CurrentCulture);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed conversion or setter is passed on here, and the loop continues
                        // with the next entry.
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the Values from a sensor to the Database row.
        /// </summary>
        /// <param name="sensor">The sensor to update from</param>
        /// <param name="r">The database row to update</param>
        internal static void UpdateDBRowFromSensor(PerceptionCommon.ISensor sensor, ref DB.SenPara r)
        {
            // Does nothing for null arguments. The cast throws InvalidCastException when sensor is
            // an ISensor that is not a Sensor.
            if (r == null || sensor == null)
                return;

            Sensor sen = (Sensor)sensor;
            r.SetSensorAndGenericType(sensor);
            // Text fields are copied only when non-empty, so clearing a text on the sensor leaves
            // the row's earlier value. Dates, by contrast, are always written, with MinValue
            // becoming null.
            if (!String.IsNullOrEmpty(sensor.SerialNumber))
                r.SNR = sensor.SerialNumber;
            if (!String.IsNullOrEmpty(sensor.Name))
                r.Description = sensor.Name;
            if (!String.IsNullOrEmpty(sensor.Description))
                r.Descriptor = sensor.Description;
            if (!String.IsNullOrEmpty(sensor.CalibratorName))
                r.CalInitials = sensor.CalibratorName;
            if (!String.IsNullOrEmpty(sensor.Comment))
                r.Comment = sensor.Comment;
            if (!String.IsNullOrEmpty(sensor.StorageLocation))
                r.Store = sensor.StorageLocation;
            if (sensor.CalibrationDate != DateTime.MinValue)
                r.CalDate = sensor.CalibrationDate;
            else
                r.CalDate = null;
            if (sensor.CalibrationExpiration != DateTime.MinValue)
                r.CalExpiration = sensor.CalibrationExpiration;
            else
                r.CalExpiration = null;
            if (!String.IsNullOrEmpty(sensor.Manufacturer))
                r.Manufacturer = sensor.Manufacturer;
            if (!String.IsNullOrEmpty(sensor.Model))
                r.Type = sensor.Model;
            // Copied unconditionally. perc_NotActive is forced to false, so saving through this
            // method marks the row active.
            r.PositionIndex = sensor.PositionIndex;
            r.IsUnique = sensor.UniqueSensor;
            r.perc_NotActive = false;
            r.SensorImage = sen.SensorImageRaw;
            r.perc_Modified = (Int64)sen.Modified;
            Object temp;
            // A Range that is not a double becomes 0.0, and a RangeMin that is not a double
            // becomes -Range; for example, Range 10 with no RangeMin stores -10.
            sensor.GetSetting(PerceptionCommon.SensorSettingType.Range, out temp);
            r.Range = temp is double ? (double)temp : 0.0;
            sensor.GetSetting(PerceptionCommon.SensorSettingType.RangeMin, out temp);
            r.RangeMin = temp is double ? (double)temp : -r.Range;
            r.RMSRange = sen.RMSRange;
            // Setting values are cast straight to String, so a value of any other type throws.
            // Missing units fall back to "V" for the electrical unit and "" for the engineering
            // unit.
            sensor.GetSetting(PerceptionCommon.SensorSettingType.ChannelName, out temp);
            if (temp == null)
                r.ChannelName = null;
            else
                r.ChannelName = (String)temp;
            sensor.GetSetting(PerceptionCommon.SensorSettingType.ElectricalUnit, out temp);
            if (temp == null)
                r.ElectrUnit = "V";
            else
                r.ElectrUnit = (String)temp;
            sensor.GetSetting(PerceptionCommon.SensorSettingType.EngineeringUnit, out temp);
            if (temp == null)
                r.EngUnit = "";
            else
                r.EngUnit = (String)temp;
            if (!String.IsNullOrEmpty(sensor.Barcode))
                r.Barcode = sensor.Barcode;

            // Runs last because the N-point and polynomial encodings append r.EngUnit, which is
            // set above. For Gage scaling it may also rewrite Range and RangeMin with values read
            // from the same settings.
            UpdateDBRowFromSensorLinearization(sensor, ref r);
        }
    }
}
