/*
 * Builds the optional calculation chains of an electrical measurement method as formula
 * operations: dq0 transformation of three-phase currents and voltages, cycle-based harmonic
 * analysis, and fundamental versus harmonic active power and RMS. Each Add method first checks
 * that its optional formula is enabled and possible, then wraps its operations in a named region
 * with start and end comments. Every operation name is prefixed with Identifier. Results go
 * through StoreFormula into backing fields, and then to the matching UpdateOperationProperties
 * call. A nested connector-properties class restores its connector, pole pair count and offset
 * angle from serialized data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core;
using Perception.Core.Serialization;
using Perception.MU;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    abstract partial class ElectricalMeasurementMethod : MeasurementMethod, IPWElectricalMeasurementMethod
    {
        partial class MechanicalConnectorProperties : IMechanicalConnectorProperties, ISerializable
        {
            /// <summary>
            /// Keys under which the three fields are read from SerializationInfo; renaming one
            /// means values stored under the old key are no longer read back.
            /// </summary>
            private const string serConnector = "Connector";
            private const string serPolePairs = "PolePairs";
            private const string serOffAngle = "OffsetAngle";

            /// <summary>
            /// Measurement point, pole pair count and offset angle of the mechanical connector,
            /// filled only by the deserializing constructor in this code.
            /// </summary>
            private IPWMeasurementPoint _connector;
            private int _polePairs;
            private double _offsetAngle;

            public MechanicalConnectorProperties()
            {
            }

            /// <summary>
            /// Deserialization constructor; each GetValue call also gets the field's current value,
            /// which at this point is still null or zero.
            /// </summary>
            private MechanicalConnectorProperties(SerializationInfo info, StreamingContext context)
            {
                _connector = SerializationHelper.GetValue(info, serConnector, _connector);
                _polePairs = SerializationHelper.GetValue(info, serPolePairs, _polePairs);
                _offsetAngle = SerializationHelper.GetValue(info, serOffAngle, _offsetAngle);
            }
        }

        /// <summary>
        /// Adds the dq0 operations for three phases when DQ_0_Transformation is active and
        /// DQ0Settings exists and is valid; the settings flags decide which of the d, q and zero
        /// components of current and voltage, and which cycle means, are built.
        /// </summary>
        protected void AddThreePhaseDQ0TransformationOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput i_1, IPWFormulaInput i_2, IPWFormulaInput i_3, IPWFormulaInput u_1, IPWFormulaInput u_2, IPWFormulaInput u_3, IPWFormulaInput cycleMaster)
        {
            if (formulaHelper == null)
            {
                return;
            }

            IPWMeasurementMethod mMethod = this;
            if (mMethod == null)
            {
                return;
            }

            // A null OptionalFormulas makes the comparison null == false, which is false, so the
            // method carries on; it returns only when the collection exists and lacks the entry.
            if (mMethod.OptionalFormulas?.Contains(PWOptionalFormulas.DQ_0_Transformation) == false)
            {
                return;
            }

            if (mMethod?.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.DQ_0_Transformation) == false)
            {
                return;
            }

            if (DQ0Settings == null)
            {
                return;
            }

            if (DQ0Settings.IsInvalidSetup)
            {
                return;
            }

            IPWFormulaInput i_d = null;
            IPWFormulaInput u_d = null;
            IPWFormulaInput i_q = null;
            IPWFormulaInput u_q = null;
            IPWFormulaInput i_0 = null;
            IPWFormulaInput u_0 = null;

            IPWFormulaInput y_mech = null;
            IPWFormulaInput npp;
            IPWFormulaInput angle = null;
            IPWFormulaInput y_mech_npp = null;

            IPWFormulaInput i_d_mean = null;
            IPWFormulaInput u_d_mean = null;
            IPWFormulaInput i_q_mean = null;
            IPWFormulaInput u_q_mean = null;
            IPWFormulaInput i_0_mean = null;
            IPWFormulaInput u_0_mean = null;

            formulaHelper.AddRegionStart("dq0 computations");

            formulaHelper.AddComment("START of Computing the dq0 signals");

            bool requireDegreesToRads = true;

            // In mechanical mode the electrical angle is the connector's mechanical angle times
            // its pole pair count, both read through aliases named after the connector's
            // identifier.
            if (DQ0Settings.IsMechanicalReferenceAngle)
            {
                var mechanicalConnectorProperties = DQ0Settings.SelectedMechanicalConnectorProperties;
                var m = mechanicalConnectorProperties?.MechanicalConnector;
                npp = formulaHelper.CreateAlias($"{m?.Identifier}.npp", m?.Identifier);
                y_mech = formulaHelper.CreateAlias($"{m?.Identifier}.y_mech", m?.Identifier);

                // Example: with y_mech at 30 degrees and npp at 4 pole pairs, y_mech_npp is 120
                // degrees, which is why it is typed as degrees.
                y_mech_npp = formulaHelper.AddMultiplication(Identifier + ".y_mech_npp", Identifier, y_mech, npp);

                y_mech_npp.SignalType = PWSignalType.deg;
            }
            else
            {
                // Without a selected formula, the saved name and group pair is used if either part
                // is set; if neither is set, y_mech stays null.
                if (DQ0Settings.SelectedOtherFormula == null)
                {
                    if (_savedOtherFormula.Item1 != null || _savedOtherFormula.Item2 != null)
                    {
                        y_mech = formulaHelper.CreateAlias(_savedOtherFormula.Item1, _savedOtherFormula.Item2);
                    }
                }
                else
                {
                    y_mech = formulaHelper.CreateAlias(DQ0Settings.SelectedOtherFormula.Name, DQ0Settings.SelectedOtherFormula.GroupName);
                }

                // This method's own y_electr_i and y_electr_u operations are taken as already in
                // radians, so they skip the conversion; any other reference formula is treated as
                // degrees.
                if (y_mech is IPWFormulaOperation formula)
                {
                    if (formula.Name == Identifier + ".y_electr_i" || formula.Name == Identifier + ".y_electr_u")
                    {
                        requireDegreesToRads = false;
                    }
                }
            }

            // The axis alignment flag is passed to every dq0 operation as 1 or 0.
            int align = 0;

            if (DQ0Settings.AlignAxis)
            {
                align = 1;
            }

            // The chosen angle feeds every dq0 component below, so all of them share one
            // reference.
            angle = ((DQ0Settings.IsMechanicalReferenceAngle) ? y_mech_npp : y_mech);

            //degrees to rads
            if (requireDegreesToRads)
            {
                // Example: the 120 degree angle from above becomes about 2.094 radians before it
                // reaches the transformation.
                angle = formulaHelper.CreateDegreesToRadians(angle);
            }

            if (DQ0Settings.ComputeDQCurrents == true)
            {
                // The integer after the angle selects the component, as this code uses it: 0 for
                // d, 1 for q and 2 for zero; the phase inputs and angle are the same for all
                // three.
                i_d = formulaHelper.AddDQ0Transformation(Identifier + ".i_d", Identifier, i_1, i_2, i_3, angle, 0, 0, align);
                i_q = formulaHelper.AddDQ0Transformation(Identifier + ".i_q", Identifier, i_1, i_2, i_3, angle, 1, 0, align);

                i_d.SignalType = PWSignalType.Current | PWSignalType.Derived;
                i_q.SignalType = PWSignalType.Current | PWSignalType.Derived;
            }

            // Zero components are built separately from d and q, so either group can exist alone.
            if (DQ0Settings.ComputeZeroCurrents == true)
            {
                i_0 = formulaHelper.AddDQ0Transformation(Identifier + ".i_0", Identifier, i_1, i_2, i_3, angle, 2, 0, align);
                i_0.SignalType = PWSignalType.Current | PWSignalType.Derived;
            }

            if (DQ0Settings.ComputeDQVoltages == true)
            {
                u_d = formulaHelper.AddDQ0Transformation(Identifier + ".u_d", Identifier, u_1, u_2, u_3, angle, 0, 0, align);
                u_q = formulaHelper.AddDQ0Transformation(Identifier + ".u_q", Identifier, u_1, u_2, u_3, angle, 1, 0, align);

                u_d.SignalType = PWSignalType.Voltage | PWSignalType.Derived;
                u_q.SignalType = PWSignalType.Voltage | PWSignalType.Derived;
            }

            if (DQ0Settings.ComputeZeroVoltages == true)
            {
                u_0 = formulaHelper.AddDQ0Transformation(Identifier + ".u_0", Identifier, u_1, u_2, u_3, angle, 2, 0, align);
                u_0.SignalType = PWSignalType.Voltage | PWSignalType.Derived;
            }

            // A mean is built only for a component built above, because each block checks the same
            // Compute flag; it averages that component over cycles marked by cycleMaster.
            if (DQ0Settings.ComputeMean == true)
            {
                if (DQ0Settings.ComputeDQCurrents == true)
                {
                    i_d_mean = formulaHelper.AddCycleMean(Identifier + ".i_d_mean", Identifier, i_d, cycleMaster);
                    i_q_mean = formulaHelper.AddCycleMean(Identifier + ".i_q_mean", Identifier, i_q, cycleMaster);

                    i_d_mean.SignalType = PWSignalType.Mean | PWSignalType.Derived | PWSignalType.Current;
                    i_q_mean.SignalType = PWSignalType.Mean | PWSignalType.Derived | PWSignalType.Current;
                }

                if (DQ0Settings.ComputeZeroCurrents == true)
                {
                    i_0_mean = formulaHelper.AddCycleMean(Identifier + ".i_0_mean", Identifier, i_0, cycleMaster);
                    i_0_mean.SignalType = PWSignalType.Mean | PWSignalType.Derived | PWSignalType.Current;
                }

                if (DQ0Settings.ComputeDQVoltages == true)
                {
                    u_d_mean = formulaHelper.AddCycleMean(Identifier + ".u_d_mean", Identifier, u_d, cycleMaster);
                    u_q_mean = formulaHelper.AddCycleMean(Identifier + ".u_q_mean", Identifier, u_q, cycleMaster);

                    u_d_mean.SignalType = PWSignalType.Mean | PWSignalType.Derived | PWSignalType.Voltage;
                    u_q_mean.SignalType = PWSignalType.Mean | PWSignalType.Derived | PWSignalType.Voltage;
                }

                if (DQ0Settings.ComputeZeroVoltages == true)
                {
                    u_0_mean = formulaHelper.AddCycleMean(Identifier + ".u_0_mean", Identifier, u_0, cycleMaster);
                    u_0_mean.SignalType = PWSignalType.Mean | PWSignalType.Derived | PWSignalType.Voltage;
                }
            }

            formulaHelper.AddComment("END of Computing the dq0 signals");
            formulaHelper.AddRegionEnd("dq0 computations");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // Components that were not built are passed as null, so each backing field is handed
            // this run's result for every component.
            StoreFormula( ref _i_direct, i_d, formulaHelper);
            StoreFormula( ref _i_quadrature, i_q, formulaHelper);
            StoreFormula( ref _i_zero, i_0, formulaHelper);
            StoreFormula( ref _u_direct, u_d, formulaHelper);
            StoreFormula( ref _u_quadrature, u_q, formulaHelper);
            StoreFormula( ref _u_zero, u_0, formulaHelper);
            StoreFormula( ref _y_mech_npp, y_mech_npp, formulaHelper);
            StoreFormula( ref _i_direct_mean, i_d_mean, formulaHelper);
            StoreFormula( ref _i_quadrature_mean, i_q_mean, formulaHelper);
            StoreFormula( ref _i_zero_mean, i_0_mean, formulaHelper);
            StoreFormula( ref _u_direct_mean, u_d_mean, formulaHelper);
            StoreFormula( ref _u_quadrature_mean, u_q_mean, formulaHelper);
            StoreFormula( ref _u_zero_mean, u_0_mean, formulaHelper);

            // Gets the same thirteen results, including the nulls, after they have been stored.
            UpdateOperationPropertiesDQ0(y_mech_npp, i_d, i_q, i_0, u_d, u_q, u_0, i_d_mean, i_q_mean, i_0_mean, u_d_mean, u_q_mean, u_0_mean);

            // Marks the reference angle input itself as degrees; in mechanical mode this is the
            // connector's y_mech alias.
            y_mech.SignalType = PWSignalType.deg;
        }


        /// <summary>
        /// Only exactly three currents and three voltages are passed on to the three-phase space
        /// vector method; any other count builds nothing.
        /// </summary>
        protected void AddNPhaseSpaceVectorTransformationOperations( GenericFormulaHelper formulaHelper, List<IPWFormulaInput> currents, List<IPWFormulaInput> voltages)
        {
            if (currents.Count != 3 || voltages.Count != 3)
            {
                return;
            }

            AddThreePhaseSpaceVectorTransformationOperations(formulaHelper, currents[0], currents[1], currents[2], voltages[0], voltages[1], voltages[2]);
        }

        /// <summary>
        /// Same three-by-three check as the space vector wrapper, adding the cycle input that the
        /// dq0 means need.
        /// </summary>
        protected void AddNPhaseDQ0TransformationOperations(GenericFormulaHelper formulaHelper, List<IPWFormulaInput> currents, List<IPWFormulaInput> voltages, IPWFormulaInput cycleInput)
        {
            if (currents.Count != 3 || voltages.Count != 3)
            {
                return;
            }

            AddThreePhaseDQ0TransformationOperations(formulaHelper, currents[0], currents[1], currents[2], voltages[0], voltages[1], voltages[2], cycleInput);
        }

        /// <summary>
        /// Adds one cycle harmonic analysis each for a single current and a single voltage, if
        /// given, when Harmonic_Analysis is active; the rated fundamental frequency defaults to 50.
        /// </summary>
        protected void AddSinglePhaseHarmonicAnalysisOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, IPWFormulaInput i_1, IPWFormulaInput u_1, double ratedFundFrequency = 50)
        {
            if (formulaHelper == null)
            {
                return;
            }

            IPWMeasurementMethod mMethod = this;
            if (mMethod == null)
            {
                return;
            }

            if (mMethod.OptionalFormulas?.Contains(PWOptionalFormulas.Harmonic_Analysis) == false)
            {
                return;
            }

            if (mMethod?.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.Harmonic_Analysis) == false)
            {
                return;
            }

            List<IPWFormulaInput> currents = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltages = new List<IPWFormulaInput>();

            formulaHelper.AddRegionStart("Harmonic Analysis U and I");

            // The rated frequency is turned into a named alias so every harmonic operation refers
            // to the same input, and so it can be stored with the results.
            IPWFormulaInput ratedFundFreq = formulaHelper.AddAlias(Identifier + ".rated_fund_frequency", Identifier, ratedFundFrequency);

            formulaHelper.AddComment("START of Computing the Harmonic Analysis");

            // A null current or voltage is skipped, so each list ends up with zero or one entry.
            if (i_1 != null)
            {
                var ha1 = formulaHelper.AddCycleHarmonicsIEC61000(Identifier + ".I_ha", Identifier, i_1, cycleMaster, ratedFundFreq);
                ha1.SignalType = PWSignalType.RMS | PWSignalType.Current | PWSignalType.Derived;
                currents.Add(ha1);
            }

            if (u_1 != null)
            {
                var ha2 = formulaHelper.AddCycleHarmonicsIEC61000(Identifier + ".U_ha", Identifier, u_1, cycleMaster, ratedFundFreq);
                ha2.SignalType = PWSignalType.RMS | PWSignalType.Voltage | PWSignalType.Derived;
                voltages.Add(ha2);
            }

            formulaHelper.AddComment("END of Computing the Harmonic Analysis");

            formulaHelper.AddRegionEnd("Harmonic Analysis U and I");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // The lists are stored even when empty, which replaces any earlier harmonic results.
            StoreFormula( ref _currents_ha, currents, formulaHelper);
            StoreFormula( ref _voltages_ha, voltages, formulaHelper);

            StoreFormula( ref _ha_rated_fund_frequency_alias, ratedFundFreq, formulaHelper);

            // The as cast gives null when ConfigSetup is not an IPWElectricalConfigSetup, and that
            // null is passed on.
            UpdateOperationPropertiesHarmonicAnalysis((ConfigSetup as IPWElectricalConfigSetup), ratedFundFreq, currents, voltages);
        }

        /// <summary>
        /// Multi-phase form of the harmonic analysis, with one operation for each non-null current
        /// and voltage and the same gating, alias, storing and update steps as the single-phase
        /// form.
        /// </summary>
        protected void AddNPhaseHarmonicAnalysisOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, List<IPWFormulaInput> currents, List<IPWFormulaInput> voltages, double ratedFundFrequency = 50)
        {
            if (formulaHelper == null)
            {
                return;
            }

            IPWMeasurementMethod mMethod = this;
            if (mMethod == null)
            {
                return;
            }

            if (mMethod.OptionalFormulas?.Contains(PWOptionalFormulas.Harmonic_Analysis) == false)
            {
                return;
            }

            if (mMethod?.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.Harmonic_Analysis) == false)
            {
                return;
            }

            List<IPWFormulaInput> newCurrents = new List<IPWFormulaInput>();
            List<IPWFormulaInput> newVoltages = new List<IPWFormulaInput>();

            formulaHelper.AddRegionStart("Harmonic Analysis U and I");

            IPWFormulaInput ratedFundFreq = formulaHelper.AddAlias(Identifier + ".rated_fund_frequency", Identifier, ratedFundFrequency);

            formulaHelper.AddComment("START of Computing the Harmonic Analysis");

            // Names use the 1-based list position and nulls are skipped, so positions are kept:
            // currents a, null, c give I_ha_1 and I_ha_3 and a two-entry list.
            for (int i = 0; i < currents.Count; ++i)
            {
                if (currents[i] != null)
                {
                    var ha1 = formulaHelper.AddCycleHarmonicsIEC61000($"{Identifier}.I_ha_{i + 1}", Identifier, currents[i], cycleMaster, ratedFundFreq);
                    ha1.SignalType = PWSignalType.RMS | PWSignalType.Current | PWSignalType.Derived;
                    newCurrents.Add(ha1);
                }
            }

            for (int i = 0; i < voltages.Count; ++i)
            {
                if (voltages[i] != null)
                {
                    var ha2 = formulaHelper.AddCycleHarmonicsIEC61000($"{Identifier}.U_ha_{i + 1}", Identifier, voltages[i], cycleMaster, ratedFundFreq);
                    ha2.SignalType = PWSignalType.RMS | PWSignalType.Voltage | PWSignalType.Derived;
                    newVoltages.Add(ha2);
                }
            }

            formulaHelper.AddComment("END of Computing the Harmonic Analysis");

            formulaHelper.AddRegionEnd("Harmonic Analysis U and I");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            StoreFormula( ref _currents_ha, newCurrents, formulaHelper);
            StoreFormula( ref _voltages_ha, newVoltages, formulaHelper);

            StoreFormula( ref _ha_rated_fund_frequency_alias, ratedFundFreq, formulaHelper);

            UpdateOperationPropertiesHarmonicAnalysis((ConfigSetup as IPWElectricalConfigSetup), ratedFundFreq, newCurrents, newVoltages);
        }

        /// <summary>
        /// Splits active power and RMS into fundamental and harmonic parts when
        /// Harmonic_Power_Rms_Full is active. With phases above 1 every input list needs at least
        /// that many entries; with phases of 1 or less only entry 0 is read.
        /// </summary>
        protected void AddHarmonicPowerAndRMSOperations(GenericFormulaHelper formulaHelper,
                                                        int phases,
                                                        List<IPWFormulaInput> currents_rms,
                                                        List<IPWFormulaInput> voltages_rms,
                                                        List<IPWFormulaInput> currents_fund,
                                                        List<IPWFormulaInput> voltages_fund,
                                                        List<IPWFormulaInput> cos_phi_funds,
                                                        List<IPWFormulaInput> powers_active)
        {
            if (formulaHelper == null)
            {
                return;
            }

            IPWMeasurementMethod mMethod = this;
            if (mMethod == null)
            {
                return;
            }

            if (mMethod.OptionalFormulas?.Contains(PWOptionalFormulas.Harmonic_Power_Rms_Full) == false)
            {
                return;
            }

            if (mMethod?.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.Harmonic_Power_Rms_Full) == false)
            {
                return;
            }

            // The same list object as the _intermediates field, so unnamed helper operations built
            // below are added straight to the stored list.
            List<IPWFormulaInput> intermediates = _intermediates;

            List<IPWFormulaInput> fundamentalpowers = new List<IPWFormulaInput>();
            IPWFormulaInput power_fundamental = null;

            List<IPWFormulaInput> harmonicpowers = new List<IPWFormulaInput>();
            IPWFormulaInput power_harmonic = null;

            List<IPWFormulaInput> harmonicvoltagerms = new List<IPWFormulaInput>();
            IPWFormulaInput voltage_harmonic_sum = null;

            List<IPWFormulaInput> harmonicrms_currents = new List<IPWFormulaInput>();
            IPWFormulaInput current_harmonic_sum = null;

            formulaHelper.AddRegionStart("Harmonic Active power and Harmonic RMS");

            formulaHelper.AddComment("START of Computing the Fundamental active power");

            // Per phase, fundamental power is fundamental current times fundamental voltage times
            // the fundamental cos phi, and the phase results are summed into P_fund.
            if (phases > 1)
            {
                for (int i = 0; i < phases; ++i)
                {
                    // Example: 4.3 A times 230 V times 0.99 gives 979.11 W for that phase.
                    IPWFormulaInput fundamentalpower = formulaHelper.AddMultiplication($"{Identifier}.Harmonics.P_fund_{i + 1}", Identifier + ".Harmonics", currents_fund[i], voltages_fund[i], cos_phi_funds[i]);
                    fundamentalpowers.Add(fundamentalpower);
                }

                power_fundamental = formulaHelper.AddSum(Identifier + ".Harmonics.P_fund", Identifier + ".Harmonics", fundamentalpowers.ToArray());
            }
            else
            {
                power_fundamental = formulaHelper.AddMultiplication(Identifier + ".Harmonics.P_fund", Identifier + ".Harmonics", currents_fund[0], voltages_fund[0], cos_phi_funds[0]);
            }

            formulaHelper.AddComment("END of Computing the Fundamental active power");

            formulaHelper.AddComment("START of Computing the Harmonic active power");

            // Harmonic power is the measured active power minus the fundamental power; the
            // multi-phase path subtracts per phase and then sums, and it depends on
            // fundamentalpowers filled in the loop above.
            if (phases > 1)
            {
                for (int i = 0; i < phases; ++i)
                {
                    // Continuing the example, 1000 W active minus 979.11 W fundamental gives 20.89
                    // W harmonic for that phase.
                    IPWFormulaInput harmonicpower = formulaHelper.AddSubtract($"{Identifier}.Harmonics.P_harm_{i + 1}", Identifier + ".Harmonics", powers_active[i], fundamentalpowers[i]);
                    harmonicpowers.Add(harmonicpower);
                }

                power_harmonic = formulaHelper.AddSum(Identifier + ".Harmonics.P_harm", Identifier + ".Harmonics", harmonicpowers.ToArray());

            }
            else
            {
                // The single-phase path subtracts the fundamental total directly, because
                // fundamentalpowers stays empty when phases is 1 or less.
                power_harmonic = formulaHelper.AddSubtract(Identifier + ".Harmonics.P_harm", Identifier + ".Harmonics", powers_active[0], power_fundamental);
            }

            formulaHelper.AddComment("END of Computing the Harmonic active power");


            formulaHelper.AddComment("START of computing the Harmonic voltage RMS values");
            // Harmonic voltage RMS per phase is sqrt(U_rms squared minus U_fund squared); only the
            // square root gets a name, and the squares and difference are kept as intermediates.
            if (phases > 1)
            {
                for (int i = 0; i < phases; ++i)
                {
                    // Example: U_rms 230.5 and U_fund 230 give 53130.25 minus 52900, which is
                    // 230.25, and a square root of about 15.17 V.
                    var voltage_harmonic = formulaHelper.CreateMultiplication(voltages_rms[i], voltages_rms[i]);
                    intermediates.Add(voltage_harmonic);

                    var voltage_fundamental = formulaHelper.CreateMultiplication(voltages_fund[i], voltages_fund[i]);
                    intermediates.Add(voltage_fundamental);

                    var diff = formulaHelper.CreateSubtract(voltage_harmonic, voltage_fundamental);
                    intermediates.Add(diff);

                    var square_root = formulaHelper.AddSqrt($"{Identifier}.Harmonics.U_harm_{i + 1}", Identifier + ".Harmonics", diff);
                    harmonicvoltagerms.Add(square_root);
                }

                // The per-phase harmonic voltages are summed and then divided by the phase count,
                // so the SIGMA result is their average: 15, 12 and 9 V over 3 phases give 12 V.
                var sumup = formulaHelper.CreateSum(harmonicvoltagerms.ToArray());
                intermediates.Add(sumup);

                voltage_harmonic_sum = formulaHelper.AddDivide(Identifier + ".Harmonics." + SpecialCharactersAndNames.SIGMA + "_U_harm", Identifier + ".Harmonics", sumup, phases);
            }
            else
            {
                // Single phase keeps the same square-difference steps and names the square root
                // U_harm directly, without averaging.
                var voltage_harmonic = formulaHelper.CreateMultiplication(voltages_rms[0], voltages_rms[0]);
                intermediates.Add(voltage_harmonic);

                var voltage_fundamental = formulaHelper.CreateMultiplication(voltages_fund[0], voltages_fund[0]);
                intermediates.Add(voltage_fundamental);

                var diff = formulaHelper.CreateSubtract(voltage_harmonic, voltage_fundamental);
                intermediates.Add(diff);

                voltage_harmonic_sum = formulaHelper.AddSqrt(Identifier + ".Harmonics.U_harm", Identifier + ".Harmonics", diff);
            }
            formulaHelper.AddComment("END of computing the Harmonic voltage RMS values");


            formulaHelper.AddComment("START of computing the Harmonic current RMS values");
            // Currents follow the same steps as voltages: per-phase sqrt(I_rms squared minus
            // I_fund squared), then the average over phases, or a single named root for one phase.
            if (phases > 1)
            {
                for (int i = 0; i < phases; ++i)
                {
                    var current_harmonic = formulaHelper.CreateMultiplication(currents_rms[i], currents_rms[i]);
                    intermediates.Add(current_harmonic);

                    var current_fundamental = formulaHelper.CreateMultiplication(currents_fund[i], currents_fund[i]);
                    intermediates.Add(current_fundamental);

                    var diff = formulaHelper.CreateSubtract(current_harmonic, current_fundamental);
                    intermediates.Add(diff);

                    var square_root = formulaHelper.AddSqrt($"{Identifier}.Harmonics.I_harm_{i + 1}", Identifier + ".Harmonics", diff);
                    harmonicrms_currents.Add(square_root);
                }

                var sumup = formulaHelper.CreateSum(harmonicrms_currents.ToArray());
                intermediates.Add(sumup);

                // Dividing by phases averages the per-phase harmonic currents under the SIGMA
                // name.
                current_harmonic_sum = formulaHelper.AddDivide(Identifier + ".Harmonics." + SpecialCharactersAndNames.SIGMA + "_I_harm", Identifier + ".Harmonics", sumup, phases);
            }
            else
            {
                var current_harmonic = formulaHelper.CreateMultiplication(currents_rms[0], currents_rms[0]);
                intermediates.Add(current_harmonic);

                var current_fundamental = formulaHelper.CreateMultiplication(currents_fund[0], currents_fund[0]);
                intermediates.Add(current_fundamental);

                var diff = formulaHelper.CreateSubtract(current_harmonic, current_fundamental);
                intermediates.Add(diff);

                current_harmonic_sum = formulaHelper.AddSqrt(Identifier + ".Harmonics.I_harm", Identifier + ".Harmonics", diff);
            }
            formulaHelper.AddComment("END of computing the Harmonic current RMS values");

            formulaHelper.AddRegionEnd("Harmonic Active power and Harmonic RMS");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // Intermediates are stored back into their own field along with the named results, so
            // the helper operations are kept with the results that use them.
            StoreFormula( ref _intermediates, intermediates, formulaHelper);
            StoreFormula( ref _powers_fundamental_active, fundamentalpowers, formulaHelper);
            StoreFormula( ref _power_fundamental, power_fundamental, formulaHelper);
            StoreFormula( ref _powers_harmonic_active, harmonicpowers, formulaHelper);
            StoreFormula( ref _power_harmonic, power_harmonic, formulaHelper);
            StoreFormula( ref _voltages_rms_harmonic, harmonicvoltagerms, formulaHelper);
            StoreFormula( ref _voltage_harmonic_sum, voltage_harmonic_sum, formulaHelper);
            StoreFormula( ref _currents_rms_harmonic, harmonicrms_currents, formulaHelper);
            StoreFormula( ref _current_harmonic_sum, current_harmonic_sum, formulaHelper);

            // Gets every per-phase list and each total, after storing, with the electrical config
            // setup or null.
            UpdateOperationPropertiesHarmonicPower((ConfigSetup as IPWElectricalConfigSetup), fundamentalpowers, power_fundamental, harmonicpowers, power_harmonic, harmonicvoltagerms, voltage_harmonic_sum, harmonicrms_currents, current_harmonic_sum);
        }

        /// <summary>
        /// True when the operation's name and group both match the saved reference-angle formula
        /// pair used as the dq0 fallback.
        /// </summary>
        private bool IsSavedOtherFormula(IPWFormulaOperation f)
        {
            return (f.Name == _savedOtherFormula.Item1 && f.GroupName == _savedOtherFormula.Item2);
        }
    }
}
