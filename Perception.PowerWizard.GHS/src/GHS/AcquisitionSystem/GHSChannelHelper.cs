/*
 * Filters sensor-database entries and capability value lists for PowerWizard channels on GHS
 * hardware. GetAvailableSensors walks a capability's drop-list entries and keeps each enabled name
 * that some database resolves to a sensor passing the requirement, database and channel-type
 * checks. The channel-type check dispatches on the sensor's runtime type to voltage, current or
 * frequency rules. GetAvailableValuesFromCapabilities turns a numeric or floating-point capability
 * list into a list of distinct enabled values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Perception.PowerWizard.Interfaces;
using Perception.Interfaces;
using Perception.Core;
using Perception.Core.Diagnostics;
using PerceptionCommon;
using System.Linq;
using Perception.SensorManagement;
using Perception.ILO.Engine;
using Perception.Common;
using System.Data;
using static Perception.SensorManagement.VoltageSensor;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    internal static class GHSChannelHelper
    {
        internal const string SENSOR_SUFFIX = "_eDrive";

        /// <summary>
        /// Returns null when there is no SensorManager instance. It returns an empty list for
        /// capabilities that are not drop-lists or lists, or that lack either item array.
        /// </summary>
        internal static List<Tuple<string, string>> GetAvailableSensors(Capabilities caps, PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            var sensorMan = SensorManager.Instance;
            if(sensorMan == null)
            {
                return null;
            }
            List<Tuple<string, string>> result = new List<Tuple<string, string>>();
            if (caps.EntryType == CtrlEntryType.ctrlEntryDropList || caps.EntryType == CtrlEntryType.ctrlEntryDropListEditable || caps.EntryType == CtrlEntryType.ctrlEntryList)
            {
                if(caps.ValueListItems != null && caps.ValueListItemsEnabled != null)
                {
                    List<string> usedSensors = new List<string>();

                    // ValueListItems and ValueListItemsEnabled are read as parallel arrays, so
                    // index i in one pairs with index i in the other.
                    int low1 = caps.ValueListItems.GetLowerBound(0);
                    int high1 = caps.ValueListItems.GetUpperBound(0);

                    for(int i = low1; i <= high1; i++)
                    {
                        string proposedUniqueName = caps.ValueListItems.GetValue(i) as string;
                        CtrlEntryEnabled enabled = (CtrlEntryEnabled)caps.ValueListItemsEnabled.GetValue(i);
                        if(string.IsNullOrEmpty(proposedUniqueName) == false && enabled != CtrlEntryEnabled.ctrlEntryDisabled)
                        {
                            string groupName = string.Empty;
                            bool sensorsOnly = false;
                            // The "UserSensorDBSensorsOnly" setting is read again for each entry.
                            // Any failure to read or cast it leaves the value false, which lets
                            // sensors from read-only databases through.
                            var provider = ProgramProvider.Program;
                            if (provider != null)
                            {
                                try
                                {
                                    sensorsOnly = (bool)((ISettings)provider).Settings["UserSensorDBSensorsOnly"];
                                }
                                catch
                                {
                                }
                            }
                            if (IsValidSensor(sensorMan, usedSensors, proposedUniqueName, sensorsOnly, sensorRequirement, out groupName, channelType))
                            {
                                // Inserting at index 0 returns the accepted sensors in reverse
                                // order of the capability list. For example, items A, B, C give C,
                                // B, A.
                                result.Insert(0, new Tuple<string, string>(proposedUniqueName, groupName));
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks the sensor databases in collection order. The first database holding a sensor
        /// that is not in error and that passes the requirement and read-only filters decides the
        /// result, and the loop stops there. A sensor that no database accepts gives false with an
        /// empty group name.
        /// </summary>
        private static bool IsValidSensor(SensorManager sensorManager, List<string> usedSensors, string sensorName, bool userSensorDBSensorsOnly, PWSensorRequirementType sensorRequirement, out string strGroupName, PWChannelType channelType)
        {
            ISensor des = null;
            bool result = false;
            strGroupName = string.Empty;
            foreach (ISensorDatabase database in sensorManager.DatabaseCollections)
            {
                des = database.GetSensorByUniqueName(sensorName);
                if (des != null && (des.Status & SensorStatus.ssInError) != SensorStatus.ssInError)
                {
                    // A non-unique sensor passes this test on its own but then needs the
                    // SensorsOnly bits below. A unique sensor must have the SensorsAndHardware
                    // bits here but passes the next test on its own.
                    if ((sensorRequirement & PWSensorRequirementType.SensorsAndHardware) == PWSensorRequirementType.SensorsAndHardware || des.UniqueSensor == false)
                    {
                        if ((sensorRequirement & PWSensorRequirementType.SensorsOnly) == PWSensorRequirementType.SensorsOnly || des.UniqueSensor == true)
                        {
                            if (!userSensorDBSensorsOnly || !database.ReadOnly)
                            {
                                if (!des.UniqueSensor || !usedSensors.Contains(sensorName))
                                {
                                    result = ValidateSensor(des, channelType);
                                }

                                // The group name is set even when the channel-type check failed,
                                // because the deciding database has already been found.
                                strGroupName = des.Group != null ? des.Group.UniqueName : String.Empty;

                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns values in list order, skipping disabled entries and repeats. For example, items
        /// 10, 20, 10 give [10, 20].
        /// </summary>
        internal static List<double> GetAvailableValuesFromCapabilities(Capabilities caps)
        {
            List<double> result = new List<double>();

            if (caps.EntryType == CtrlEntryType.ctrlEntryDropList || caps.EntryType == CtrlEntryType.ctrlEntryDropListEditable || caps.EntryType == CtrlEntryType.ctrlEntryList)
            {
                if (caps.ValueListItems != null && caps.ValueListItemsEnabled != null)
                {
                    int low1 = caps.ValueListItems.GetLowerBound(0);
                    int high1 = caps.ValueListItems.GetUpperBound(0);

                    for (int i = low1; i <= high1; i++)
                    {
                        // Setting types other than numeric or float leave the item as NaN. Because
                        // List.Contains treats NaN as equal to NaN, at most one NaN ends up in the
                        // result.
                        double listitem = double.NaN;
                        if (caps.SettingsType == CtrlSettingType.ctrlSettingTypeNumeric)
                        {
                            // Numeric list items are unboxed as int before widening to double.
                            // Float items are unboxed as double directly.
                            int listitemInt = (int)caps.ValueListItems.GetValue(i);
                            listitem = listitemInt;
                        }
                        if (caps.SettingsType == CtrlSettingType.ctrlSettingTypeFloat)
                            listitem = (double)caps.ValueListItems.GetValue(i);

                        CtrlEntryEnabled enabled = (CtrlEntryEnabled)caps.ValueListItemsEnabled.GetValue(i);
                        if (enabled != CtrlEntryEnabled.ctrlEntryDisabled && !result.Contains(listitem))
                        {
                            result.Add(listitem);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The sensor's runtime type selects the rule set, with voltage tried before current and
        /// frequency. Any other sensor type is rejected.
        /// </summary>
        private static bool ValidateSensor(ISensor sensor, PWChannelType channelType)
        {
            var voltageSensor = sensor as VoltageSensor;
            if (voltageSensor != null)
            {
                return ValidateSensor_ElectricalType(voltageSensor, channelType);
            }
            CurrentSensor currentSensor = sensor as CurrentSensor;
            if (currentSensor != null)
            {
                return ValidateSensor_ElectricalType(currentSensor, channelType);
            }
            var frequencySensor = sensor as FrequencySensor;
            if (frequencySensor != null)
            {
                return ValidateSensor_MechanicalType(frequencySensor, channelType);
            }
            return false;
        }

        /// <summary>
        /// A current sensor is accepted only for analog output channels. Every other channel type
        /// except Undefined is logged as a warning and rejected.
        /// </summary>
        private static bool ValidateSensor_ElectricalType(CurrentSensor currentSensor, PWChannelType channelType)
        {
            if (currentSensor == null)
                return false;

            switch (channelType)
            {
                case PWChannelType.Undefined: //There's no channel yet that is undefined.
                    return false;
                case PWChannelType.AnalogOutputChannel:
                    return true;
                case PWChannelType.AnalogInputChannel:
                    //for resistor channels, the receiving part is not used, therefore nothing has to be described.
                    //because of this, in the AnalogInChannel retrieval, the sensors are all examined in the 2 various
                    //ways, once for the pickup and once for the resistor. Because of this, null should never be returned
                    //here.
                case PWChannelType.CANBus:
                case PWChannelType.CANCalibrate:
                case PWChannelType.VirtualChannel:
                default:
                    DiagnosticsLogger.LogWarning(String.Format("Use of incorrect function ValidateSensor_ElectricalType(current) for use with channeltype {0}", channelType));
                    return false;
            }
        }

        private static bool ValidateSensor_ElectricalType(VoltageSensor voltageSensor, PWChannelType channelType)
        {
            if (voltageSensor == null)
                return false;

             switch (channelType)
            {
                case PWChannelType.Undefined: //There's no channel yet that is undefined.
                    return false;
                case PWChannelType.AnalogOutputChannel:
                    // For analog outputs, a voltage sensor must be the voltage-generator subtype.
                    return (voltageSensor.VoltageSensorSubType == VoltageSensor.VoltageSensorType.VoltageGenerator);
                case PWChannelType.AnalogInputChannel:
                    {
                        bool isVoltageSensor = (voltageSensor.VoltageSensorSubType == VoltageSensor.VoltageSensorType.Resistor) ||
                            (voltageSensor.VoltageSensorSubType == VoltageSensor.VoltageSensorType.Potentiometer) ||
                            (voltageSensor.VoltageSensorSubType == VoltageSensor.VoltageSensorType.Thermocouple) ||
                            (voltageSensor.VoltageSensorSubType == VoltageSensor.VoltageSensorType.ThermocoupleSimulator);
                        return isVoltageSensor;
                        //isVoltageSensor can return false, because switching sensors can never be recognized as voltage sensors. They can only
                        //be recognized as combination sensors. Since this is working area is specialized for power testing this functionality
                        //has not been added in that sense.
                    }
                case PWChannelType.ACFunctionGenerator:
                    {
                        object acVoltageSensor = null;
                        // The unit is read from a setting whose type combines the AC real-voltage
                        // value with the secret flag. Anything that is not a string counts as no
                        // unit and is rejected.
                        voltageSensor.GetSetting((SensorSettingType)(SensorSettingType.ssPIDCFunctionGeneratorRealVoltageACEnum | SensorSettingType.SensorSettingSecret), out acVoltageSensor);
                        string sensorUnits = string.Empty;
                        if (acVoltageSensor is string)
                        {
                            sensorUnits = (string)acVoltageSensor;
                        }
                        // The comparison is lower-cased and checks only the ending, so "V", "mV"
                        // and "kV" all pass while an empty unit does not.
                        return (!string.IsNullOrEmpty(sensorUnits) && sensorUnits.ToLower().EndsWith("v"));
                    }
                case PWChannelType.Torque:
                    {
                        object torqueSensor = null;
                        voltageSensor.GetSetting(SensorSettingType.ssPIDCFunctionGeneratorRealVoltageUnit, out torqueSensor);
                        string sensorUnits = string.Empty;
                        if (torqueSensor is string)
                        {
                            sensorUnits = (string)torqueSensor;
                        }
                        // The torque unit must end in "nm" in any case, so "Nm" and "kNm" pass.
                        return (!string.IsNullOrEmpty(sensorUnits) && sensorUnits.ToLower().EndsWith("nm"));

                    }
                case PWChannelType.Voltage:
                case PWChannelType.DigitalOutputChannel:
                case PWChannelType.CommErrorsChannel:
                case PWChannelType.CANBus:
                default:
                    // Any channel type not handled above is logged as a warning and rejected.
                    DiagnosticsLogger.LogWarning(String.Format("Use of incorrect function ValidateSensor_ElectricalType(voltage) for use with channeltype {0}", channelType));
                    return false;
            }
        }

        private static bool ValidateSensor_MechanicalType(FrequencySensor frequencySensor, PWChannelType channelType)
        {
            if (frequencySensor == null)
                return false;

            // The mode is read from the sensor before the switch, even for channel types that then
            // reject it.
            CtrlTimerCounterMode mode = GetTimerCounterModeFromSensor(frequencySensor);
            switch (channelType)
            {
                case PWChannelType.Undefined: //There's no channel yet that is undefined.
                    return false;
                case PWChannelType.TimerCounter:
                    // A timer/counter channel accepts any of the three generator-emulation modes,
                    // while RPM below accepts only frequency emulation.
                    return ((mode == CtrlTimerCounterMode.EmulateFrequencyGenerator) ||
                            (mode == CtrlTimerCounterMode.EmulateAngularFrequencyGenerator) ||
                            (mode == CtrlTimerCounterMode.EmulatePeriodGenerator));
                case PWChannelType.RPM:
                    return (mode == CtrlTimerCounterMode.EmulateFrequencyGenerator);
                default:
                    DiagnosticsLogger.LogWarning(String.Format("Use of incorrect function ValidateSensor_MechanicalType for use with channeltype {0}", channelType));
                    return false;

            }
        }

        /// <summary>
        /// Falls back to EmulateFrequencyGenerator when the sensor is null, or when its integer
        /// setting cannot be unboxed to the mode enum.
        /// </summary>
        private static CtrlTimerCounterMode GetTimerCounterModeFromSensor(FrequencySensor frequencySensor)
        {
            CtrlTimerCounterMode result = CtrlTimerCounterMode.EmulateFrequencyGenerator;

            if (frequencySensor == null)
                return result;

            object setting = null;
            frequencySensor.GetSetting(SensorSettingType.ssInteger1, out setting);
            try
            {
                // Unboxing throws if the setting is null or boxed as an unrelated type. The
                // exception is reported and the default mode is kept.
                result = (CtrlTimerCounterMode)setting;
            }
            catch(Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
            return result;
        }
    }
}
