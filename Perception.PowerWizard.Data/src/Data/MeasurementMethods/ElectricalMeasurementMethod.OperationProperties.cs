/*
 * Checks a measurement unit's detected sensors against the user's configured sensor text, writes
 * calibration, DQ0 and space vector settings into serialization data, and turns the DQ0 setup into
 * reported problems. The static helpers below give generated formula inputs their unit, store flag
 * and color through GenericFormulaHelper.SetOperationProperties. Per-phase colors come from the
 * 1-based phase number and the list length. Derived mean, deviation and fluctuation formulas are
 * then paired with their sources through CopyOperationProperties. ValidateDQ0Settings reads and
 * writes the fields _isInvalidSetup, _isMechanicalReferenceSignal and _invalidDq0SetupReason, and
 * OnBeginDefer refreshes the DQ0 connector and formula data whenever DQ0 settings exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core;
using Perception.EngineCommon;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.MU.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Base class for electrical measurement methods.
    /// </summary>
    internal abstract partial class ElectricalMeasurementMethod : MeasurementMethod, IPWElectricalMeasurementMethod, IMUSettingsElectrical, IMUUserSettingsElectrical, IMUCommonUserSettings, IMUSettings
    {
        /// <summary>
        /// Gets the current MU sensor status (ok, needs resistor, unavailable) for a specific signal type.
        /// </summary>
        /// <param name="SignalType">Voltage or current</param>
        /// <param name="PhaseSide">Index of the signal (N phase)</param>
        /// <returns>Sensor status (ok, needs resistor, unavailable)</returns>
        protected override MUSensorStatus GetMUSensorStatus(PWSignalType SignalType, int PhaseSide)
        {
            // Only current and voltage signals can have a sensor here, so any other signal type is
            // reported as Unavailable before either dictionary is consulted.
            if (SignalType != PWSignalType.Current && SignalType != PWSignalType.Voltage)
                return MUSensorStatus.Unavailable;

            // Without the user's per-signal sensor names there is nothing to compare the hardware
            // against, so a null SensorsNames counts as a broken setup rather than a missing
            // sensor. Because this check runs before the Sensors check, a missing name table wins
            // over a missing sensor table.
            if (SensorsNames == null)
                return MUSensorStatus.InvalidSetup;

            // With no detected sensor table, a voltage signal cannot be resolved at all. A current
            // signal still continues when BurdenResistorsMU exists, but name and resistorname both
            // stay empty in that case, because they are only filled inside the Sensors block
            // below.
            if ((Sensors == null) && ((SignalType == PWSignalType.Voltage) || (BurdenResistorsMU == null)))
                return MUSensorStatus.Unavailable;

            // Get MU sensor for electrical signal
            var i = PhaseSide - 1;
            // PhaseSide is 1-based, so i is a list index: phase 1 reads element 0. An empty name
            // or resistorname means "not detected" in every check that follows, so they start
            // empty and only change when hardware is found at that index.
            var name = string.Empty;
            var resistorname = string.Empty;

            // TryGetValue skips the whole block when the sensor table has no entry for this signal
            // type, which leaves both detected names empty.
            if (Sensors != null && Sensors.TryGetValue(SignalType, out var sensorlist))
            {
                // A list shorter than the phase number, or a null slot, means no sensor is
                // detected on this phase. The Count test keeps the index inside the list for any
                // PhaseSide of 1 or more.
                if ((sensorlist.Count > i) && (sensorlist[i] != null))
                {
                    name = sensorlist[i].Name;
                }

                // Burden resistors are only looked up for current signals, using the same phase
                // index as the sensor list. A voltage signal therefore always ends with an empty
                // resistorname, which matters for the resistor comparison below.
                if ((SignalType == PWSignalType.Current) && (BurdenResistorsMU != null) &&
                    (BurdenResistorsMU.Count > i) && (BurdenResistorsMU[i] != null))
                {
                    resistorname = BurdenResistorsMU[i].Name;
                }
            }

            // Get user setting for electrical signal
            var usersetting = string.Empty;

            // When SensorsNames has no entry for this signal type, usersetting stays empty and
            // this whole comparison is skipped; the method then falls through to Defined whatever
            // hardware was detected.
            if (SensorsNames.TryGetValue(SignalType, out var namelist))
            {
                // A name list shorter than the phase number leaves usersetting empty, which the
                // next check turns into InvalidSetup just like an explicit empty entry.
                if (namelist.Count > i)
                {
                    usersetting = namelist[i];
                }

                if (string.IsNullOrEmpty(usersetting))
                {
                    // In the current implementation, s user setting must be provided.
                    // Otherwise the MU will stop to work and cannot be changed anymore.
                    // Therefore, we return InvalidSetup and do not continue here
                    // The setup will be reset at startup, so this can happen only manually.
                    return MUSensorStatus.InvalidSetup;
                }

                // Only the text after the last tab is compared. LastIndexOf returns -1 when the
                // text holds no tab, so adding 1 gives a start of 0 and the whole string is kept;
                // with two tabs, only the part after the second one remains.
                usersetting = usersetting.Substring(usersetting.LastIndexOf('\t') + 1);
                // The marker "HBR" splits the configured text into a sensor part and a burden
                // resistor part. A result of -1 means the user configured no resistor, so resistor
                // stays empty.
                var burdenidx = usersetting.IndexOf("HBR");
                var resistor = string.Empty;

                if (burdenidx > -1)
                {
                    // The marker itself stays in the resistor part. For "X1HBR2", resistor becomes
                    // "HBR2" and usersetting becomes "X1". If the text begins with the marker,
                    // usersetting becomes empty, so the later "configured but not present" check
                    // cannot fire for it.
                    resistor = usersetting.Substring(burdenidx);
                    usersetting = usersetting.Substring(0, burdenidx);
                }

                // sensor present but not the one configured, or a burden resistor configured but
                // not present (or present but not configured)
                if (!string.IsNullOrEmpty(name) && (!usersetting.Contains(name) || string.IsNullOrEmpty(resistorname) != string.IsNullOrEmpty(resistor)))
                {
                    // Failure needs a detected sensor. It is returned when the detected name is
                    // not a substring of the configured sensor part, or when exactly one side has
                    // a resistor; the inequality of the two IsNullOrEmpty results expresses
                    // "exactly one". Because Contains is a substring test, a configured "AB12"
                    // accepts a detected "AB". A voltage setting containing "HBR" fails whenever a
                    // sensor is present, since resistorname is always empty for voltage.
                    return MUSensorStatus.Failure;
                }
            }

            // sensor configured by the user but not present
            if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(usersetting))
            {
                // At this point usersetting holds only the sensor part, with any resistor text cut
                // off. No detected sensor combined with a non-empty configured part means the
                // configured sensor is absent from the hardware.
                return MUSensorStatus.Unavailable;
            }

            // Reached when detected and configured data agree, when neither a sensor nor a setting
            // exists, or when SensorsNames has no entry for the signal type, in which case no
            // comparison was made at all.
            return MUSensorStatus.Defined;
        }

        /// <summary>
        /// Serializes this object.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first; the entries below add this class's own keys to the
            // same SerializationInfo.
            base.GetObjectData(info, context);

            // The calibration entries are written in every case. The explicit declared type means
            // a null list or a null bool? is still recorded together with its type.
            info.AddValue(serMUUserSettings_CTCalibrationTimes, m_CTCalibrationTime, typeof(IReadOnlyList<double>));
            info.AddValue(serMUUserSettings_ShareCalibrationTime, m_ShareCalibrationTime, typeof(bool?));

            // DQ0 entries appear in the stream only when DQ0Settings is non-null, so anything
            // reading this data has to treat them as optional. The values come from the backing
            // fields, not from the DQ0Settings object.
            if (DQ0Settings != null)
            {
                info.AddValue(serDQ0Settings_IsMechanicalReferenceAngle, _isMechanicalReferenceSignal, typeof(bool));
                info.AddValue(serDQ0Settings_SelectedMechanicalConnector, _selectedMechanicalConnectorProperties, typeof(IMechanicalConnectorProperties));
                // The selected formula is stored as a (Name, GroupName) tuple instead of the
                // formula object. Because of the null-conditional access, both parts are null when
                // no formula is selected.
                info.AddValue(serDQ0Settings_SelectedOtherFormula, (_selectedOtherFormula?.Name, _selectedOtherFormula?.GroupName), typeof((string, string)));
                info.AddValue(serDQ0Settings_AlignAxis, _alignAxis, typeof(bool));
                info.AddValue(serDQ0Settings_ComputeDQVoltages, _computeDqVoltages, typeof(bool));
                info.AddValue(serDQ0Settings_ComputeDQCurrents, _computeDqCurrents, typeof(bool));
                info.AddValue(serDQ0Settings_ComputeZeroVoltages, _computeZeroVoltages, typeof(bool));
                info.AddValue(serDQ0Settings_ComputeZeroCurrents, _computeZeroCurrents, typeof(bool));
                info.AddValue(serDQ0Settings_ComputeMean, _computeMean, typeof(bool));
            }

            // Space vector entries follow the same rule as DQ0: present only when
            // SpaceVectorSettings is non-null, with values taken from the backing fields.
            if (SpaceVectorSettings != null)
            {
                info.AddValue(serSpaceVectorSettings_CalculateCurrentAlpha, _calculateCurrentAlpha, typeof(bool));
                info.AddValue(serSpaceVectorSettings_CalculateCurrentBeta, _calculateCurrentBeta, typeof(bool));
                info.AddValue(serSpaceVectorSettings_CalculateCurrentAngle, _calculateCurrentAngle, typeof(bool));
                info.AddValue(serSpaceVectorSettings_CalculateVoltageAngle, _calculateVoltageAngle, typeof(bool));
            }
        }

        /// <summary>
        /// Called when object should enter defer mode.
        /// </summary>
        protected override void OnBeginDefer()
        {
            // The base handling runs first. The DQ0 refresh is skipped entirely for a method
            // without DQ0 settings, so the two helpers below only run while DQ0Settings exists.
            base.OnBeginDefer();
            if (DQ0Settings == null)
                return;
            // Mechanical connectors are checked before the other angle formulas are updated, and
            // both calls run on every entry into defer mode.
            CheckForMechanicalConnectors();
            UpdateOtherAngleFormulas();
        }


        /// <summary>
        /// Called when object should exit defer mode.
        /// </summary>
        protected override void OnEndDefer()
        {
            // Entering defer mode does extra DQ0 work, but leaving it only hands over to the base
            // class.
            base.OnEndDefer();
        }

        /// <summary>
        /// Sets _isInvalidSetup through an ordered chain of rules in which the first failing rule
        /// decides. It then clears both DQ0 problem types and reports them again from
        /// _invalidDq0SetupReason. Without DQ0 settings it returns before touching either the flag
        /// or the problem list, so any problems reported earlier stay in place.
        /// </summary>
        protected override void ValidateDQ0Settings()
        {
            if (DQ0Settings == null)
                return;

            //DQ0 Setup invalid
            if ((DQ0Settings.ValidMechanicalConnectors == null ||
                 DQ0Settings.ValidMechanicalConnectors.Count == 0) &&
                (DQ0Settings.AllOtherAngleFormulas == null ||
                 DQ0Settings.AllOtherAngleFormulas.Count == 0))
            {
                // The setup is invalid when no reference source exists at all: no valid mechanical
                // connector and no other angle formula. A null list counts the same as an empty
                // one.
                _isInvalidSetup = true;
            }
            else
            {
                //DQ0 Input none of the signals are selected
                if (DQ0Settings.IsMechanicalReferenceAngle && DQ0Settings.SelectedMechanicalConnectorProperties == null)
                {
                    // With a mechanical reference angle chosen, a connector must be selected.
                    // Otherwise the formula-based reference must pass IsSelectedFormulaValid.
                    _isInvalidSetup = true;
                }
                else if (!DQ0Settings.IsMechanicalReferenceAngle && !IsSelectedFormulaValid())
                {
                    _isInvalidSetup = true;
                }
                else if (!DQ0Settings.ComputeDQCurrents &&
                         !DQ0Settings.ComputeDQVoltages &&
                         !DQ0Settings.ComputeZeroVoltages &&
                         !DQ0Settings.ComputeZeroCurrents)
                {
                    // At least one of the four D/Q/zero compute flags must be set. ComputeMean is
                    // not part of this test, so enabling only the mean still leaves the setup
                    // invalid.
                    _isInvalidSetup = true;
                }
                else
                {
                    // The flag is cleared only when every earlier rule passes, so a setup that
                    // becomes valid on a later run loses its invalid state here.
                    _isInvalidSetup = false;
                }
            }

            // Both problem types are removed on every run that has DQ0 settings, so a setup that
            // has become valid loses its old problems and a still-invalid one is reported again
            // from the current reasons.
            RemoveProblem(ProblemType.InvalidCompoenentsSetup);
            RemoveProblem(ProblemType.InvalidAngleSetup);

            // Add Validation DQ0
            if (_isInvalidSetup && ((IPWMeasurementMethod)this).OptionalFormulas.Contains(PWOptionalFormulas.DQ0))
            {
                // Problems are only reported when the DQ0 optional formula is enabled, so an
                // invalid setup without DQ0 formulas reports nothing. They are keyed by a group
                // name built from this method's Name; a method named "M1" yields "DQ0 - M1".
                string formulaGroupName = "DQ0 - " + this.Name;
                // Which angle reasons count is decided by _isMechanicalReferenceSignal, the field
                // GetObjectData persists, not by DQ0Settings.IsMechanicalReferenceAngle, which the
                // validity test above uses. The reasons come from _invalidDq0SetupReason, which
                // this method reads but never writes.
                if (_isMechanicalReferenceSignal)
                {
                    // Each reason bit is tested separately with a bitwise AND. Either connector
                    // reason, or both, produces a single InvalidAngleSetup report.
                    if ((_invalidDq0SetupReason & InvalidDQ0SetupReason.MechanicalConnectorValidationFailed) > 0 ||
                        (_invalidDq0SetupReason & InvalidDQ0SetupReason.NoMechanicalConnectorForSelectedPhase) > 0)
                    {
                        ReportProblem(ProblemType.InvalidAngleSetup,
                                      formulaGroupName);
                    }
                }
                // The two angle branches test the same boolean in opposite ways, so exactly one of
                // them runs and at most one angle problem is reported per run.
                if (!_isMechanicalReferenceSignal)
                {
                    if ((_invalidDq0SetupReason & InvalidDQ0SetupReason.AngleValidationFailed) > 0 ||
                        (_invalidDq0SetupReason & InvalidDQ0SetupReason.NoAngleSelected) > 0)
                    {
                        ReportProblem(ProblemType.InvalidAngleSetup,
                                      formulaGroupName);
                    }
                }
                // Missing components are reported independently of the angle branches, so both
                // problem types can appear together. If _isInvalidSetup is true but none of the
                // tested reason bits is set, nothing at all is reported.
                if ((_invalidDq0SetupReason & InvalidDQ0SetupReason.NoComponentsSelected) > 0)
                {
                    ReportProblem(ProblemType.InvalidCompoenentsSetup,
                                  formulaGroupName);
                }
            }
        }


        #region Operation Properties

        /// <summary>
        /// Updates the formula properties (e.g. color, unit) for driven operations for power measurement.
        /// </summary>
        /// <param name="config">Electrical configuration.</param>
        /// <param name="currents_rms">List of formulas for RMS currents.</param>
        /// <param name="currents_mean">List of formulas for mean currents.</param>
        /// <param name="current_Sum_Squares">Formula for sum of squares of currents</param>
        /// <param name="currents_sum">Formula for sum of phase currents.</param>
        /// <param name="voltages_rms">List of formulas for RMS voltages.</param>
        /// <param name="voltages_mean">List of formulas for mean voltages.</param>
        /// <param name="voltages_sum">Formula for sum of phase voltages.</param>
        /// <param name="powers_instant">List of formulas for instantaneous powers.</param>
        /// <param name="powers_instant_sum">Formula for sum of instantaneous phase power.</param>
        /// <param name="powers_active">List of formulas for active powers.</param>
        /// <param name="powers_active_sum">Formula for sum of active phase power.</param>
        /// <param name="powers_apparent">List of formulas for apparent powers.</param>
        /// <param name="powers_apparent_sum">Formula for sum of apparent phase power.</param>
        /// <param name="powers_reactive">List of formulas for reactive powers.</param>
        /// <param name="powers_reactive_sum">Formula for sum of reactive phase power.</param>
        /// <param name="lambdas">List of formulas for lambdas/cos_phi.</param>
        /// <param name="currents_rms_mean">List of formulas for mean of RMS currents.</param>
        /// <param name="currents_mean_mean">List of formulas for mean of mean currents.</param>
        /// <param name="currents_sum_mean">Formula for mean of sum of phase currents.</param>
        /// <param name="voltages_rms_mean">List of formulas for mean of RMS voltages.</param>
        /// <param name="voltages_mean_mean">List of formulas for mean of mean voltages.</param>
        /// <param name="voltages_sum_mean">Formula for mean of sum of phase voltages.</param>
        /// <param name="powers_active_mean">List of formulas for mean of active powers.</param>
        /// <param name="powers_active_sum_mean">Formula for mean of sum of active phase power.</param>
        /// <param name="powers_active_stddev">List of formulas for standard deviation of active powers.</param>
        /// <param name="powers_active_sum_stddev">Formula for standard deviation of sum of active phase power.</param>
        /// <param name="powers_apparent_mean">List of formulas for mean of apparent powers.</param>
        /// <param name="powers_apparent_sum_mean">Formula for mean of sum of apparent phase power.</param>
        /// <param name="powers_reactive_mean">List of formulas for mean of reactive powers.</param>
        /// <param name="powers_reactive_sum_mean">Formula for mean of sum of reactive phase power.</param>
        /// <param name="lambdas_mean">List of formulas for mean of lambdas/cos_phi.</param>
        /// <param name="powers_active_fluctuation_mean">List of formulas for mean of fluctuation of active powers.</param>
        /// <param name="powers_active_fluctuation_sum_mean">Formula for mean of fluctuation of sum of active phase power.</param>
        /// <param name="powers_active_fluctuation_stddev">List of formulas for standard deviation of fluctuation of active powers.</param>
        /// <param name="powers_active_fluctuation_sum_stddev">Formula for standard deviation of fluctuation of sum of active phase power.</param>
        /// <param name="store_p">Updates whether the values of the power P are stored in DAQ or not.</param>
        private static void UpdateOperationPropertiesPower(IPWElectricalConfigSetup config,
                                                           List<IPWFormulaInput> currents_rms,
                                                           List<IPWFormulaInput> currents_mean,
                                                           IPWFormulaInput current_Sum_Squares,
                                                           IPWFormulaInput currents_sum,
                                                           List<IPWFormulaInput> voltages_rms,
                                                           List<IPWFormulaInput> voltages_mean,
                                                           IPWFormulaInput voltages_sum,
                                                           List<IPWFormulaInput> powers_instant,
                                                           IPWFormulaInput powers_instant_sum,
                                                           List<IPWFormulaInput> powers_active,
                                                           IPWFormulaInput powers_active_sum,
                                                           List<IPWFormulaInput> powers_apparent,
                                                           IPWFormulaInput powers_apparent_sum,
                                                           List<IPWFormulaInput> powers_reactive,
                                                           IPWFormulaInput powers_reactive_sum,
                                                           List<IPWFormulaInput> lambdas,
                                                           List<IPWFormulaInput> currents_rms_mean,
                                                           List<IPWFormulaInput> currents_mean_mean,
                                                           IPWFormulaInput currents_sum_mean,
                                                           List<IPWFormulaInput> voltages_rms_mean,
                                                           List<IPWFormulaInput> voltages_mean_mean,
                                                           IPWFormulaInput voltages_sum_mean,
                                                           List<IPWFormulaInput> powers_active_mean,
                                                           IPWFormulaInput powers_active_sum_mean,
                                                           List<IPWFormulaInput> powers_active_stddev,
                                                           IPWFormulaInput powers_active_sum_stddev,
                                                           List<IPWFormulaInput> powers_apparent_mean,
                                                           IPWFormulaInput powers_apparent_sum_mean,
                                                           List<IPWFormulaInput> powers_reactive_mean,
                                                           IPWFormulaInput powers_reactive_sum_mean,
                                                           List<IPWFormulaInput> lambdas_mean,
                                                           List<IPWFormulaInput> powers_active_fluctuation_mean,
                                                           IPWFormulaInput powers_active_fluctuation_sum_mean,
                                                           List<IPWFormulaInput> powers_active_fluctuation_stddev,
                                                           IPWFormulaInput powers_active_fluctuation_sum_stddev,
                                                           bool store_p)
        {
            // Each per-phase list is stamped element by element with a unit, a store flag of true
            // and a color chosen from the 1-based phase number and the list length. With three RMS
            // currents, the second one gets GetCurrentNPhase(2, 3). A null list is skipped.
            if (currents_rms != null)
            {
                for (int i = 0; i < currents_rms.Count; i++)
                    GenericFormulaHelper.SetOperationProperties(currents_rms[i],
                                                                "A",
                                                                true,
                                                                Shared.PowerWizardColors.GetCurrentNPhase(i + 1,
                                                                                                          currents_rms.Count),
                                                                1.0);
            }
            // Mean currents get the same colors as RMS currents because the color depends only on
            // position and list length, so phase 2 of 3 looks the same in both lists.
            if (currents_mean != null)
            {
                for (int i = 0; i < currents_mean.Count; i++)
                    GenericFormulaHelper.SetOperationProperties(currents_mean[i],
                                                                "A",
                                                                true,
                                                                Shared.PowerWizardColors.GetCurrentNPhase(i + 1,
                                                                                                          currents_mean.Count),
                                                                1.0);
            }

            // The single combined formulas are passed without a null check and always get phase 1
            // of a one-phase set, GetCurrentNPhase(1, 1), however many phases the lists hold.
            GenericFormulaHelper.SetOperationProperties(current_Sum_Squares,
                                                        "A",
                                                        true,
                                                        Shared.PowerWizardColors.GetCurrentNPhase(1, 1),
                                                        1.0);

            GenericFormulaHelper.SetOperationProperties(currents_sum,
                                                        "A",
                                                        true,
                                                        Shared.PowerWizardColors.GetCurrentNPhase(1, 1),
                                                        1.0);

            // Voltages follow the current handling, with unit V and the voltage color family.
            if (voltages_rms != null)
            {
                for (int i = 0; i < voltages_rms.Count; i++)
                    GenericFormulaHelper.SetOperationProperties(voltages_rms[i],
                                                                "V",
                                                                true,
                                                                Shared.PowerWizardColors.GetVoltageNPhase(i + 1,
                                                                                                          voltages_rms.Count),
                                                                1.0);
            }
            if (voltages_mean != null)
            {
                for (int i = 0; i < voltages_mean.Count; i++)
                    GenericFormulaHelper.SetOperationProperties(voltages_mean[i],
                                                                "V",
                                                                true,
                                                                Shared.PowerWizardColors.GetVoltageNPhase(i + 1,
                                                                                                          voltages_mean.Count),
                                                                1.0);
            }

            // Like the current sum, the voltage sum always uses phase 1 of a one-phase set for its
            // color.
            GenericFormulaHelper.SetOperationProperties(voltages_sum,
                                                        "V",
                                                        true,
                                                        Shared.PowerWizardColors.GetVoltageNPhase(1, 1),
                                                        1.0);

            // Instantaneous per-phase powers are the only formulas here whose store flag follows
            // store_p; every other call in this method passes true.
            if (powers_instant != null)
            {
                for (int i = 0; i < powers_instant.Count; i++)
                    GenericFormulaHelper.SetOperationProperties(powers_instant[i],
                                                                "W",
                                                                store_p,
                                                                Shared.PowerWizardColors.GetInstantaneousPowerNPhase(i + 1,
                                                                                                                     powers_instant.Count),
                                                                1.0);
            }

            // The instantaneous sum is stored even when store_p is false, so turning off per-phase
            // storage still keeps the total.
            GenericFormulaHelper.SetOperationProperties(powers_instant_sum,
                                                        "W",
                                                        true,
                                                        Shared.PowerWizardColors.GetInstantaneousPowerNPhase(1, 1),
                                                        1.0);

            // Active, apparent and reactive powers each use their own color family and unit: W, VA
            // and var, with the sums again taking phase 1 of 1.
            if (powers_active != null)
            {
                for (int i = 0; i < powers_active.Count; i++)
                    GenericFormulaHelper.SetOperationProperties(powers_active[i],
                                                                "W",
                                                                true,
                                                                Shared.PowerWizardColors.GetActivePowerNPhase(i + 1,
                                                                                                              powers_active.Count),
                                                                1.0);
            }

            GenericFormulaHelper.SetOperationProperties(powers_active_sum,
                                                        "W",
                                                        true,
                                                        Shared.PowerWizardColors.GetActivePowerNPhase(1, 1),
                                                        1.0);

            if (powers_apparent != null)
            {
                for (int i = 0; i < powers_apparent.Count; i++)
                    GenericFormulaHelper.SetOperationProperties(powers_apparent[i],
                                                                "VA",
                                                                true,
                                                                Shared.PowerWizardColors.GetApparentPowerNPhase(i + 1,
                                                                                                                powers_apparent.Count),
                                                                1.0);
            }

            GenericFormulaHelper.SetOperationProperties(powers_apparent_sum,
                                                        "VA",
                                                        true,
                                                        Shared.PowerWizardColors.GetApparentPowerNPhase(1, 1),
                                                        1.0);

            if (powers_reactive != null)
            {
                for (int i = 0; i < powers_reactive.Count; i++)
                    GenericFormulaHelper.SetOperationProperties(powers_reactive[i],
                                                                "var",
                                                                true,
                                                                Shared.PowerWizardColors.GetReactivePowerNPhase(i + 1,
                                                                                                                powers_reactive.Count),
                                                                1.0);
            }

            GenericFormulaHelper.SetOperationProperties(powers_reactive_sum,
                                                        "var",
                                                        true,
                                                        Shared.PowerWizardColors.GetReactivePowerNPhase(1, 1),
                                                        1.0);

            // Power factors get no unit and one fixed color for every phase, unlike the
            // phase-indexed colors used above.
            if (lambdas != null)
            {
                for (int i = 0; i < lambdas.Count; i++)
                    GenericFormulaHelper.SetOperationProperties(lambdas[i],
                                                                string.Empty,
                                                                true,
                                                                Shared.PowerWizardColors.LAMBDA,
                                                                1.0);
            }

            // mean values

            GenericFormulaHelper.CopyOperationProperties(currents_rms_mean,
                                                        currents_rms);

            // Each derived formula is paired with a source configured above, a list with a list
            // and a single formula with a single one. These calls come after all
            // SetOperationProperties calls, so the sources already carry this run's unit, color
            // and store flag.
            GenericFormulaHelper.CopyOperationProperties(currents_mean_mean,
                                                         currents_mean);

            GenericFormulaHelper.CopyOperationProperties(currents_sum_mean,
                                                         currents_sum);

            GenericFormulaHelper.CopyOperationProperties(voltages_rms_mean,
                                                         voltages_rms);

            GenericFormulaHelper.CopyOperationProperties(voltages_mean_mean,
                                                         voltages_mean);

            GenericFormulaHelper.CopyOperationProperties(voltages_sum_mean,
                                                         voltages_sum);

            GenericFormulaHelper.CopyOperationProperties(powers_active_mean,
                                                         powers_active);

            GenericFormulaHelper.CopyOperationProperties(powers_active_sum_mean,
                                                         powers_active_sum);

            // The active power standard deviations take their settings from the same active power
            // sources as the active power means.
            GenericFormulaHelper.CopyOperationProperties(powers_active_stddev,
                                                         powers_active);

            GenericFormulaHelper.CopyOperationProperties(powers_active_sum_stddev,
                                                         powers_active_sum);

            GenericFormulaHelper.CopyOperationProperties(powers_apparent_mean,
                                                         powers_apparent);

            GenericFormulaHelper.CopyOperationProperties(powers_apparent_sum_mean,
                                                         powers_apparent_sum);

            GenericFormulaHelper.CopyOperationProperties(powers_reactive_mean,
                                                         powers_reactive);

            GenericFormulaHelper.CopyOperationProperties(powers_reactive_sum_mean,
                                                         powers_reactive_sum);

            GenericFormulaHelper.CopyOperationProperties(lambdas_mean,
                                                         lambdas);

            // The per-phase fluctuation lists pass an extra false argument, which no other pairing
            // in this method does; the fluctuation sums use the two-argument form.
            GenericFormulaHelper.CopyOperationProperties(powers_active_fluctuation_mean,
                                                         powers_active,
                                                         false);
            GenericFormulaHelper.CopyOperationProperties(powers_active_fluctuation_sum_mean,
                                                         powers_active_sum);

            GenericFormulaHelper.CopyOperationProperties(powers_active_fluctuation_stddev,
                                                         powers_active,
                                                         false);
            GenericFormulaHelper.CopyOperationProperties(powers_active_fluctuation_sum_stddev,
                                                         powers_active_sum);

            // ... Unblocking
            GenericFormulaHelper.UnblockStorage(powers_active_fluctuation_mean);
            // After their settings are paired, the fluctuation formulas have their storage
            // unblocked. The sum formulas go through FormulaSettingUnblocker with their
            // RealTimeExpression; the null-conditional access passes null when the sum formula
            // itself is null.
            FormulaSettingUnblocker.Instance.UnblockStorage(powers_active_fluctuation_sum_mean?.RealTimeExpression);

            // The standard deviation pair follows the same pattern: the list through
            // GenericFormulaHelper, the single sum through the unblocker with its expression.
            GenericFormulaHelper.UnblockStorage(powers_active_fluctuation_stddev);
            FormulaSettingUnblocker.Instance.UnblockStorage(powers_active_fluctuation_sum_stddev?.RealTimeExpression);
        }


        /// <summary>
        /// Updates the formula properties (e.g. color, unit) for driven operations for phi and cos_phi.
        /// </summary>
        /// <param name="config">Electrical configuration.</param>
        /// <param name="min_fund_frequency_alias">Formula for the minimum fundamental frequency.</param>
        /// <param name="cos_phi_funds">Formulas for cos_phi of fundamentals.</param>
        /// <param name="phi_funds">Formulas for phis of fundamentals.</param>
        /// <param name="angles_to_u1">List of formulas of the angles between the voltages and the reference.</param>
        private static void UpdateOperationPropertiesPhiCosPhi(IPWElectricalConfigSetup config,
                                                               IPWFormulaInput min_fund_frequency_alias,
                                                               List<IPWFormulaInput> cos_phi_funds,
                                                               List<IPWFormulaInput> phi_funds,
                                                               List<IPWFormulaInput> angles_to_u1,
                                                               List<IPWFormulaInput> cos_phi_funds_mean,
                                                               List<IPWFormulaInput> phi_funds_mean,
                                                               List<IPWFormulaInput> angles_to_u1_mean)
        {
            // The minimum fundamental frequency formula gets Hz and a fixed color of its own.
            GenericFormulaHelper.SetOperationProperties(min_fund_frequency_alias,
                                                        "Hz",
                                                        true,
                                                        Shared.PowerWizardColors.MIN_FUND_FREQUENCY,
                                                        1.0);
            // Phase angles and power factors use fixed colors rather than phase-indexed ones, so
            // every element of a list looks the same. The null checks skip a missing list instead
            // of iterating it.
            if (phi_funds != null)
            {
                foreach (IPWFormulaInput in1 in phi_funds)
                    GenericFormulaHelper.SetOperationProperties(in1,
                                                                "rad",
                                                                true,
                                                                Shared.PowerWizardColors.PHI,
                                                                1.0);
            }
            if (cos_phi_funds != null)
            {
                foreach (IPWFormulaInput in1 in cos_phi_funds)
                    GenericFormulaHelper.SetOperationProperties(in1,
                                                                string.Empty,
                                                                true,
                                                                Shared.PowerWizardColors.COSPHI,
                                                                1.0);
            }
            // Angles to the reference share the PHI color but are given in degrees, while
            // phi_funds above is given in radians.
            if (angles_to_u1 != null)
            {
                foreach (IPWFormulaInput in1 in angles_to_u1)
                    GenericFormulaHelper.SetOperationProperties(in1,
                                                                "degree",
                                                                true,
                                                                Shared.PowerWizardColors.PHI,
                                                                1.0);
            }

            // The mean lists are paired with their sources after the sources are set, in the same
            // way as in the power helper.
            GenericFormulaHelper.CopyOperationProperties(phi_funds_mean,
                                                         phi_funds);

            GenericFormulaHelper.CopyOperationProperties(cos_phi_funds_mean,
                                                         cos_phi_funds);

            GenericFormulaHelper.CopyOperationProperties(angles_to_u1_mean,
                                                         angles_to_u1);
        }


        /// <summary>
        /// Updates the formula properties (e.g. color, unit) for driven operations for fundamental RMS.
        /// </summary>
        /// <param name="config">Electrical configuration.</param>
        /// <param name="min_fundrms_frequency_alias">Formula for the minimum fundamental frequency.</param>
        /// <param name="currents_fund">Formulas for fundamental currents.</param>
        /// <param name="currents_fund_sum">Sum of formulas for fundamental RMS currents.</param>
        /// <param name="voltages_fund">Formulas for fundamental voltages.</param>
        /// <param name="voltages_fund_sum">Sum of formulas for fundamental RMS voltages.</param>
        /// <param name="currents_fund_mean">Formulas for mean fundamental currents.</param>
        /// <param name="currents_fund_sum_mean">Mean of sum of formulas for fundamental RMS currents.</param>
        /// <param name="voltages_fund_mean">Formulas for mean fundamental voltages.</param>
        /// <param name="voltages_fund_sum_mean">Mean of sum of formulas for fundamental RMS voltages.</param>
        private static void UpdateOperationPropertiesFundamentalRMS(IPWElectricalConfigSetup config,
                                                                    IPWFormulaInput min_fundrms_frequency_alias,
                                                                    List<IPWFormulaInput> currents_fund,
                                                                    IPWFormulaInput currents_fund_sum,
                                                                    List<IPWFormulaInput> voltages_fund,
                                                                    IPWFormulaInput voltages_fund_sum,
                                                                    List<IPWFormulaInput> currents_fund_mean,
                                                                    IPWFormulaInput currents_fund_sum_mean,
                                                                    List<IPWFormulaInput> voltages_fund_mean,
                                                                    IPWFormulaInput voltages_fund_sum_mean)
        {
            // Follows the power helper's pattern for fundamental components: the frequency in Hz,
            // per-phase currents and voltages colored by phase number and list length, sums as
            // phase 1 of 1, then the means paired with their sources.
            GenericFormulaHelper.SetOperationProperties(min_fundrms_frequency_alias,
                                                        "Hz",
                                                        true,
                                                        Shared.PowerWizardColors.MIN_FUND_FREQUENCY,
                                                        1.0);

            if (currents_fund != null)
            {
                // With two fundamental currents, element 0 gets GetCurrentNPhase(1, 2) and element
                // 1 gets GetCurrentNPhase(2, 2).
                for (int i = 0; i < currents_fund.Count; i++)
                {
                    if (currents_fund.Count > i)
                        GenericFormulaHelper.SetOperationProperties(currents_fund[i],
                                                                    "A",
                                                                    true,
                                                                    Shared.PowerWizardColors.GetCurrentNPhase(i + 1,
                                                                                                              currents_fund.Count),
                                                                    1.0);
                }
            }

            GenericFormulaHelper.SetOperationProperties(currents_fund_sum,
                                                        "A",
                                                        true,
                                                        Shared.PowerWizardColors.GetCurrentNPhase(1, 1),
                                                        1.0);

            if (voltages_fund != null)
            {
                // Fundamental voltages use the voltage color family in the same way, so two
                // entries get GetVoltageNPhase(1, 2) and GetVoltageNPhase(2, 2).
                for (int i = 0; i < voltages_fund.Count; i++)
                {
                    if (voltages_fund.Count > i)
                        GenericFormulaHelper.SetOperationProperties(voltages_fund[i],
                                                                    "V",
                                                                    true,
                                                                    Shared.PowerWizardColors.GetVoltageNPhase(i + 1,
                                                                                                              voltages_fund.Count),
                                                                    1.0);
                }
            }

            GenericFormulaHelper.SetOperationProperties(voltages_fund_sum,
                                                        "V",
                                                        true,
                                                        Shared.PowerWizardColors.GetVoltageNPhase(1, 1),
                                                        1.0);

            // mean values
            GenericFormulaHelper.CopyOperationProperties(currents_fund_mean,
                                                         currents_fund);

            // The mean pairings come last, after their current and voltage sources have been set
            // in this call.
            GenericFormulaHelper.CopyOperationProperties(currents_fund_sum_mean,
                                                         currents_fund_sum);

            GenericFormulaHelper.CopyOperationProperties(voltages_fund_mean,
                                                         voltages_fund);

            GenericFormulaHelper.CopyOperationProperties(voltages_fund_sum_mean,
                                                         voltages_fund_sum);
        }

        /// <summary>
        /// Updates the formula properties (e.g. color, unit) for driven operations for space vector.
        /// </summary>
        /// <param name="config">Electrical configuration.</param>
        /// <param name="i_alpha">Formula for space vector alpha.</param>
        /// <param name="i_beta">Formula for space vector beta.</param>
        /// <param name="y_electr_i">Formula for angle of space vector.</param>
        /// <param name="y_electr_u">Formula for angle of voltage space vector.</param>
        private static void UpdateOperationPropertiesSpaceVector(IPWElectricalConfigSetup config,
                                                                 IPWFormulaInput i_alpha,
                                                                 IPWFormulaInput i_beta,
                                                                 IPWFormulaInput y_electr_i,
                                                                 IPWFormulaInput y_electr_u)
        {
            // Alpha and beta are currents in A with two distinct colors. Each of these four
            // formulas is set directly, with no null check and no derived mean.
            GenericFormulaHelper.SetOperationProperties(i_alpha,
                                                        "A",
                                                        true,
                                                        Shared.PowerWizardColors.SPACEVECTOR_ALPHA,
                                                        1.0);
            GenericFormulaHelper.SetOperationProperties(i_beta,
                                                        "A",
                                                        true,
                                                        Shared.PowerWizardColors.SPACEVECTOR_BETA,
                                                        1.0);
            // The two space vector angles are in radians and reuse the alpha and beta colors: the
            // current angle takes alpha and the voltage angle takes beta.
            GenericFormulaHelper.SetOperationProperties(y_electr_i,
                                                        "rad",
                                                        true,
                                                        Shared.PowerWizardColors.SPACEVECTOR_ALPHA,
                                                        1.0);
            GenericFormulaHelper.SetOperationProperties(y_electr_u,
                                                        "rad",
                                                        true,
                                                        Shared.PowerWizardColors.SPACEVECTOR_BETA,
                                                        1.0);
        }

        /// <summary>
        /// Updates the formula properties (e.g. color, unit) for driven operations for dq0 space vector.
        /// </summary>
        /// <param name="y_mech_npp">Formula for angle of machine.</param>
        /// <param name="i_direct">Formula for direct current.</param>
        /// <param name="i_quadrature">Formula for quadrature current.</param>
        /// <param name="i_zero">Formula for zero current.</param>
        /// <param name="u_direct">Formula for direct voltage.</param>
        /// <param name="u_quadrature">Formula for quadrature voltage.</param>
        /// <param name="u_zero">Formula for zero voltage.</param>
        /// <param name="i_direct_mean">Formula for direct mean current.</param>
        /// <param name="i_quadrature_mean">Formula for quadrature mean current.</param>
        /// <param name="i_zero_mean">Formula for zero mean current.</param>
        /// <param name="u_direct_mean">Formula for direct mean voltage.</param>
        /// <param name="u_quadrature_mean">Formula for quadrature mean voltage.</param>
        /// <param name="u_zero_mean">Formula for zero mean voltage.</param>
        private static void UpdateOperationPropertiesDQ0(IPWFormulaInput y_mech_npp,
                                                         IPWFormulaInput i_direct,
                                                         IPWFormulaInput i_quadrature,
                                                         IPWFormulaInput i_zero,
                                                         IPWFormulaInput u_direct,
                                                         IPWFormulaInput u_quadrature,
                                                         IPWFormulaInput u_zero,
                                                         IPWFormulaInput i_direct_mean,
                                                         IPWFormulaInput i_quadrature_mean,
                                                         IPWFormulaInput i_zero_mean,
                                                         IPWFormulaInput u_direct_mean,
                                                         IPWFormulaInput u_quadrature_mean,
                                                         IPWFormulaInput u_zero_mean)
        {
            // angle of machine or field
            GenericFormulaHelper.SetOperationProperties(y_mech_npp,
                                                        "degree",
                                                        true,
                                                        Shared.PowerWizardColors.ANGLE_1,
                                                        1.0);
            // Direct, Quadrature and Zero current
            GenericFormulaHelper.SetOperationProperties(i_direct, "A", true, Shared.PowerWizardColors.GetCurrentNPhase(1, 1), 1.0);
            // Direct, quadrature and zero currents all share GetCurrentNPhase(1, 1), so they look
            // the same and differ only by their formula. The machine angle above is in degrees,
            // unlike the radian angles of the space vector helper.
            GenericFormulaHelper.SetOperationProperties(i_quadrature, "A", true, Shared.PowerWizardColors.GetCurrentNPhase(1, 1), 1.0);
            GenericFormulaHelper.SetOperationProperties(i_zero, "A", true, Shared.PowerWizardColors.GetCurrentNPhase(1, 1), 1.0);

            // Direct, Quadrature and Zero voltage
            GenericFormulaHelper.SetOperationProperties(u_direct, "V", true, Shared.PowerWizardColors.GetVoltageNPhase(1, 1), 1.0);
            // The three voltage components likewise share GetVoltageNPhase(1, 1) and unit V.
            GenericFormulaHelper.SetOperationProperties(u_quadrature, "V", true, Shared.PowerWizardColors.GetVoltageNPhase(1, 1), 1.0);
            GenericFormulaHelper.SetOperationProperties(u_zero, "V", true, Shared.PowerWizardColors.GetVoltageNPhase(1, 1), 1.0);

            // Direct, Quadrature and Zero mean current
            GenericFormulaHelper.SetOperationProperties(i_direct_mean, "A", true, Shared.PowerWizardColors.GetCurrentNPhase(1, 1), 1.0);
            // The mean D/Q/zero formulas are set directly with the same values instead of being
            // paired with their sources as in the other helpers. A change to the values for the
            // instantaneous components therefore has to be repeated here.
            GenericFormulaHelper.SetOperationProperties(i_quadrature_mean, "A", true, Shared.PowerWizardColors.GetCurrentNPhase(1, 1), 1.0);
            GenericFormulaHelper.SetOperationProperties(i_zero_mean, "A", true, Shared.PowerWizardColors.GetCurrentNPhase(1, 1), 1.0);

            // Direct, Quadrature and Zero mean voltage
            GenericFormulaHelper.SetOperationProperties(u_direct_mean, "V", true, Shared.PowerWizardColors.GetVoltageNPhase(1, 1), 1.0);
            // The mean voltages repeat the voltage settings exactly, unit V and phase 1 of 1, so
            // they look the same as the instantaneous voltages.
            GenericFormulaHelper.SetOperationProperties(u_quadrature_mean, "V", true, Shared.PowerWizardColors.GetVoltageNPhase(1, 1), 1.0);
            GenericFormulaHelper.SetOperationProperties(u_zero_mean, "V", true, Shared.PowerWizardColors.GetVoltageNPhase(1, 1), 1.0);
        }

        #endregion
    }
}
