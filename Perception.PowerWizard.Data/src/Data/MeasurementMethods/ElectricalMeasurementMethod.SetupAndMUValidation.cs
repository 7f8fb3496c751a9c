/*
 * Covers the electrical measurement method's clean-up of real-time formula references, its hooks
 * on current and voltage channels, and its measurement-uncertainty (MU) setup checks.
 * UpdateSensors rebuilds Sensors, SensorsNames and the per-phase CT calibration times and then
 * runs ValidateSensorsForMU. UpdateRecorder rebuilds the per-phase recorder lists and then runs
 * ValidateMURecorders. Each validator first removes its own problems and clears its MUErrors bits,
 * then sets them again phase by phase; problems are reported only when the CBSensorData optional
 * formula is on, but the error bits are set either way. CreatePowerMUDataProviders turns the
 * cached fundamental, active-power and angle formulas into a relative and an absolute MU provider,
 * chosen by averaging mode.
 */
#region Using Statemens

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;

#endregion Using Statemens

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Defines the <see>
    ///         <cref>ElectricalMeasurementMethod</cref>
    ///     </see>
    /// </summary>
    internal abstract partial class ElectricalMeasurementMethod : MeasurementMethod,
        IPWElectricalMeasurementMethod, IMUSettingsElectrical, IMUUserSettingsElectrical, IMUCommonUserSettings, IMUSettings
    {
        #region Methods

        /// <summary>
        /// The CleanupRTFDBFormulas
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            // Drops every cached formula reference. The intermediates are disposed and then
            // cleared, the other lists are only cleared, and single formulas are set to null. Each
            // list that exists keeps its instance but ends empty, and a list that was never
            // created stays null. Once this has run, CreatePowerMUDataProviders returns an empty
            // list, because the fundamental, active-power and angle lists are now empty.
            _intermediates?.Dispose();
            _intermediates?.Clear();
            _currents_rms?.Clear();
            _currents_mean?.Clear();
            _current_Sum_Squares = null;
            _currents_sum = null;

            _voltages_rms?.Clear();
            _voltages_mean?.Clear();
            _voltages_sum = null;

            _powers_instant?.Clear();
            _powers_instant_sum = null;
            _powers_active?.Clear();
            _powers_active_sum = null;
            _powers_apparent?.Clear();
            _powers_apparent_sum = null;
            _powers_reactive?.Clear();
            _powers_reactive_sum = null;
            _lambdas?.Clear();

            _min_fund_frequency_alias = null;
            _cos_phi_funds?.Clear();
            _phi_funds?.Clear();
            _angles_to_u1?.Clear();

            _min_fundrms_frequency_alias = null;
            _currents_fund?.Clear();
            _currents_fund_sum = null;
            _voltages_fund?.Clear();
            _voltages_fund_sum = null;

            _i_alpha = null;
            _i_beta = null;
            _y_electr_i = null;
            _y_electr_u = null;

            _ha_rated_fund_frequency_alias = null;
            _currents_ha?.Clear();
            _voltages_ha?.Clear();

            _currents_rms_mean?.Clear();
            _currents_mean_mean?.Clear();
            _currents_sum_mean = null;

            _voltages_rms_mean?.Clear();
            _voltages_mean_mean?.Clear();
            _voltages_sum_mean = null;

            _powers_active_mean?.Clear();
            _powers_active_sum_mean = null;
            _powers_active_stddev?.Clear();
            _powers_active_sum_stddev = null;
            _powers_apparent_mean?.Clear();
            _powers_apparent_sum_mean = null;
            _powers_reactive_mean?.Clear();
            _powers_reactive_sum_mean = null;
            _lambdas_mean?.Clear();

            _cos_phi_funds_mean?.Clear();
            _phi_funds_mean?.Clear();
            _angles_to_u1_mean?.Clear();

            _currents_fund_mean?.Clear();
            _currents_fund_sum_mean = null;
            _voltages_fund_mean?.Clear();
            _voltages_fund_sum_mean = null;

            _powers_active_fluctuation_mean?.Clear();
            _powers_active_fluctuation_sum_mean = null;
            _powers_active_fluctuation_stddev?.Clear();
            _powers_active_fluctuation_sum_stddev = null;

            _powers_fundamental_active?.Clear();
            _powers_harmonic_active?.Clear();
            _power_fundamental = null;
            _power_harmonic = null;

            _voltages_rms_harmonic?.Clear();
            _currents_rms_harmonic?.Clear();
            _voltage_harmonic_sum = null;
            _current_harmonic_sum = null;

            _y_mech_npp = null;

            _i_direct = null;
            _i_quadrature = null;
            _i_zero = null;
            _u_direct = null;
            _u_quadrature = null;
            _u_zero = null;

            _i_direct_mean = null;
            _i_quadrature_mean = null;
            _i_zero_mean = null;
            _u_direct_mean = null;
            _u_quadrature_mean = null;
            _u_zero_mean = null;

            // The cycle frequency formula is cleared as well. It is the last input that
            // CreatePowerMUDataProviders passes to each relative provider.
            _cycleFreq = null;
        }

        /// <inheritdoc />
        protected override void SetupChannels(IPWConfigSetup configSetup)
        {
            // The base runs first. The handlers are then removed from the channels of the previous
            // call before the lists are replaced, so a channel that was dropped from the setup no
            // longer calls OnCurrentVoltageChannelChanged, and repeated setups don't stack
            // handlers on the same channel.
            base.SetupChannels(configSetup);
            if (_currentChannels != null)
            {
                foreach (var c in _currentChannels)
                {
                    (c as INotifyPropertyChanged).UnhookPropertyChanged(OnCurrentVoltageChannelChanged);
                }
            }
            if (_voltageChannels != null)
            {
                foreach (var v in _voltageChannels)
                {
                    (v as INotifyPropertyChanged).UnhookPropertyChanged(OnCurrentVoltageChannelChanged);
                }
            }

            // With no setup the old channel lists stay in the fields but no handlers remain on
            // them, so a later call only unhooks them again.
            if (configSetup == null)
            {
                return;
            }
            // The current and voltage channels are fetched from the ConfigSetup property and the
            // handler is hooked on each one, so any later change to these channels reaches
            // OnCurrentVoltageChannelChanged.
            _currentChannels = ConfigSetup.GetChannels(PWChannelType.Current, true);
            _voltageChannels = ConfigSetup.GetChannels(PWChannelType.Voltage, true);
            if (_currentChannels != null)
            {
                foreach (var c in _currentChannels)
                {
                    (c as INotifyPropertyChanged).HookPropertyChanged(OnCurrentVoltageChannelChanged);
                }
            }
            if (_voltageChannels != null)
            {
                foreach (var v in _voltageChannels)
                {
                    (v as INotifyPropertyChanged).HookPropertyChanged(OnCurrentVoltageChannelChanged);
                }
            }

            // Angle formulas that depend on these channels are rebuilt only for a valid setup.
            if (configSetup.Valid)
            {
                UpdateOtherAngleFormulas();
            }
        }

        /// <summary>
        /// The UpdateOperationPropertiesRTFDB
        /// </summary>
        protected override void UpdateOperationPropertiesRTFDB()
        {
            // Hands each group of cached formulas to its updater in turn: power, phi and cos phi,
            // fundamental RMS, space vector, harmonic analysis, harmonic power and DQ0. The base
            // update runs last. The setup is passed as the electrical interface and is null if it
            // is not one.
            UpdateOperationPropertiesPower(ConfigSetup as IPWElectricalConfigSetup,
                _currents_rms, _currents_mean, _current_Sum_Squares, _currents_sum, _voltages_rms, _voltages_mean, _voltages_sum, _powers_instant, _powers_instant_sum, _powers_active, _powers_active_sum, _powers_apparent,
                _powers_apparent_sum, _powers_reactive, _powers_reactive_sum, _lambdas, _currents_rms_mean, _currents_mean_mean, _currents_sum_mean, _voltages_rms_mean, _voltages_mean_mean, _voltages_sum_mean,
                _powers_active_mean, _powers_active_sum_mean, _powers_active_stddev, _powers_active_sum_stddev, _powers_apparent_mean, _powers_apparent_sum_mean, _powers_reactive_mean, _powers_reactive_sum_mean,
                _lambdas_mean, _powers_active_fluctuation_mean, _powers_active_fluctuation_sum_mean, _powers_active_fluctuation_stddev, _powers_active_fluctuation_sum_stddev, _store_p);

            UpdateOperationPropertiesPhiCosPhi(ConfigSetup as IPWElectricalConfigSetup,
                _min_fund_frequency_alias, _cos_phi_funds, _phi_funds, _angles_to_u1,
                _cos_phi_funds_mean, _phi_funds_mean, _angles_to_u1_mean);

            UpdateOperationPropertiesFundamentalRMS(ConfigSetup as IPWElectricalConfigSetup,
                _min_fundrms_frequency_alias, _currents_fund, _currents_fund_sum, _voltages_fund, _voltages_fund_sum,
                _currents_fund_mean, _currents_fund_sum_mean, _voltages_fund_mean, _voltages_fund_sum_mean);

            UpdateOperationPropertiesSpaceVector(ConfigSetup as IPWElectricalConfigSetup,
                _i_alpha, _i_beta, _y_electr_i, _y_electr_u);

            UpdateOperationPropertiesHarmonicAnalysis(ConfigSetup as IPWElectricalConfigSetup,
                _ha_rated_fund_frequency_alias, _currents_ha, _voltages_ha);

            UpdateOperationPropertiesHarmonicPower(ConfigSetup as IPWElectricalConfigSetup,
                _powers_fundamental_active, _power_fundamental, _powers_harmonic_active, _power_harmonic,
                _voltages_rms_harmonic, _voltage_harmonic_sum, _currents_rms_harmonic, _current_harmonic_sum);

            UpdateOperationPropertiesDQ0(
                _y_mech_npp, _i_direct, _i_quadrature, _i_zero, _u_direct, _u_quadrature, _u_zero,
                _i_direct_mean, _i_quadrature_mean, _i_zero_mean, _u_direct_mean, _u_quadrature_mean, _u_zero_mean);

            base.UpdateOperationPropertiesRTFDB();
        }

        /// <inheritdoc />
        protected override void UpdateSensors(PWSignalType SignalType = PWSignalType.None)
        {
            // With no setup, sensors and their names are cleared and every CT calibration time
            // becomes NaN while the count stays the same. For example, [0.5, 0.7, 0.6] becomes
            // [NaN, NaN, NaN]. The validation called next then removes its problems and returns
            // false.
            if (ConfigSetup == null)
            {
                Sensors = null;
                SensorsNames = null;
                //Sensor reset //CT calibration time also delete data
                List<double> NewCTCalTimes = new List<double>(m_CTCalibrationTime.Count);
                for (int i = 0; i < m_CTCalibrationTime.Count; i++)
                {
                    NewCTCalTimes.Add(double.NaN);
                }
                m_CTCalibrationTime.Dispose();
                m_CTCalibrationTime = NewCTCalTimes;

                ValidateSensorsForMU();
                return;
            }
            var ConfigSetupElectric = ConfigSetup as IPWElectricalConfigSetup;
            // A setup that is not electrical leaves sensors, names and calibration times as they
            // were and skips validation.
            if (ConfigSetupElectric == null)
            {
                return;
            }
            // Sensors holds only a Current entry, while SensorsNames gets both Current and
            // Voltage. Burden resistors are taken from the same current sensor names.
            Sensors = new Dictionary<PWSignalType, IReadOnlyList<IBaseSensor>>
            {
                { PWSignalType.Current, GetSensorsFromNames(ConfigSetupElectric.CurrentSensors) }
            };

            BurdenResistorsMU = GetBurdenResistorsFromNames(ConfigSetupElectric.CurrentSensors);

            // The previous names are kept so the calibration time of each phase can be carried
            // over only where its current sensor stayed the same.
            IReadOnlyDictionary<PWSignalType, IReadOnlyList<string>> OldSensorsNames = SensorsNames;
            SensorsNames = new Dictionary<PWSignalType, IReadOnlyList<string>>
            {
                { PWSignalType.Current, ConfigSetupElectric.CurrentSensors },
                { PWSignalType.Voltage, ConfigSetupElectric.VoltageSensors }
            };

            //CT Calibration equals to CT time
            if (SignalType == PWSignalType.Current || SignalType == PWSignalType.None)
            {
                // This runs only for Current or None; a voltage-only update keeps every
                // calibration time. The new list always has the same count as the old one, and
                // each entry is carried over or replaced by NaN.
                List<double> NewCTCalTimes = new List<double>(m_CTCalibrationTime.Count);
                for (int i = 0; i < m_CTCalibrationTime.Count; i++)
                {
                    //First ever
                    if (OldSensorsNames == null && SensorsNames != null)
                    {
                        NewCTCalTimes.Add(m_CTCalibrationTime[i]);
                    }
                    else
                    {
                        //Different sensor
                        if (OldSensorsNames == null || SensorsNames == null ||
                            !OldSensorsNames.TryGetValue(PWSignalType.Current, out var OldListCT) ||
                            !SensorsNames.TryGetValue(PWSignalType.Current, out var New) || OldListCT.Count == 0 || New.Count == 0
                            || OldListCT.Count <= i || New.Count <= i || OldListCT[i] != New[i])
                        {
                            NewCTCalTimes.Add(double.NaN);
                            m_ShareCalibrationTime = false;
                        }
                        //Same sensor
                        else
                        {
                            NewCTCalTimes.Add(m_CTCalibrationTime[i]);
                        }
                    }
                }
                m_CTCalibrationTime.Dispose();
                m_CTCalibrationTime = NewCTCalTimes;
            }

            // Sensor checks run on every path that reaches here, including a Voltage-only update.
            ValidateSensorsForMU();
        }

        /// <summary>
        /// The UpdateRecorder
        /// </summary>
        protected override void UpdateRecorder()
        {
            // Both recorder maps are reset first, so a missing setup leaves them null.
            // ValidateMURecorders then reports the recorder problem and sets both recorder error
            // bits.
            MURecorders = null;
            RecordersName = null;
            if (ConfigSetup == null)
            {
                ValidateMURecorders();
                return;
            }
            var curRecorders = new List<RecorderType>();
            var curRecordersName = new List<string>();
            // Each channel slot gives one entry, and a null slot gives RecorderType.None and an
            // empty name. List index p therefore stays phase p+1, which is the numbering the
            // validators use.
            var CurrentChannels = ConfigSetup.GetChannels(PWChannelType.Current, true);
            for (int i = 0; i < CurrentChannels.Count; i++)
            {
                if (CurrentChannels[i] != null)
                {
                    curRecorders.Add(GetRecorderTypeForElectrical(CurrentChannels[i]));
                    curRecordersName.Add(CurrentChannels[i].RecorderType);
                }
                else
                {
                    curRecorders.Add(RecorderType.None);
                    curRecordersName.Add(string.Empty);
                }
            }

            var voltageRecorders = new List<RecorderType>();
            var voltageRecordersName = new List<string>();
            var VoltageChannels = ConfigSetup.GetChannels(PWChannelType.Voltage, true);
            for (int i = 0; i < VoltageChannels.Count; i++)
            {
                if (VoltageChannels[i] != null)
                {
                    voltageRecorders.Add(GetRecorderTypeForElectrical(VoltageChannels[i]));
                    voltageRecordersName.Add(VoltageChannels[i].RecorderType);
                }
                else
                {
                    voltageRecorders.Add(RecorderType.None);
                    voltageRecordersName.Add(string.Empty);
                }
            }

            // MURecorders and RecordersName always get both keys here. An entry can be an empty
            // list when the setup has no channels of that type.
            MURecorders = new Dictionary<PWSignalType, IReadOnlyList<RecorderType>>
            {
                { PWSignalType.Current, curRecorders },
                { PWSignalType.Voltage, voltageRecorders }
            };
            RecordersName = new Dictionary<PWSignalType, IReadOnlyList<string>>
            {
                { PWSignalType.Current, curRecordersName },
                { PWSignalType.Voltage, voltageRecordersName }
            };

            ValidateMURecorders();
        }

        /// <inheritdoc />
        protected override bool ValidateSensorsForMU()
        {
            // The CBSensorData optional formula only decides whether problems are reported. Error
            // bits and the return value are the same either way.
            bool requireMUSetupValidation = true;
            if (!OptionalFormulas.Contains(PWOptionalFormulas.CBSensorData))
            {
                requireMUSetupValidation = false;
            }

            //MU Current CT calibration time not Calibrated
            RemoveProblem(ProblemType.RTFDBMUCTCalibrationTime);
            // Problems from the last run are removed before any check, so stale reports go away
            // even when the method returns early for a missing setup.
            RemoveProblem(ProblemType.RTFDBMUSensorDisabled);
            RemoveProblem(ProblemType.RTFDBMUSensorFailure);

            RemoveProblem(ProblemType.RTFDBMUVoltageSenorNotAvailable);
            RemoveProblem(ProblemType.RTFDBMUVoltageSensorDisabled);
            RemoveProblem(ProblemType.RTFDBMUVoltageSensorFailure);

            if (ConfigSetup == null)
            {
                return false;
            }

            // Clears the sensor-failure, CT-calibration and voltage-failure bits; the phase checks
            // below set them again.
            ValidMUSettings &= ~(MUErrors.SensorFailure0);
            //reset
            ValidMUSettings &= ~(MUErrors.SensorsCTCalibrationTime);

            ValidMUSettings &= ~(MUErrors.VoltageFailure0);

            var ret = false;
            //Current and CTCalibration time
            if (MURecorders.TryGetValue(PWSignalType.Current, out var Recorders))
            {
                // Phases are 1-based. Each current phase gets the sensor check and then the
                // calibration-time check, and the first failing phase ends the loop. For example,
                // with three phases and a failed sensor on phase 2, RTFDBMUSensorFailure is
                // reported and SensorFailure0 is set. Phase 3 is not checked, the voltage loop
                // still runs, and the method returns false.
                for (int p = 0; p < Recorders.Count; p++)
                {
                    if (!ValidatePhaseSideMUSensor(PWSignalType.Current, p + 1, out var reason))
                    {
                        if (requireMUSetupValidation)
                        {
                            ReportProblem(reason.Value);
                        }
                        ret = true;
                        break;
                    }
                    if (!ValidatePhaseMUCTCalibrationTime(p + 1, out reason))
                    {
                        if (requireMUSetupValidation)
                        {
                            ReportProblem(reason.Value);
                        }
                        ret = true;
                        break;
                    }
                }
            }

            //Voltage
            if (MURecorders.TryGetValue(PWSignalType.Voltage, out Recorders))
            {
                // Voltage phases get only the sensor check, and the loop stops at the first
                // failure in the same way.
                for (int p = 0; p < Recorders.Count; p++)
                {
                    if (!ValidatePhaseSideMUSensor(PWSignalType.Voltage, p + 1, out var reason))
                    {
                        if (requireMUSetupValidation)
                        {
                            ReportProblem(reason.Value);
                        }
                        ret = true;
                        break;
                    }
                }
            }

            // True only when no current or voltage phase failed.
            return !ret;
        }

        /// <summary>
        /// The ValidatePhaseSideMUSensor
        /// </summary>
        /// <param name="SignalType">The <see cref="PWSignalType"/></param>
        /// <param name="PhaseSide">The <see cref="int"/></param>
        /// <param name="Reason">The <see cref="ProblemType?"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool ValidatePhaseSideMUSensor(PWSignalType SignalType, int PhaseSide, out ProblemType? Reason)
        {
            // A recorder failure stops this check only when its reason is RTFDBMUSensorRecorder.
            // Any other recorder reason falls through to the sensor status test.
            Reason = null;
            if (!ValidatePhaseSideMURecorder(SignalType, PhaseSide, out Reason))
            {
                if (Reason == ProblemType.RTFDBMUSensorRecorder)
                {
                    return false;
                }
            }

            PhaseSide--;
            if (SignalType == PWSignalType.Current)
            {
                // Only a Failure status fails the phase; it sets the matching error bit and
                // reason. Any other status passes.
                var status = GetMUSensorStatus(PWSignalType.Current, PhaseSide + 1);
                if (status == MUSensorStatus.Failure)
                {
                    Reason = ProblemType.RTFDBMUSensorFailure;
                    ValidMUSettings |= MUErrors.SensorFailure0;
                    return false;
                }
            }

            else if (SignalType == PWSignalType.Voltage)
            {
                var status = GetMUSensorStatus(PWSignalType.Voltage, PhaseSide + 1);
                if (status == MUSensorStatus.Failure)
                {
                    Reason = ProblemType.RTFDBMUVoltageSensorFailure;
                    ValidMUSettings |= MUErrors.VoltageFailure0;
                    return false;
                }
            }
            return true;
        }
        private bool ValidatePhaseMUCTCalibrationTime(int PhaseSide, out ProblemType? Reason)
        {
            Reason = null;
            // Unlike the sensor check, any recorder failure fails the calibration check, and the
            // recorder reason is returned.
            if (!ValidatePhaseSideMURecorder(PWSignalType.Current, PhaseSide, out Reason))
            {
                return false;
            }

            // From here PhaseSide is zero-based, used to index Sensors, BurdenResistorsMU and
            // m_CTCalibrationTime. Each of these must hold at least that many entries.
            PhaseSide--;
            // Clearing the bit on each call leaves it set only by the phase that failed. The
            // caller stops at that phase, so the bit stays set afterwards.
            ValidMUSettings &= ~(MUErrors.SensorsCTCalibrationTime);
            var CTSensAvailable = GetMUSensorStatus(PWSignalType.Current, PhaseSide + 1);
            // Calibration time is checked only for a sensor whose status is Available.
            if (CTSensAvailable == MUSensorStatus.Available)
            {
                // A phase with no sensor object but with a burden resistor needs no calibration
                // time.
                if (Sensors[PWSignalType.Current][PhaseSide] == null && BurdenResistorsMU[PhaseSide] != null)
                {
                    return true;
                }
                //MC5 Network Sensor not calibrated for CT sensors ct_calibration_time
                if (double.IsNaN(m_CTCalibrationTime[PhaseSide]) || m_CTCalibrationTime[PhaseSide] < 0)
                {
                    Reason = ProblemType.RTFDBMUCTCalibrationTime;
                    ValidMUSettings |= MUErrors.SensorsCTCalibrationTime;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The ValidateMURecorders
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool ValidateMURecorders()
        {
            // As for the sensors, CBSensorData gates only the reporting, not the error bits or the
            // result.
            bool requireMUSetupValidation = true;
            if (!OptionalFormulas.Contains(PWOptionalFormulas.CBSensorData))
            {
                requireMUSetupValidation = false;
            }

            // Removes the recorder problems and clears both recorder error bits before checking
            // again.
            RemoveProblem(ProblemType.RTFDBMUSensorRecorder);
            RemoveProblem(ProblemType.RTFDBMUSensorLeastOneCTDefined);

            ValidMUSettings &= ~(MUErrors.RecordersDuplicateCommon0);
            ValidMUSettings &= ~(MUErrors.VoltageRecorders0);

            // A missing setup or recorder map fails at once and sets both bits. This is the path
            // taken right after UpdateRecorder has had no setup.
            if (ConfigSetup == null || MURecorders == null)
            {
                if (requireMUSetupValidation)
                {
                    ReportProblem(ProblemType.RTFDBMUSensorRecorder);
                }

                ValidMUSettings |= MUErrors.RecordersDuplicateCommon0;
                ValidMUSettings |= MUErrors.VoltageRecorders0;

                return false;
            }

            var ret = false;
            //Current
            if (MURecorders.TryGetValue(PWSignalType.Current, out var Recorders))
            {
                // An empty recorder list counts as a failure even though the loop below then does
                // nothing.
                if (Recorders.Count == 0)
                {
                    if (requireMUSetupValidation)
                    {
                        ReportProblem(ProblemType.RTFDBMUSensorRecorder);
                    }
                    ret = true;
                    ValidMUSettings |= MUErrors.RecordersDuplicateCommon0;
                }
                for (int p = 0; p < Recorders.Count; p++)
                {
                    // The first phase whose recorder check fails is reported and ends the loop;
                    // its reason comes from ValidatePhaseSideMURecorder.
                    if (!ValidatePhaseSideMURecorder(PWSignalType.Current, p + 1, out var reason))
                    {
                        if (requireMUSetupValidation)
                        {
                            ReportProblem(reason.Value);
                        }
                        ret = true;
                        ValidMUSettings |= MUErrors.RecordersDuplicateCommon0;
                        break;
                    }
                }
            }

            //Voltage
            if (MURecorders.TryGetValue(PWSignalType.Voltage, out Recorders))
            {
                // The voltage side follows the same rules, but failures set VoltageRecorders0
                // instead.
                if (Recorders.Count == 0)
                {
                    if (requireMUSetupValidation)
                    {
                        ReportProblem(ProblemType.RTFDBMUSensorRecorder);
                    }
                    ret = true;
                    ValidMUSettings |= MUErrors.VoltageRecorders0;
                }
                for (int p = 0; p < Recorders.Count; p++)
                {
                    if (!ValidatePhaseSideMURecorder(PWSignalType.Voltage, p + 1, out var reason))
                    {
                        if (requireMUSetupValidation)
                        {
                            ReportProblem(reason.Value);
                        }
                        ret = true;
                        ValidMUSettings |= MUErrors.VoltageRecorders0;
                        break;
                    }
                }
            }

            // Companion channels are checked whenever the setup and recorder map exist. Their
            // result does not change the value returned here.
            ValidateCompanionChannelsForMU();

            // True only when neither recorder list was empty or had a failing phase.
            return !ret;
        }

        /// <summary>
        /// The ValidateMUSettings
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool ValidateMUSettings()
        {
            // With CBSensorData off, every MU problem is removed up front, since none of them
            // should be shown.
            if (!OptionalFormulas.Contains(PWOptionalFormulas.CBSensorData))
            {
                CleanMUProblems();
            }

            // All error bits are reset before the base validation, so only checks run from there
            // can set them again.
            ValidMUSettings = MUErrors.None;
            bool hasCBMUErrors = false;

            if (!base.ValidateMUSettings())
            {
                hasCBMUErrors = true;
            }

            // The result is simply the base validation's result.
            return !hasCBMUErrors;
        }

        /// <inheritdoc />
        public override void CleanMUProblems()
        {
            // Removes the sensor, voltage-sensor and CT-calibration problems that the validators
            // in this class report, then lets the base remove its own.
            RemoveProblem(ProblemType.RTFDBMUSensorDisabled);
            RemoveProblem(ProblemType.RTFDBMUSensorFailure);
            RemoveProblem(ProblemType.RTFDBMUVoltageSensorDisabled);
            RemoveProblem(ProblemType.RTFDBMUVoltageSensorFailure);
            RemoveProblem(ProblemType.RTFDBMUVoltageSenorNotAvailable);
            RemoveProblem(ProblemType.RTFDBMUCTCalibrationTime);
            base.CleanMUProblems();
        }

        /// <inheritdoc />
        protected override IReadOnlyList<IPWDataProvider> CreatePowerMUDataProviders(IPWFormulaInput activePower)
        {
            List<IPWDataProvider> res = new List<IPWDataProvider>();

            // If any of the fundamental current, fundamental voltage, active power or phase angle
            // lists is null or empty, the result is an empty list. That is the case after
            // CleanupRTFDBFormulas.
            if (_currents_fund == null || _currents_fund.Count == 0 ||
                _voltages_fund == null || _voltages_fund.Count == 0 ||
                _powers_active == null || _powers_active.Count == 0 ||
                _phi_funds == null || _phi_funds.Count == 0)
            {
                return res;
            }

            // Each list is converted to data providers with the same count and order, so each
            // phase keeps its index across all four lists.
            List<IPWDataProvider> _currents_fund_data = Convert(_currents_fund);
            List<IPWDataProvider> _voltages_fund_data = Convert(_voltages_fund);
            List<IPWDataProvider> _powers_active_data = Convert(_powers_active);
            List<IPWDataProvider> _phi_fundss_data = Convert(_phi_funds);

            // The averaging mode picks the relative provider. TimeConstant uses the plain
            // electrical one over activePower. Streaming and RA use the averaged one with the mean
            // total active power as first input, and the absolute provider is built on that mean
            // too. HIP and MPH pass activePower as both inputs.
            if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.TimeConstant)
            {
                IPWMUDataProvider relDataProvider = new ElectricalMUDataProviderRel(
                    activePower as IPWDataProvider,
                    _powers_active_data, _currents_fund_data, _voltages_fund_data, _phi_fundss_data,
                    _cycleFreq as IPWDataProvider, this, 0);
                // Each branch adds the relative provider first and the absolute provider built on
                // it second, so the list has two entries. Any other mode returns it empty.
                res.Add(relDataProvider);
                IPWMUDataProvider dataProvider = new MUDataProviderAbs(activePower as IPWDataProvider, relDataProvider);
                res.Add(dataProvider);
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.Streaming ||
                Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.RA)
            {
                IPWMUDataProvider relDataProvider = new AverageElectricalMUDataProviderRel(
                    _powers_active_sum_mean as IPWDataProvider, activePower as IPWDataProvider,
                    _powers_active_data, _currents_fund_data, _voltages_fund_data, _phi_fundss_data,
                    _cycleFreq as IPWDataProvider, this, 0);
                res.Add(relDataProvider);
                IPWMUDataProvider dataProvider = new MUDataProviderAbs(_powers_active_sum_mean as IPWDataProvider, relDataProvider);
                res.Add(dataProvider);
            }
            else if (Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.HIP ||
                Preferences.Instance.AveragerSettings.Mode == PWAveragingMode.MPH)
            {
                IPWMUDataProvider relDataProvider = new AverageElectricalMUDataProviderRel(
                    activePower as IPWDataProvider, activePower as IPWDataProvider,
                    _powers_active_data, _currents_fund_data, _voltages_fund_data, _phi_fundss_data,
                    _cycleFreq as IPWDataProvider, this, 0);
                res.Add(relDataProvider);
                IPWMUDataProvider dataProvider = new MUDataProviderAbs(activePower as IPWDataProvider, relDataProvider);
                res.Add(dataProvider);
            }
            return res;
        }

        internal List<IPWDataProvider> Convert(List<IPWFormulaInput> items)
        {
            // A null input gives an empty list. An item that is not an IPWDataProvider becomes a
            // null entry instead of being skipped, so the output has the same count and positions
            // as the input.
            List<IPWDataProvider> res = new List<IPWDataProvider>();
            if (items != null)
            {
                foreach (var item in items)
                {
                    res.Add(item as IPWDataProvider);
                }
            }
            return res;
        }

        #endregion Methods
    }
}
