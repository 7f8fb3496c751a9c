/*
 * Builds the formula chains for fundamental-frequency quantities: phase angle and its cosine per
 * voltage/current pair, optional angles relative to the first voltage, fundamental RMS values with
 * per-phase and collective averages, and space vector signals. Each Add method checks the helper,
 * the cast to IPWMeasurementMethod and its optional formula flag. It then emits formulas into the
 * helper between a region start and end, stores the results into fields through StoreFormula and
 * hands them to the matching UpdateOperationProperties method. The phi and N-phase RMS methods
 * append helper inputs to the shared _intermediates list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.MU.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    internal abstract partial class ElectricalMeasurementMethod : MeasurementMethod, IPWElectricalMeasurementMethod, IMUSettingsElectrical
    {
        #region Cos Phi & Phi of Fundamental

        //phi of each, and the phase relative to the u1 of the imean.  Also count cos phi of fund.
        /// <summary>
        /// Adds the phi cos phi net operations.
        /// </summary>
        /// <param name="formulaHelper">The formula helper.</param>
        /// <param name="cycleMaster">The cycle master.</param>
        /// <param name="currents">The currents.</param>
        /// <param name="voltages">The voltages.</param>
        /// <param name="addAnglesToU1">if set to <c>true</c> [add angles to u1].</param>
        /// <param name="cos_phi_funds">The cos phi funds.</param>
        protected void AddNPhasePhiCosPhiOperations(GenericFormulaHelper formulaHelper,
            IPWFormulaInput cycleMaster, List<IPWFormulaInput> currents,
            List<IPWFormulaInput> voltages, bool addAnglesToU1,
            List<IPWMainMeterConfigSetupInfo> mainMeterInfos,
            out List<IPWFormulaInput> cos_phi_funds)
        {
            // Created before any check, so every early return below still hands the caller an
            // empty, non-null list; it only fills with one cosine per phase when all checks pass.
            cos_phi_funds = new List<IPWFormulaInput>();

            if (formulaHelper == null)
            {
                return;
            }

            // Phases are paired by index, so voltages[i] belongs to currents[i]; lists of
            // different length produce no formulas at all.
            if (currents.Count != voltages.Count)
            {
                return;
            }

            int len = currents.Count;
            IPWMeasurementMethod method = this as IPWMeasurementMethod;
            if (method == null)
            {
                return;
            }

            // With ?., a null OptionalFormulas gives null, and null == false is false, so the
            // method only stops when the collection exists and lacks PhiFundamentalAndCosPhi; the
            // same rule holds for PossibleOptionalFormulas below.
            if (method.OptionalFormulas?.Contains(PWOptionalFormulas.PhiFundamentalAndCosPhi) == false)
            {
                return;
            }

            if (method.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.PhiFundamentalAndCosPhi) == false)
            {
                return;
            }

            // This local refers to the same list object as the _intermediates field, so the helper
            // inputs added to it below land in the field's list before StoreFormula runs.
            List<IPWFormulaInput> intermediates = _intermediates;
            List<IPWFormulaInput> phi_funds = new List<IPWFormulaInput>();
            List<IPWFormulaInput> phi_funds_mean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> cos_phi_funds_mean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> angles_to_u1 = new List<IPWFormulaInput>();
            List<IPWFormulaInput> angles_to_u1_mean = new List<IPWFormulaInput>();

            //copmute cos phi of fundamental
            //computing the I2/Isum

            IPWFormulaInput min_freqFund;

            // The lower frequency bound is published once as a named alias, and every cycle-based
            // phase formula below references that one alias.
            var freq = GetMinFundamentalFrequency();

            formulaHelper.AddRegionStart("Phi and Cos Phi");
            min_freqFund = formulaHelper.AddAlias(Identifier + ".Min_fund_frequency", Identifier, freq);

            formulaHelper.AddComment("START of Computing the phi and cos phi of the fundamental");
            // Computing the phase angle of the fundamentals of all voltages and currents
            MainMeterConfigSetupInfo phi = GetMainMeterInfo(mainMeterInfos, PWConfigSetupInfoId.PhiFund);
            for (int i = 0; i < len; i++)
            {
                // One phase formula per voltage/current pair, named with the one-based phase
                // number, so index 0 gives Identifier.<PHI>_fund_1.
                IPWFormulaInput phase_fund = formulaHelper.AddCycleFundamentalPhase(
                    string.Format("{0}.{1}_fund_{2}", Identifier,
                    SpecialCharactersAndNames.PHI, i + 1), Identifier, voltages[i], currents[i], cycleMaster,
                    min_freqFund);

                phase_fund.SignalType = PWSignalType.PhaseAngle;
                phi_funds.Add(phase_fund);

                // The per-phase setup info is looked up by the enum value 1000 + i, so the third
                // phase (i = 2) uses 1002; an id that is not in the list yields
                // MainMeterConfigSetupInfo.Empty.
                MainMeterConfigSetupInfo derived = GetMainMeterInfo(mainMeterInfos, (PWConfigSetupInfoId)(1000 + i));
                derived.AddLoadIndicator(phase_fund as IPWDataProvider, derived.Name);
                // The same phase formula is registered twice, in the per-phase info and in the
                // shared PhiFund info, both times under the per-phase info's name.
                phi.AddLoadIndicator(phase_fund as IPWDataProvider, derived.Name);
            }

            // Averages are built once for the whole list after the loop, using the diagram's
            // averaging time and sample inputs, which are null when there is no Diagram.
            formulaHelper.AddAverageMeanItems(phi_funds, ref phi_funds_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

            //computing the cosine of phase angle of the fundamentals
            for (int i = 0; i < len; i++)
            {
                // Reads phi_funds[i], so this loop relies on the first loop having produced
                // exactly len entries in the same index order.
                IPWFormulaInput cos_fund = formulaHelper.AddCosine(
                    string.Format("{0}.Cos{1}_fund_{2}", Identifier,
                    SpecialCharactersAndNames.PHI, i + 1), Identifier, phi_funds[i]);

                cos_fund.SignalType = PWSignalType.PhaseAngle2;
                cos_phi_funds.Add(cos_fund);
            }

            formulaHelper.AddAverageMeanItems(cos_phi_funds, ref cos_phi_funds_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

            formulaHelper.AddComment("END of Computing the phi and cos phi of the fundamental");
            formulaHelper.AddRegionEnd("Phi and Cos Phi");

            // Attention: not considered configsetupinfo for this add angles
            //      - if someone uses it, take it also into config setup, i.e. change 
            //        _angle* to config set info, and also the calculations references

            if (addAnglesToU1)
            {
                // The angles block is emitted only on request and, unlike the phi formulas, is not
                // registered with any main meter setup info.
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // Computing the angles of voltages and currents relatively to u_1
                // the angle of U1 relative to U1 is 0 by definition
                formulaHelper.AddRegionStart("Angles to u1");
                formulaHelper.AddComment("START of Computing the angles to u1");

                // U1 is the reference for all angles in this block, so its angle is the constant
                // alias "0" rather than a measured phase.
                IPWFormulaInput phase_u1 = formulaHelper.AddAlias(
                    Identifier + "." + SpecialCharactersAndNames.PHI + "_u1", Identifier, "0"); // because we already know the angle of u1 -> 0

                // Create* calls take no name; their results are unnamed helper inputs collected in
                // intermediates, while only the Add* results are named under Identifier.
                IPWFormulaInput i1angle = formulaHelper.CreateRadiansToDegrees(phi_funds[0]);

                // Current angle relative to U1 is 0 minus phi_1 in degrees; a converted phi_1 of
                // 30 gives -30.
                IPWFormulaInput angle_u1i1 = formulaHelper.AddSubtract(
                    Identifier + "." + SpecialCharactersAndNames.PHI + "_u1_i1", Identifier,
                    phase_u1, i1angle);

                intermediates.Add(i1angle);

                // Entries go in pairs, voltage then current, so angles_to_u1 ends up as u1, i1,
                // u2, i2, … with 2 * len items, and the mean loop below depends on that order.
                angles_to_u1.Add(phase_u1);
                angles_to_u1.Add(angle_u1i1);

                phase_u1.SignalType = PWSignalType.VoltagePhaseAngle;
                angle_u1i1.SignalType = PWSignalType.CurrentPhaseAngle;

                // Starts at 1 because phase 1 was handled above against the fixed zero reference.
                for (int i = 1; i < len; i++)
                {
                    // Phase of voltage i measured against voltages[0] over the same cycle master
                    // and frequency bound; it is then converted to degrees and named
                    // <PHI>_u1_u{i+1}.
                    IPWFormulaInput phase_fund = formulaHelper.CreateCycleFundamentalPhase(
                        voltages[i], voltages[0], cycleMaster, min_freqFund);

                    IPWFormulaInput phase_normalized = formulaHelper.AddRadiansToDegrees(
                        string.Format("{0}.{1}_u1_u{2}", Identifier, SpecialCharactersAndNames.PHI, i + 1),
                        Identifier, phase_fund);

                    IPWFormulaInput ixangle = formulaHelper.CreateRadiansToDegrees(phi_funds[i]);

                    // The current angle subtracts that phase's phi from its voltage angle: a
                    // voltage at -120 and a phi of 30 give -150, named <PHI>_u1_i{i+1}.
                    IPWFormulaInput angle_uxux = formulaHelper.AddSubtract(
                        string.Format("{0}.{1}_u1_i{2}", Identifier, SpecialCharactersAndNames.PHI, i + 1), Identifier,
                        phase_normalized, ixangle);

                    intermediates.Add(phase_fund);
                    intermediates.Add(ixangle);

                    angles_to_u1.Add(phase_normalized);
                    angles_to_u1.Add(angle_uxux);

                    phase_normalized.SignalType = PWSignalType.VoltagePhaseAngle;
                    angle_uxux.SignalType = PWSignalType.CurrentPhaseAngle;
                }

                // U1's constant zero gets a linked mean item instead of an average, which is why
                // the loop after it starts at index 1.
                formulaHelper.AddLinkedMeanItem(phase_u1, ref angles_to_u1_mean, Identifier);

                // Each remaining angle is averaged on its own by wrapping it in a one-item list,
                // with the same mean list passed by ref every time; for three phases this covers
                // the five entries i1, u2, i2, u3, i3.
                for (int i = 1; i < angles_to_u1.Count; i++)
                {
                    formulaHelper.AddAverageMeanItems(new List<IPWFormulaInput> { angles_to_u1[i] }, ref angles_to_u1_mean,
                       Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                }

                formulaHelper.AddComment("END of Computing the angles to u1");
                formulaHelper.AddRegionEnd("Angles to u1");
            }

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // Storage runs after all regions are closed; when the angles block was skipped, both
            // angle lists are still stored, just empty.
            StoreFormula(ref this._intermediates, intermediates, formulaHelper);
            StoreFormula(ref this._phi_funds, phi_funds, formulaHelper);
            StoreFormula(ref this._phi_funds_mean, phi_funds_mean, formulaHelper);
            StoreFormula(ref this._cos_phi_funds, cos_phi_funds, formulaHelper);
            StoreFormula(ref this._cos_phi_funds_mean, cos_phi_funds_mean, formulaHelper);
            StoreFormula(ref this._angles_to_u1, angles_to_u1, formulaHelper);
            StoreFormula(ref this._angles_to_u1_mean, angles_to_u1_mean, formulaHelper);
            StoreFormula(ref this._min_fund_frequency_alias, min_freqFund, formulaHelper);

            // ConfigSetup is passed with an as cast, so a setup that does not implement
            // IPWElectricalConfigSetup arrives as null.
            UpdateOperationPropertiesPhiCosPhi(
                this.ConfigSetup as IPWElectricalConfigSetup, min_freqFund, cos_phi_funds,
                phi_funds, angles_to_u1, cos_phi_funds_mean, phi_funds_mean, angles_to_u1_mean);
        }

        /// <summary>
        /// Linear search that returns the first info whose Id matches; a null list or no match
        /// returns MainMeterConfigSetupInfo.Empty, while a match whose concrete type is not
        /// MainMeterConfigSetupInfo yields null from the as cast.
        /// </summary>
        private MainMeterConfigSetupInfo GetMainMeterInfo(List<IPWMainMeterConfigSetupInfo> mainMeterInfos,
            PWConfigSetupInfoId id)
        {
            if (mainMeterInfos != null)
            {
                foreach (IPWMainMeterConfigSetupInfo info in mainMeterInfos)
                {
                    if (info.Id == id)
                    {
                        return info as MainMeterConfigSetupInfo;
                    }
                }
            }
            return MainMeterConfigSetupInfo.Empty;
        }
        #endregion

        #region RMS Of Fundamental

        /// <summary>
        /// Adds the single phase current fundamental RMS operations.
        /// </summary>
        /// <param name="formulaHelper">The formula helper.</param>
        /// <param name="i_1">The i_1.</param>
        /// <param name="u_1">The u_1.</param>
        protected void AddSinglePhaseFundamentalRMSOperations(GenericFormulaHelper formulaHelper,
            IPWFormulaInput cycleMaster,
            IPWFormulaInput i_1, IPWFormulaInput u_1, out List<IPWFormulaInput> currents_fund, out List<IPWFormulaInput> voltages_fund)
        {
            // Single-phase variant: one current and one voltage, with no collective sums and no
            // entries added to intermediates.
            currents_fund = new List<IPWFormulaInput>();
            voltages_fund = new List<IPWFormulaInput>();
            // Same guard order as the phi method: stop on a missing helper, a failed cast, or a
            // flag collection that exists and lacks RmsFundamental.
            if (formulaHelper == null)
            {
                return;
            }

            IPWMeasurementMethod method = this as IPWMeasurementMethod;
            if (method == null)
            {
                return;
            }

            if (method.OptionalFormulas?.Contains(PWOptionalFormulas.RmsFundamental) == false)
            {
                return;
            }

            if (method.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.RmsFundamental) == false)
            {
                return;
            }

            List<IPWFormulaInput> currents_fund_mean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltages_fund_mean = new List<IPWFormulaInput>();

            IPWFormulaInput min_freqFund;

            var freq = GetMinFundamentalFrequency();

            formulaHelper.AddRegionStart("Fundamental U and I");
            // The alias is named Min_fundrms_frequency, not the phi region's Min_fund_frequency,
            // and is stored in its own field.
            min_freqFund = formulaHelper.AddAlias(Identifier + ".Min_fundrms_frequency", Identifier, freq);

            formulaHelper.AddComment("START of Computing the RMS of the fundamentals");
            IPWFormulaInput current_fund = formulaHelper.AddCycleFundamentalRMS(
              Identifier + ".I_fund", Identifier, i_1, cycleMaster, min_freqFund);

            //placing it in a list and averaging collects all right items
            currents_fund.Add(current_fund);
            // The one-item list goes through the same list-based averaging the N-phase method uses
            // for its full lists.
            formulaHelper.AddAverageMeanItems(currents_fund, ref currents_fund_mean, Identifier, 
                Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

            IPWFormulaInput voltage_fund = formulaHelper.AddCycleFundamentalRMS(
                Identifier + ".U_fund", Identifier, u_1, cycleMaster, min_freqFund);

            //placing it in a list and averaging collects all right items
            voltages_fund.Add(voltage_fund);
            formulaHelper.AddAverageMeanItems(voltages_fund, ref voltages_fund_mean, Identifier,
                Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

            current_fund.SignalType = PWSignalType.FundamentalRmsCurrent;
            voltage_fund.SignalType = PWSignalType.FundamentalRmsVoltage;

            formulaHelper.AddComment("END of Computing the RMS of the fundamentals");
            formulaHelper.AddRegionEnd("Fundamental U and I");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // Store the formula and/or update the operation properties
            StoreFormula(ref this._currents_fund, currents_fund, formulaHelper);
            StoreFormula(ref this._currents_fund_mean, currents_fund_mean, formulaHelper);
            StoreFormula(ref this._voltages_fund, voltages_fund, formulaHelper);
            StoreFormula(ref this._voltages_fund_mean, voltages_fund_mean, formulaHelper);
            StoreFormula(ref this._min_fundrms_frequency_alias, min_freqFund, formulaHelper);
            
            // Update Operation Properties
            UpdateOperationPropertiesFundamentalRMS(this.ConfigSetup as IPWElectricalConfigSetup, min_freqFund,
                currents_fund, null, voltages_fund, null, currents_fund_mean, null, voltages_fund_mean, null);
        }

        /// <summary>
        /// Adds the three phase current fundamental RMS operations.
        /// </summary>
        /// <param name="formulaHelper">The formula helper.</param>
        /// <param name="i_1">The i_1.</param>
        /// <param name="u_1">The u_1.</param>
        /// <param name="i_2">The i_2.</param>
        /// <param name="u_2">The u_2.</param>
        /// <param name="i_3">The i_3.</param>
        /// <param name="u_3">The u_3.</param>
        protected void AddThreePhaseFundamentalRMSOperations(GenericFormulaHelper formulaHelper, 
            IPWFormulaInput cycleMaster, IPWFormulaInput i_1, 
            IPWFormulaInput u_1, IPWFormulaInput i_2, IPWFormulaInput u_2, IPWFormulaInput i_3, IPWFormulaInput u_3,
            out List<IPWFormulaInput> currents_fund, out List<IPWFormulaInput> voltages_fund)
        {
            // Wraps the three phases into index-aligned lists, pairing i_1 with u_1, i_2 with u_2
            // and i_3 with u_3, and delegates all work to the N-phase method.
            AddNPhaseFundamentalRMSOperations(formulaHelper, cycleMaster,
                new List<IPWFormulaInput>() { i_1, i_2, i_3 },
                new List<IPWFormulaInput>() { u_1, u_2, u_3 }, out currents_fund, out voltages_fund);
        }

        /// <summary>
        /// Adds the n phase fundamental RMS operations.
        /// </summary>
        /// <param name="formulaHelper">The formula helper.</param>
        /// <param name="cycleMaster">The cycle master.</param>
        /// <param name="currents">The currents.</param>
        /// <param name="voltages">The voltages.</param>
        protected void AddNPhaseFundamentalRMSOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, 
            List<IPWFormulaInput> currents, List<IPWFormulaInput> voltages,
            out List<IPWFormulaInput> currents_fund, out List<IPWFormulaInput> voltages_fund)
        {
            // Same pattern as the phi method: empty out lists first, then stop on a missing
            // helper, unequal counts, a failed cast or an explicitly absent RmsFundamental flag.
            currents_fund = new List<IPWFormulaInput>();
            voltages_fund = new List<IPWFormulaInput>();

            if (formulaHelper == null)
            {
                return;
            }

            if (currents.Count != voltages.Count)
            {
                return;
            }

            int len = currents.Count;
            IPWMeasurementMethod method = this as IPWMeasurementMethod;
            if (method == null)
            {
                return;
            }

            if (method.OptionalFormulas?.Contains(PWOptionalFormulas.RmsFundamental) == false)
            {
                return;
            }

            if (method.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.RmsFundamental) == false)
            {
                return;
            }

            // Refers to the field's own list, so the two sums added below end up in
            // _intermediates.
            List<IPWFormulaInput> intermediates = _intermediates;
            List<IPWFormulaInput> currents_fund_mean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltages_fund_mean = new List<IPWFormulaInput>();
            IPWFormulaInput current_fund_sum, voltage_fund_sum, current_fund_sum_mean, voltage_fund_sum_mean;

            IPWFormulaInput min_freqFund;

            var freq = GetMinFundamentalFrequency();

            formulaHelper.AddRegionStart("Fundamental U and I");
            min_freqFund = formulaHelper.AddAlias(Identifier + ".Min_fundrms_frequency", Identifier, freq);

            // currents
            formulaHelper.AddComment("START of Computing the RMS voltage signals of the fundamentals");
            // Each current channel gets its own cycle-based fundamental RMS, named I_fund_1,
            // I_fund_2, … in input order.
            for (int i = 0; i < len; i++)
            {
                IPWFormulaInput currentFund = formulaHelper.AddCycleFundamentalRMS(string.Format("{0}.I_fund_{1}", Identifier, i + 1), Identifier, currents[i], cycleMaster,
                    min_freqFund);
                currentFund.SignalType = PWSignalType.FundamentalRmsCurrent;
                currents_fund.Add(currentFund);
            }
            formulaHelper.AddAverageMeanItems(currents_fund, ref currents_fund_mean, Identifier, 
                Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

            //calculate the collective current
            formulaHelper.AddComment("Computing the mean (or collective) current");
            // The collective current is the plain arithmetic mean of the per-phase fundamentals:
            // the sum is an unnamed intermediate divided by the count, so 10, 11 and 12 A give 33
            // / 3 = 11 A under <SIGMA>_I_fund.
            IPWFormulaInput current_sum = formulaHelper.CreateSum(currents_fund.ToArray());
            intermediates.Add(current_sum);
            current_fund_sum = formulaHelper.AddDivide(
                Identifier + "." + SpecialCharactersAndNames.SIGMA + "_I_fund",
                Identifier, current_sum, currents_fund.Count);

            // The collective value gets a single AddAverageMean instead of the list-based
            // averaging used for the per-phase signals.
            current_fund_sum_mean = formulaHelper.AddAverageMean(current_fund_sum, Identifier,
                    Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

            current_fund_sum.SignalType = PWSignalType.FundamentalRmsCurrentCollective;
            formulaHelper.AddComment("END of Computing the RMS current signals of the fundamentals");

            // voltages
            formulaHelper.AddComment("START of Computing the RMS voltage signals of the fundamentals");
            // Voltages follow the current pattern, named U_fund_1, U_fund_2, … in input order.
            for (int i = 0; i < len; i++)
            {
                IPWFormulaInput voltageFund = formulaHelper.AddCycleFundamentalRMS(string.Format("{0}.U_fund_{1}", Identifier, i + 1), Identifier, voltages[i], cycleMaster,
                    min_freqFund);
                voltageFund.SignalType = PWSignalType.FundamentalRmsVoltage;
                voltages_fund.Add(voltageFund);
            }
            formulaHelper.AddAverageMeanItems(voltages_fund, ref voltages_fund_mean, Identifier,
                Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
            
            // calculate the collective voltage
            formulaHelper.AddComment("Computing the mean (or collective) voltage");
            // Collective voltage is the sum of the per-phase fundamental voltages divided by their
            // count, so 230, 231 and 232 V give 693 / 3 = 231 V.
            IPWFormulaInput voltage_sum = formulaHelper.CreateSum(voltages_fund.ToArray());
            intermediates.Add(voltage_sum);
            voltage_fund_sum = formulaHelper.AddDivide(
                Identifier + "." + SpecialCharactersAndNames.SIGMA + "_U_fund",
                Identifier, voltage_sum, voltages_fund.Count);
            voltage_fund_sum_mean = formulaHelper.AddAverageMean(voltage_fund_sum, Identifier,
                    Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
            voltage_fund_sum.SignalType = PWSignalType.FundamentalRmsVoltageCollective;
            formulaHelper.AddComment("END of Computing the RMS voltage signals of the fundamentals");

            formulaHelper.AddRegionEnd("Fundamental U and I");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // Store the formula and/or update the operation properties
            StoreFormula(ref this._intermediates, intermediates, formulaHelper);
            // The per-phase lists, their means, the alias and the four collective inputs are each
            // kept in their own field before the update call.
            StoreFormula(ref this._currents_fund, currents_fund, formulaHelper);
            StoreFormula(ref this._currents_fund_mean, currents_fund_mean, formulaHelper);
            StoreFormula(ref this._voltages_fund, voltages_fund, formulaHelper);
            StoreFormula(ref this._voltages_fund_mean, voltages_fund_mean, formulaHelper);
            StoreFormula(ref this._min_fundrms_frequency_alias, min_freqFund, formulaHelper);
            StoreFormula(ref this._currents_fund_sum, current_fund_sum, formulaHelper);
            StoreFormula(ref this._currents_fund_sum_mean, current_fund_sum_mean, formulaHelper);
            StoreFormula(ref this._voltages_fund_sum, voltage_fund_sum, formulaHelper);
            StoreFormula(ref this._voltages_fund_sum_mean, voltage_fund_sum_mean, formulaHelper);
            
            // Update Operation Properties
            UpdateOperationPropertiesFundamentalRMS(this.ConfigSetup as IPWElectricalConfigSetup, min_freqFund,
                currents_fund, current_fund_sum,
                voltages_fund, voltage_fund_sum,
                currents_fund_mean, current_fund_sum_mean,
                voltages_fund_mean, voltage_fund_sum_mean);
        }
        #endregion

        #region Space Vector (alpha, beta) of Fundamental

        /// <summary>
        /// Adds the three phase space vector transform.
        /// </summary>
        /// <param name="formulaHelper">The formula helper.</param>
        /// <param name="i_1">The i_1.</param>
        /// <param name="i_2">The i_2.</param>
        /// <param name="i_3">The i_3.</param>
        /// <param name="u_1">The u_1.</param>
        /// <param name="u_2">The u_2.</param>
        /// <param name="u_3">The u_3.</param>
        protected void AddThreePhaseSpaceVectorTransformationOperations(GenericFormulaHelper formulaHelper,
            IPWFormulaInput i_1, IPWFormulaInput i_2, IPWFormulaInput i_3,
            IPWFormulaInput u_1, IPWFormulaInput u_2, IPWFormulaInput u_3)
        {
            // Unlike the other methods there are no out lists; the results live in locals that
            // stay null unless their Calculate flag is set.
            if (formulaHelper == null)
            {
                return;
            }

            IPWMeasurementMethod method = this as IPWMeasurementMethod;
            if (method == null)
            {
                return;
            }

            if (method.OptionalFormulas?.Contains(PWOptionalFormulas.SpaceVector) == false)
            {
                return;
            }

            if (method.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.SpaceVector) == false)
            {
                return;
            }

            IPWFormulaInput i_alpha = null;
            IPWFormulaInput i_beta = null;
            IPWFormulaInput y_electr_i = null;
            IPWFormulaInput y_electr_u = null;

            formulaHelper.AddRegionStart("Space vector computations");

            formulaHelper.AddComment("START of Computing the space vector signals");
            // The last argument selects the transform output: 0 here for alpha, 1 for beta, and 4
            // for the angle signals of both currents and voltages.
            if (CalculateCurrentAlpha)
            {
                // i_alpha
                i_alpha = formulaHelper.AddSpaceVectorTransformation(Identifier + ".i_alpha", Identifier, i_1, i_2, i_3, 0);
                i_alpha.SignalType = PWSignalType.SpaceVectorCurrent;
            }

            if (CalculateCurrentBeta)
            {
                // i_beta
                //in signal simulation, the sign of i_beta is inverted
                i_beta = formulaHelper.AddSpaceVectorTransformation(Identifier + ".i_beta", Identifier, i_1, i_2, i_3, 1);
                i_beta.SignalType = PWSignalType.SpaceVectorCurrent;
            }

            if (CalculateCurrentAngle)
            {
                // y_electr_i
                y_electr_i = formulaHelper.AddSpaceVectorTransformation(Identifier + ".y_electr_i", Identifier, i_1, i_2, i_3, 4);
                y_electr_i.SignalType = PWSignalType.SpaceVectorCurrent;
            }

            // The voltage angle uses the same selector 4 as the current angle, applied to u_1, u_2
            // and u_3 instead of the currents.
            if (CalculateVoltageAngle)
            {
                // y_electr_u
                y_electr_u = formulaHelper.AddSpaceVectorTransformation(Identifier + ".y_electr_u", Identifier, u_1, u_2, u_3, 4);
                y_electr_u.SignalType = PWSignalType.SpaceVectorCurrent;
            }

            formulaHelper.AddComment("END of Computing the space vector signals");
            formulaHelper.AddRegionEnd("Space vector computations");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            System.Nullable<double> current_span = ((IPWElectricalConfigSetup)ConfigSetup)?.CurrentSpan;

            // Store the formula and/or update the operation properties
            StoreFormula(ref this._i_alpha, i_alpha, formulaHelper);
            StoreFormula(ref this._i_beta, i_beta, formulaHelper);
            StoreFormula(ref this._y_electr_i, y_electr_i, formulaHelper);
            StoreFormula(ref this._y_electr_u, y_electr_u, formulaHelper);
            
            // Update Operation Properties
            UpdateOperationPropertiesSpaceVector(this.ConfigSetup as IPWElectricalConfigSetup, 
                i_alpha, i_beta, y_electr_i, y_electr_u);
        }
        #endregion
    }
}
