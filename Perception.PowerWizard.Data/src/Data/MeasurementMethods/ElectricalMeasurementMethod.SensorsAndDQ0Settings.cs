/*
 * Holds the sensor, companion-channel and DQ0 (space-vector) settings for an electrical
 * measurement method. Static helpers give harmonic formula inputs their unit and a per-phase
 * colour, and the name lookups turn sensor and burden-resistor names into catalogue entries.
 * Companion-channel validation checks each voltage phase against its current channel and records
 * failures both as a reported problem and as a flag in ValidMUSettings. The DQ0 part tracks the
 * mechanical connectors that can give a reference angle. It hooks their change events and keeps
 * the selected connector's pole pairs and pulse offset in step with the speed method and channel.
 */
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// This class implements the base functionality for electrical sensors.
    /// </summary>
    internal abstract partial class ElectricalMeasurementMethod : MeasurementMethod, IPWElectricalMeasurementMethod, IMUSettingsElectrical, IMUUserSettingsElectrical, IMUCommonUserSettings, IMUSettings
    {
        /// <summary>
        /// Applies operation properties to the harmonic-analysis inputs. Each current or voltage
        /// gets its unit and a colour picked by its 1-based phase number and the list size, so a
        /// three-entry list uses phases 1, 2 and 3 of 3. A null list is skipped. The frequency
        /// input is always set.
        /// </summary>
        private static void UpdateOperationPropertiesHarmonicAnalysis(IPWElectricalConfigSetup config,
                                                                       IPWFormulaInput ha_rated_fund_frequency_alias,
                                                                       List<IPWFormulaInput> currents_ha,
                                                                       List<IPWFormulaInput> voltages_ha)
        {
            GenericFormulaHelper.SetOperationProperties(ha_rated_fund_frequency_alias, "Hz", true, PowerWizardColors.MIN_FUND_FREQUENCY, 1);
            if (currents_ha != null)
            {
                for (int i = 0; i < currents_ha.Count; i++)
                {
                    GenericFormulaHelper.SetOperationProperties(currents_ha[i], "A", true, PowerWizardColors.GetCurrentNPhase(i + 1, currents_ha.Count), 1);
                }
            }

            if (voltages_ha != null)
            {
                for (int i = 0; i < voltages_ha.Count; i++)
                {
                    GenericFormulaHelper.SetOperationProperties(voltages_ha[i], "V", true, PowerWizardColors.GetVoltageNPhase(i + 1, voltages_ha.Count), 1);
                }
            }
        }

        /// <summary>
        /// Does the same for harmonic-power inputs. The single summed inputs take the colour for
        /// phase 1 of 1. Each per-phase list is coloured by position and count. A null list leaves
        /// its inputs untouched.
        /// </summary>
        private static void UpdateOperationPropertiesHarmonicPower(IPWElectricalConfigSetup config,
                                                                   List<IPWFormulaInput> powers_fundamental_active,
                                                                   IPWFormulaInput power_fundamental,
                                                                   List<IPWFormulaInput> powers_harmonic_active,
                                                                   IPWFormulaInput power_harmonic,
                                                                   List<IPWFormulaInput> voltages_rms_harmonic,
                                                                   IPWFormulaInput voltage_harmonic_sum,
                                                                   List<IPWFormulaInput> currents_rms_harmonic,
                                                                   IPWFormulaInput current_harmonic_sum)
        {
            GenericFormulaHelper.SetOperationProperties(power_fundamental, "W", true, PowerWizardColors.GetActivePowerNPhase(1, 1), 1);
            GenericFormulaHelper.SetOperationProperties(power_harmonic, "W", true, PowerWizardColors.GetActivePowerNPhase(1, 1), 1);
            GenericFormulaHelper.SetOperationProperties(voltage_harmonic_sum, "V", true, PowerWizardColors.GetVoltageNPhase(1, 1), 1);
            GenericFormulaHelper.SetOperationProperties(current_harmonic_sum, "A", true, PowerWizardColors.GetCurrentNPhase(1, 1), 1);

            if (powers_fundamental_active != null)
            {
                for (int i = 0; i < powers_fundamental_active.Count; i++)
                {
                    GenericFormulaHelper.SetOperationProperties(powers_fundamental_active[i], "W", true, PowerWizardColors.GetActivePowerNPhase(i + 1, powers_fundamental_active.Count), 1);
                }
            }

            if (powers_harmonic_active != null)
            {
                for (int i = 0; i < powers_harmonic_active.Count; i++)
                {
                    GenericFormulaHelper.SetOperationProperties(powers_harmonic_active[i], "W", true, PowerWizardColors.GetActivePowerNPhase(i + 1, powers_harmonic_active.Count), 1);
                }
            }

            if (voltages_rms_harmonic != null)
            {
                for (int i = 0; i < voltages_rms_harmonic.Count; i++)
                {
                    GenericFormulaHelper.SetOperationProperties(voltages_rms_harmonic[i], "V", true, PowerWizardColors.GetVoltageNPhase(i + 1, voltages_rms_harmonic.Count), 1);
                }
            }

            if (currents_rms_harmonic != null)
            {
                for (int i = 0; i < currents_rms_harmonic.Count; i++)
                {
                    GenericFormulaHelper.SetOperationProperties(currents_rms_harmonic[i], "A", true, PowerWizardColors.GetCurrentNPhase(i + 1, currents_rms_harmonic.Count), 1);
                }
            }
        }

        /// <summary>
        /// The `as` cast gives null when this instance does not implement ISpaceVectorSettings, so
        /// callers must check for null.
        /// </summary>
        protected ISpaceVectorSettings SpaceVectorSettings => this as ISpaceVectorSettings;

        /// <summary>
        /// Any change to a channel's companion name revalidates the companion pairing, so a
        /// reported MissingCompanionChannels problem appears or clears straight away.
        /// </summary>
        private void OnCurrentVoltageChannelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWChannel.CompanionChannelName):
                    ValidateCompanionChannelsForMU();
                    break;
            }
        }

        /// <summary>
        /// Maps a free-text burden name to a catalogue entry by substring match, with or without a
        /// space after the prefix. The first match wins, so order matters. The "10" tests run
        /// before the bare "1" test because "HBR10" also contains "HBR1". For example, "HBR10
        /// board" returns the 10Ω entry and not the 1.0Ω one. Unknown names return null.
        /// </summary>
        private IBaseSensor GetBurdenResistorFromName(string burdenName)
        {
            if (burdenName.Contains("HBR0.1") || burdenName.Contains("HBR 0.1"))
                return BurdenResistors.Instance.GetBurdenResistorsByName("HBR 0.1Ω");
            if (burdenName.Contains("HBR0.5") || burdenName.Contains("HBR 0.5"))
                return BurdenResistors.Instance.GetBurdenResistorsByName("HBR 0.5Ω");
            if (burdenName.Contains("HBR10") || burdenName.Contains("HBR 10"))
                return BurdenResistors.Instance.GetBurdenResistorsByName("HBR 10Ω");
            if (burdenName.Contains("HBR1") || burdenName.Contains("HBR 1.0"))
                return BurdenResistors.Instance.GetBurdenResistorsByName("HBR 1.0Ω");
            if (burdenName.Contains("HBR2.5") || burdenName.Contains("HBR 2.5"))
                return BurdenResistors.Instance.GetBurdenResistorsByName("HBR 2.5Ω");
            if (burdenName.Contains("HBR25") || burdenName.Contains("HBR 25"))
                return BurdenResistors.Instance.GetBurdenResistorsByName("HBR 25Ω");

            return null;
        }

        /// <summary>
        /// Matches a sensor name by substring against fixed model names and returns the matching
        /// catalogue entry. A null or empty name, or a name with no match, returns null. The
        /// combined model name is tested before the shorter model name it contains, or the shorter
        /// test would catch it first.
        /// </summary>
        private IBaseSensor GetSensorFromName(string sensorName)
        {
            if (string.IsNullOrEmpty(sensorName)) return null;

            if (sensorName.Contains("DL2000ID"))
                return BELROFENSensors.Instance.GetBELROFENSensorByName("DL2000ID");
            if (sensorName.Contains("CTM1200ID-CD3000"))
                return BELROFENSensors.Instance.GetBELROFENSensorByName("CTM1200ID-CD3000");
            if (sensorName.Contains("CTM1200ID"))
                return BELROFENSensors.Instance.GetBELROFENSensorByName("CTM1200ID");
            if (sensorName.Contains("CTS200ID"))
                return BELROFENSensors.Instance.GetBELROFENSensorByName("CTS200ID");
            if (sensorName.Contains("CTS400ID"))
                return BELROFENSensors.Instance.GetBELROFENSensorByName("CTS400ID");
            if (sensorName.Contains("CTS50ID"))
                return BELROFENSensors.Instance.GetBELROFENSensorByName("CTS50ID");
            if (sensorName.Contains("CTS600ID"))
                return BELROFENSensors.Instance.GetBELROFENSensorByName("CTS600ID");

            return null;
        }

        /// <summary>
        /// Keeps a one-to-one mapping with the input. An unknown name adds a null entry instead of
        /// being dropped, so a result index still matches the name's index. A null list gives an
        /// empty result.
        /// </summary>
        private IReadOnlyList<IBaseSensor> GetSensorsFromNames(IReadOnlyList<string> sensorNames)
        {
            List<IBaseSensor> results = new List<IBaseSensor>();

            if (sensorNames == null) return results;

            foreach (string sn in sensorNames)
                results.Add(GetSensorFromName(sn));

            return results;
        }

        /// <summary>
        /// Works like GetSensorsFromNames but uses the burden-resistor lookup. Unmatched names keep
        /// their place as null entries.
        /// </summary>
        private IReadOnlyList<IBaseSensor> GetBurdenResistorsFromNames(IReadOnlyList<string> sensorNames)
        {
            List<IBaseSensor> results = new List<IBaseSensor>();

            if (sensorNames == null) return results;

            foreach (var sn in sensorNames)
                results.Add(GetBurdenResistorFromName(sn));

            return results;
        }

        /// <summary>
        /// Clears any earlier MissingCompanionChannels problem, then checks each voltage phase in
        /// order and stops at the first one that fails. The result is false whenever a phase fails.
        /// The problem is only reported when the MU settings optional formula is enabled, so
        /// without it a failure is silent apart from the return value and the RecorderNeeded flag.
        /// </summary>
        private bool ValidateCompanionChannelsForMU()
        {
            RemoveProblem(ProblemType.MissingCompanionChannels);

            if (ConfigSetup == null)
                return false;

            bool isCompanionChannelsChecked = true;
            if (!((IPWMeasurementMethod)this).OptionalFormulas.Contains(PWOptionalFormulas.MUSettings))
            {
                isCompanionChannelsChecked = false;
            }

            // One phase is checked per voltage channel, with phase numbers starting at 1.
            IReadOnlyList<IPWChannel> voltageChannels = ConfigSetup.GetChannels(PWChannelType.Voltage, true);

            for (int i = 0; i < voltageChannels.Count; i++)
            {
                if (!ValidatePhaseCompanionChannelsForMU(i + 1, out ProblemType? reason))
                {
                    if (isCompanionChannelsChecked)
                        ReportProblem(reason.Value);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Phase is 1-based. The result is true when the phase's recorder type needs no companion
        /// check, or when the voltage and current channels of that phase are correctly paired. On
        /// each failure, Reason is set to MissingCompanionChannels and RecorderNeeded is set in
        /// ValidMUSettings.
        /// </summary>
        public bool ValidatePhaseCompanionChannelsForMU(int Phase, out ProblemType? Reason)
        {
            Reason = null;

            if (ConfigSetup == null)
                return false;

            // Converts the 1-based phase into a list index, so phase 1 reads element 0.
            int index = Phase - 1;

            // Resets the issue with channels from MU menu
            ValidMUSettings &= ~MUErrors.RecorderNeeded;

            // Per-phase recorder types for the voltage signal. A phase beyond the list counts as a
            // missing companion.
            IReadOnlyList<RecorderType> mURecordersAllPhases = MURecorders[PWSignalType.Voltage];

            if (mURecordersAllPhases == null || index >= mURecordersAllPhases.Count)
            {
                Reason = ProblemType.MissingCompanionChannels;
                ValidMUSettings |= MUErrors.RecorderNeeded;
                return false;
            }

            // Only NONE and BipolarRecorder need a companion current channel. Any other recorder
            // type is accepted without looking at channels.
            if (mURecordersAllPhases[index] != RecorderType.NONE &&
                mURecordersAllPhases[index] != RecorderType.BipolarRecorder)
                return true;

            IReadOnlyList<IPWChannel> voltageChannels = ConfigSetup.GetChannels(PWChannelType.Voltage, true);
            IReadOnlyList<IPWChannel> currentChannels = ConfigSetup.GetChannels(PWChannelType.Current, true);

            // Pairing works by position, so the voltage and current channel lists must be the same
            // length before the same index can be compared in both.
            if (voltageChannels.Count != currentChannels.Count)
            {
                Reason = ProblemType.MissingCompanionChannels;
                ValidMUSettings |= MUErrors.RecorderNeeded;
                return false;
            }

            if (voltageChannels[index] == null ||
                currentChannels[index] == null)
            {
                Reason = ProblemType.MissingCompanionChannels;
                ValidMUSettings |= MUErrors.RecorderNeeded;
                return false;
            }

            // validate the companion channels
            if (MURecorders[PWSignalType.Voltage][index] == RecorderType.NONE)
            {
                // we need to find the companion channel. if the indexes are not contiguous, we have a problem
                if (voltageChannels[index].Index != currentChannels[index].Index + 3)
                {
                    // With no recorder, the voltage channel must sit exactly three places after
                    // its current channel. For example, a current at index 1 pairs only with a
                    // voltage at index 4.
                    Reason = ProblemType.MissingCompanionChannels;
                    ValidMUSettings |= MUErrors.RecorderNeeded;
                    return false;
                }
            }
            else if (MURecorders[PWSignalType.Voltage][index] == RecorderType.BipolarRecorder)
            {
                // we need to check the converter names
                if (voltageChannels[index].CompanionChannelName != currentChannels[index].Name ||
                    voltageChannels[index].Name != currentChannels[index].CompanionChannelName)
                {
                    // With a bipolar recorder, each channel must name the other as its companion.
                    // A one-sided link fails.
                    Reason = ProblemType.MissingCompanionChannels;
                    ValidMUSettings |= MUErrors.RecorderNeeded;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Like the other flag setters here, it returns early when the value is unchanged, so
        /// listeners get no repeated PropertyChanged events.
        /// </summary>
        protected bool CalculateCurrentAlpha
        {
            get => _calculateCurrentAlpha;
            set
            {
                if (_calculateCurrentAlpha == value) return;

                _calculateCurrentAlpha = value;
                NotifyPropertyChanged();
            }
        }


        protected bool CalculateCurrentBeta
        {
            get => _calculateCurrentBeta;
            set
            {
                if (_calculateCurrentBeta == value) return;

                _calculateCurrentBeta = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Changing either angle flag refreshes the list of other angle formulas before notifying,
        /// so listeners see the updated list.
        /// </summary>
        public bool CalculateCurrentAngle
        {
            get => _calculateCurrentAngle;
            set
            {
                if (_calculateCurrentAngle == value) return;
                _calculateCurrentAngle = value;
                UpdateOtherAngleFormulas();
                NotifyPropertyChanged();
            }
        }

        public bool CalculateVoltageAngle
        {
            get => _calculateVoltageAngle;
            set
            {
                if (_calculateVoltageAngle == value) return;

                _calculateVoltageAngle = value;
                UpdateOtherAngleFormulas();
                NotifyPropertyChanged();
            }
        }

        protected IDQ0Settings DQ0Settings => this as IDQ0Settings;
        protected bool IsInvalidSetup => _isInvalidSetup;
        protected InvalidDQ0SetupReason InvalidReferenceAngleReason => _invalidDq0SetupReason;

        /// <summary>
        /// A change of reference source triggers revalidation of the DQ0 setup before listeners are
        /// told.
        /// </summary>
        protected bool IsMechanicalReferenceAngle
        {
            get => _isMechanicalReferenceSignal;
            set
            {
                if (_isMechanicalReferenceSignal == value) return;

                _isMechanicalReferenceSignal = value;
                ValidateDQ0Settings();

                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// When a different connector is chosen, or when the new pole pairs or offset differ from
        /// the connector's speed method and first speed channel, those values are pushed into them.
        /// PropertyChanged fires only if one of these changed. Picking a connector when none was
        /// selected, with matching values, raises no event. A null value only clears the field.
        /// </summary>
        protected IMechanicalConnectorProperties SelectedMechanicalConnectorProperties
        {
            get => _selectedMechanicalConnectorProperties;
            set
            {
                bool changed = false;

                if (value != null && _selectedMechanicalConnectorProperties != null &&
                    _selectedMechanicalConnectorProperties.MechanicalConnector != value.MechanicalConnector)
                {
                    changed = true;
                }

                _selectedMechanicalConnectorProperties = value;

                if (_selectedMechanicalConnectorProperties != null)
                {
                    var measurementMethodDigitalSpeed = _selectedMechanicalConnectorProperties.MechanicalConnector
                                                                ?.MeasurementMethod as IPWMechanicalMeasurementMethodDigitalSpeed;
                    if (measurementMethodDigitalSpeed != null)
                    {
                        // Writing NrPolePairs raises the speed method's own change event.
                        // OnMechanicalConnectorPropertyChanged then finds the values equal and
                        // returns early, which stops the update from looping.
                        if (measurementMethodDigitalSpeed.NrPolePairs != _selectedMechanicalConnectorProperties.PolePairs)
                        {
                            measurementMethodDigitalSpeed.NrPolePairs = _selectedMechanicalConnectorProperties.PolePairs;
                            changed = true;
                        }

                        var speedChannels = (measurementMethodDigitalSpeed as IPWMeasurementMethod)?.ConfigSetup
                                                                                         ?.GetChannels(PWChannelType.DigitalSpeed);

                        if (speedChannels != null && speedChannels.Count > 0)
                        {
                            // Only the first digital speed channel of the connector's setup
                            // carries the reference-pulse offset.
                            var speedChannel = speedChannels[0] as IPWDigitalSpeedChannel;

                            if (speedChannel.ReferencePulseAngleOffset != _selectedMechanicalConnectorProperties?.OffsetAngle)
                            {
                                speedChannel.ReferencePulseAngleOffset = _selectedMechanicalConnectorProperties.OffsetAngle;
                                changed = true;
                            }
                        }
                    }
                }

                if (changed)
                    NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Returns the list reference read under _lock. The caller gets that same list and not a
        /// copy.
        /// </summary>
        protected IReadOnlyList<IMechanicalConnectorProperties> ValidMechanicalConnectors
        {
            get
            {

                lock (_lock)
                {
                    return _validMechanicalConnectors;
                }
            }
        }

        /// <summary>
        /// Two formulas are treated as equal when Name and GroupName match, not by reference. A
        /// swap between equal objects is stored but raises no event. A change between null and
        /// non-null always counts.
        /// </summary>
        protected IPWFormulaOperation SelectedOtherFormula
        {
            get => _selectedOtherFormula;
            set
            {
                bool changed = false;

                if (_selectedOtherFormula != null && value != null)
                {
                    if (!string.Equals(_selectedOtherFormula.Name, value.Name) ||
                        !string.Equals(_selectedOtherFormula.GroupName, value.GroupName))
                    {
                        changed = true;
                    }
                }

                if (_selectedOtherFormula == null && value != null || _selectedOtherFormula != null && value == null)
                    changed = true;

                _selectedOtherFormula = value;
                if (changed)
                    NotifyPropertyChanged();
            }
        }

        protected IReadOnlyList<IPWFormulaOperation> AllOtherAngleFormulas
        {
            get
            {
                lock (_lock)
                {
                    return _allOtherAngleFormulas;
                }
            }
        }


        protected bool AlignAxis
        {
            get => _alignAxis;
            set
            {
                if (_alignAxis == value) return;

                _alignAxis = value;
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// Each DQ0 compute flag revalidates the whole compute selection before notifying, so the
        /// validity state is current when listeners react.
        /// </summary>
        protected bool ComputeDQVoltages
        {
            get => _computeDqVoltages;
            set
            {
                if (_computeDqVoltages == value) return;

                _computeDqVoltages = value;
                ValidateDQ0ComputeSelection();
                NotifyPropertyChanged();
            }
        }

        protected bool ComputeDQCurrents
        {
            get => _computeDqCurrents;
            set
            {
                if (_computeDqCurrents == value) return;

                _computeDqCurrents = value;
                ValidateDQ0ComputeSelection();
                NotifyPropertyChanged();
            }
        }

        public bool ComputeZeroCurrents
        {
            get => _computeZeroCurrents;
            set
            {
                if (_computeZeroCurrents == value) return;

                _computeZeroCurrents = value;
                ValidateDQ0ComputeSelection();
                NotifyPropertyChanged();
            }
        }

        public bool ComputeZeroVoltages
        {
            get => _computeZeroVoltages;
            set
            {
                if (_computeZeroVoltages == value) return;

                _computeZeroVoltages = value;
                ValidateDQ0ComputeSelection();
                NotifyPropertyChanged();
            }
        }

        public bool ComputeMean
        {
            get => _computeMean;
            set
            {
                if (_computeMean == value) return;

                _computeMean = value;
                ValidateDQ0ComputeSelection();
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Rebuilds the set of candidate connectors. Handlers are unhooked from the old set before
        /// the list is replaced and hooked onto the new one afterwards. Without the unhook,
        /// connectors that stay in the set would get a second subscription and fire handlers twice.
        /// Unhooking after the replace would leave stale connectors still subscribed.
        /// </summary>
        private void CheckForMechanicalConnectors()
        {
            if (_allMechanicalConnectors != null)
            {
                foreach (var item in _allMechanicalConnectors)
                {
                    var methodPoint = item.MechConnector;
                    var channel = item.SpeedChannel;
                    (channel as INotifyPropertyChanged).UnhookPropertyChanged(OnSpeedChannelPropertyChanged);
                    (methodPoint?.MeasurementMethod as INotifyPropertyChanged).UnhookPropertyChanged(OnMechanicalConnectorPropertyChanged);
                }
            }

            // This call also overwrites _allMechanicalConnectors through the out parameter.
            var validMechConnectors = UpdateAndGetValidMechanicalConnectors(out _allMechanicalConnectors);

            if (_allMechanicalConnectors != null)
            {
                foreach (var item in _allMechanicalConnectors)
                {
                    var methodPoint = item.MechConnector;
                    var channel = item.SpeedChannel;
                    (channel as INotifyPropertyChanged).HookPropertyChanged(OnSpeedChannelPropertyChanged);
                    (methodPoint?.MeasurementMethod as INotifyPropertyChanged).HookPropertyChanged(OnMechanicalConnectorPropertyChanged);
                }
            }

            // Reconciles the selected connector with the new valid set.
            UpdateDQ0Properties(validMechConnectors);
        }

        /// <summary>
        /// Reacts only to pole-pair changes. If the changed method belongs to the selected
        /// connector and its pole pairs already match, nothing more happens. This early return ends
        /// the round trip started by the SelectedMechanicalConnectorProperties setter.
        /// </summary>
        private void OnMechanicalConnectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DQ0Settings == null)
                return;

            switch (e.PropertyName)
            {
                case nameof(IPWMechanicalMeasurementMethodDigitalSpeed.NrPolePairs):
                    {
                        var measurementMethod = (IPWMechanicalMeasurementMethodDigitalSpeed)sender;
                        var methodPoint = (measurementMethod as IPWMeasurementMethod).MeasurementPoint;
                        if (methodPoint == null)
                            return;

                        if (SelectedMechanicalConnectorProperties != null &&
                            SelectedMechanicalConnectorProperties.MechanicalConnector == methodPoint)
                        {
                            var mechMethodDigitalSpeed = methodPoint.MeasurementMethod as IPWMechanicalMeasurementMethodDigitalSpeed;
                            if (mechMethodDigitalSpeed != null)
                            {
                                if (SelectedMechanicalConnectorProperties.PolePairs == mechMethodDigitalSpeed.NrPolePairs)
                                    return;

                                SelectedMechanicalConnectorProperties.PolePairs = mechMethodDigitalSpeed.NrPolePairs;
                            }
                        }

                        // Any other pole-pair change can change which connectors are valid, so the
                        // valid set is rebuilt and the selection reconciled. The all-connectors
                        // list and its hooks stay as they are.
                        var validMechConnectors = UpdateAndGetValidMechanicalConnectors(out _);
                        UpdateDQ0Properties(validMechConnectors);
                    }
                    return;
            }
        }

        /// <summary>
        /// Follows the two speed-channel settings that matter for DQ0: whether a reference pulse is
        /// used, and its angle offset.
        /// </summary>
        private void OnSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // ReSharper disable once ConvertIfStatementToSwitchStatement
            if (DQ0Settings == null)
                return;

            switch (e.PropertyName)
            {
                case nameof(IPWDigitalSpeedChannel.UseReferencePulse):
                    {
                        var speedChannel = (IPWDigitalSpeedChannel)sender;
                        var methodPoint = speedChannel?.Setup?.MeasurementMethod?.MeasurementPoint;
                        if (methodPoint == null)
                            return;

                        if (SelectedMechanicalConnectorProperties != null &&
                            SelectedMechanicalConnectorProperties.MechanicalConnector == methodPoint &&
                            speedChannel.UseReferencePulse == false)
                        {
                            // The selected connector lost its reference pulse, so the selection is
                            // cleared by writing the field directly, with no event.
                            // UpdateDQ0Properties then picks a replacement if one is valid.
                            _selectedMechanicalConnectorProperties = null;
                        }

                        var validMechConnectors = UpdateAndGetValidMechanicalConnectors(out _);
                        UpdateDQ0Properties(validMechConnectors);
                    }
                    break;
                case nameof(IPWDigitalSpeedChannel.ReferencePulseAngleOffset):
                    {
                        var speedChannel = (IPWDigitalSpeedChannel)sender;
                        var methodPoint = speedChannel?.Setup?.MeasurementMethod?.MeasurementPoint;
                        if (methodPoint == null)
                            return;

                        if (SelectedMechanicalConnectorProperties != null &&
                            SelectedMechanicalConnectorProperties.MechanicalConnector == methodPoint)
                        {
                            // Matching offsets return early, which ends the round trip from the
                            // setter writing ReferencePulseAngleOffset.
                            if (SelectedMechanicalConnectorProperties.OffsetAngle == speedChannel.ReferencePulseAngleOffset)
                                return;

                            SelectedMechanicalConnectorProperties.OffsetAngle = speedChannel.ReferencePulseAngleOffset;
                        }

                        var validMechConnectors = UpdateAndGetValidMechanicalConnectors(out _);
                        UpdateDQ0Properties(validMechConnectors);
                    }
                    break;
            }
        }

        /// <summary>
        /// Makes the DQ0 selection agree with the valid connector list and then revalidates the DQ0
        /// settings. A selection no longer in the list is dropped. A remaining selection has its
        /// values refreshed. When nothing is selected, the first valid connector is chosen. Fields
        /// are written directly, so this raises no PropertyChanged for the selection.
        /// </summary>
        private void UpdateDQ0Properties(List<(IPWMeasurementPoint MechConnector, IPWDigitalSpeedChannel SpeedChannel)> validMechConnectors)
        {
            if (DQ0Settings == null)
                return;

            if (DQ0Settings.SelectedMechanicalConnectorProperties != null)
            {
                var tupleInfo = validMechConnectors.Where(c => c.MechConnector == DQ0Settings.SelectedMechanicalConnectorProperties.MechanicalConnector).FirstOrDefault();
                // FirstOrDefault on a value tuple gives a tuple with null members when nothing
                // matches, so a null MechConnector means the selected connector is no longer
                // valid.
                if (tupleInfo.MechConnector == null)
                {
                    _selectedMechanicalConnectorProperties = null;
                }
                else
                {
                    _selectedMechanicalConnectorProperties.PolePairs = (tupleInfo.MechConnector.MeasurementMethod as IPWMechanicalMeasurementMethodDigitalSpeed).NrPolePairs;
                    // The offset falls back to 0 when the matched entry has no speed channel.
                    _selectedMechanicalConnectorProperties.OffsetAngle = tupleInfo.SpeedChannel?.ReferencePulseAngleOffset ?? 0;
                }
            }

            // This is checked again after the block above, so a selection that was just dropped is
            // replaced in the same call.
            if (DQ0Settings.SelectedMechanicalConnectorProperties == null)
            {
                if (validMechConnectors != null && validMechConnectors.Count > 0)
                {
                    IMechanicalConnectorProperties newProperties = new MechanicalConnectorProperties();
                    var tupleInfo = validMechConnectors.FirstOrDefault();

                    newProperties.MechanicalConnector = tupleInfo.MechConnector;
                    // Defaults to 1 pole pair when the connector's method is not a digital-speed
                    // method. For example, if the first valid connector's method is of another
                    // type, the new selection gets PolePairs = 1.
                    newProperties.PolePairs = (tupleInfo.MechConnector.MeasurementMethod as IPWMechanicalMeasurementMethodDigitalSpeed)?.NrPolePairs ?? 1;

                    newProperties.OffsetAngle = tupleInfo.SpeedChannel.ReferencePulseAngleOffset;

                    _selectedMechanicalConnectorProperties = newProperties;
                }
            }

            // Runs after every reconcile so the validity state matches the selection that was just
            // set or cleared.
            ValidateDQ0Settings();
        }
    }
}
