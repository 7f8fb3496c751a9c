/*
 * Builds the formula chains for electrical power measurements on a GenericFormulaHelper: per-phase
 * RMS current and voltage, instantaneous and active power, total active, apparent and reactive
 * power, and the fundamental phase angle phi with its cosine. Each step registers named formulas
 * through Add* calls, groups them under region and comment markers, and derives mean,
 * standard-deviation and fluctuation items from the Diagram settings. The results are saved into
 * the class's own fields with StoreFormula and passed to UpdateOperationProperties*. Signal types
 * are then assigned and data providers are attached to main-meter config infos. The three-phase
 * phi entry point only checks its option and forwards to the N-phase variant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    internal abstract partial class ElectricalMeasurementMethod : MeasurementMethod, IPWElectricalMeasurementMethod
    {
        /// <summary>
        /// Builds the power formulas for any number of phases and returns the total active power
        /// formula. Index i of currents and voltages must be the same phase; a count mismatch
        /// returns null. The ref list receives the main-meter infos, and the three out lists hand
        /// the per-phase RMS and active-power formulas back to the caller.
        /// </summary>
        protected IPWFormulaInput AddNPhasePowerCalculations(GenericFormulaHelper formulaHelper,
                                                        IPWFormulaInput cycleMaster,
                                                        List<IPWFormulaInput> currents,
                                                        List<IPWFormulaInput> voltages,
                                                        IPWFormulaInput cycleFreq,
                                                        ref List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos,
                                                        out List<IPWFormulaInput> currents_rms,
                                                        out List<IPWFormulaInput> voltages_rms,
                                                        out List<IPWFormulaInput> powers_active)
        {
            // The out lists are assigned before the count check, so the caller gets empty lists
            // rather than unassigned values when null is returned.
            currents_rms = new List<IPWFormulaInput>();
            voltages_rms = new List<IPWFormulaInput>();
            powers_active = new List<IPWFormulaInput>();

            // Pairing is by index, so unequal counts leave a phase without a partner; no formulas
            // or regions are added in that case.
            if (currents.Count != voltages.Count)
                return null;

            // This is the same list object as the field _intermediates, not a copy. The unnamed S
            // and Q helper expressions added to it below end up in that list.
            List<IPWFormulaInput> intermediates_current_squares_mulitpled_sum = _intermediates;
            List<IPWFormulaInput> currents_rms_mean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltages_rms_mean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powers_active_mean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powers_active_stddev = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powers_active_fluctuation_mean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powers_active_fluctuation_stddev = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powers_p = new List<IPWFormulaInput>();

            // The phase count comes from currents; after the check above it equals voltages.Count,
            // and every later loop runs over this many phases.
            int phaseNumber = currents.Count;
            IPWFormulaInput currents_sum_squares;
            IPWFormulaInput avg_U1;
            IPWFormulaInput avg_P;
            IPWFormulaInput avg_S;
            IPWFormulaInput avg_Q;

            // Each region and comment call adds a marker to the formula output. The START and END
            // markers below bracket the formulas that sit between them, so their order has to stay
            // as it is.
            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the RMS values for voltage and current");

            // rms current per phase
            for (int i = 0; i < currents.Count; i++)
            {
                // Names are 1-based: with Identifier "M" the first phase becomes "M.I_1". Each RMS
                // value is evaluated per cycle of cycleMaster.
                var current_rms = formulaHelper.AddCycleRMS(string.Format("{0}.I_{1}", Identifier, (i + 1)), Identifier, currents[i], cycleMaster);
                currents_rms.Add(current_rms);
            }
            // Averaged items for every RMS current are collected into currents_rms_mean. Diagram?.
            // passes null for the time and sample inputs when no Diagram is set.
            formulaHelper.AddAverageMeanItems(currents_rms, ref currents_rms_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

            // rms voltage per phase
            for (int i = 0; i < voltages.Count; i++)
            {
                var voltage_rms = formulaHelper.AddCycleRMS(string.Format("{0}.U_{1}", Identifier, (i+1)), Identifier, voltages[i], cycleMaster);
                voltages_rms.Add(voltage_rms);
            }
            formulaHelper.AddAverageMeanItems(voltages_rms, ref voltages_rms_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

            formulaHelper.AddComment("END of Computing the RMS values for voltage and current");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

            formulaHelper.AddComment("START of Computing the power");

            formulaHelper.AddComment("xxxxx     START Active power / Wirkleistung     xxxxx");
            formulaHelper.AddComment("Note: //  Active power P = Mean ( voltage x current )  //  in [W]  //  Mean is calculated per cycle");

            formulaHelper.AddComment("As a first intermediate step the instantaneous power per phase is computed below");
            //p
            for (int i = 0; i < phaseNumber; i++)
            {
                // The instantaneous power p_i is the sample-wise product of the raw voltage and
                // current of the same phase, not of their RMS values.
                var power_instant = formulaHelper.AddMultiplication(string.Format("{0}.p_{1}", Identifier, (i + 1)), Identifier, new IPWFormulaInput[] { voltages[i], currents[i] });
                powers_p.Add(power_instant);
            }

            formulaHelper.AddComment("Then then mean over a cycle of each instantaneous power gives the active power below");
            //P
            for (int i = 0; i < phaseNumber; i++)
            {
                // Averaging p_i over each cycle of cycleMaster gives the active power P_i of that
                // phase. For example, u·i samples of 0, 4000 and 2000 W within one cycle give P_i
                // = 2000 W.
                var pPart = formulaHelper.AddCycleMean(string.Format("{0}.P_{1}", Identifier, (i + 1)), Identifier, powers_p[i], cycleMaster);
                powers_active.Add(pPart);
            }
            // Four derived series are built per phase from the active powers: average mean,
            // average standard deviation with the Bessel compensation input, fluctuation mean and
            // fluctuation standard deviation.
            formulaHelper.AddAverageMeanItems(powers_active, ref powers_active_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
            formulaHelper.AddAverageStdDevItems(powers_active, ref powers_active_stddev, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput);
            formulaHelper.AddFluctuationMeanItems(powers_active, ref powers_active_fluctuation_mean, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput);
            formulaHelper.AddFluctuationStdDevItems(powers_active, ref powers_active_fluctuation_stddev, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput);

            formulaHelper.AddComment("The sum of the active power per phase gives the total active power");
            // Total P is the plain sum of the per-phase active powers, e.g. 1200 + 1100 + 1300 W =
            // 3600 W. It gets the same four derived items as the per-phase values.
            avg_P = formulaHelper.AddSum(Identifier + ".P", Identifier, powers_active.ToArray());
            var avg_P_mean = formulaHelper.AddAverageMean(avg_P, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
            var avg_P_stddev = formulaHelper.AddAverageStdDev(avg_P, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput);
            var avg_P_Fluctuation_Mean = formulaHelper.AddFluctuationMean(avg_P, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput);
            var avg_P_Fluctuation_StdDev = formulaHelper.AddFluctuationStdDev(avg_P, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput);
            formulaHelper.AddComment("xxxxx     END Active power / Wirkleistung     xxxxx");

            formulaHelper.AddComment("xxxxx     START Apparent power / Scheinleistung     xxxxxx");
            //sqrt ( (U1^2 * ( I1^2 + I2^2 + ... + IN^2 ) ) + ( U2^2 * ( I1^2 + I2^2 + ... + IN^2 ) ) + ... + ( UN^2 * ( I1^2 + I2^2 + ... + IN^2 ) ) )
            List<IPWFormulaInput> Is_squares = new List<IPWFormulaInput>(phaseNumber);
            List<IPWFormulaInput> Us_squares = new List<IPWFormulaInput>(phaseNumber);
            for (int i = 0; i < phaseNumber; i++)
            {
                // The squares use the per-cycle RMS values. These Create* results carry no name of
                // their own and serve only as operands of the formulas built after them.
                var I_square = formulaHelper.CreateMultiplication(currents_rms[i], currents_rms[i]);
                Is_squares.Add(I_square);

                var U_square = formulaHelper.CreateMultiplication(voltages_rms[i], voltages_rms[i]);
                Us_squares.Add(U_square);
            }
            // currents_sum_squares holds the sum of the squared RMS currents of all phases. It is
            // factored out once and reused by every phase term below.
            currents_sum_squares = formulaHelper.AddSum(Identifier + ".SumSquares_I", Identifier, Is_squares.ToArray());
            // Each phase term is U_i² multiplied by the shared current sum, so the sum of the
            // terms equals (ΣU²)·(ΣI²).
            List<IPWFormulaInput> intermediates_current_squares_mulitpled = new List<IPWFormulaInput>(phaseNumber);
            for (int i = 0; i < phaseNumber; i++)
            {
                var I_square_sumsquare = formulaHelper.CreateMultiplication(Us_squares[i], currents_sum_squares);
                intermediates_current_squares_mulitpled.Add(I_square_sumsquare);
            }
            // Three phases at 230 V and 10 A give ΣI² = 300. Each term is 52900·300 = 15,870,000,
            // and the sum is 47,610,000.
            var avg_S_sub = formulaHelper.CreateSum(intermediates_current_squares_mulitpled.ToArray());
            intermediates_current_squares_mulitpled_sum.Add(avg_S_sub);
            // S is the square root of that sum. In the example above, sqrt(47,610,000) = 6900 VA,
            // which matches 3·230·10 for balanced phases. Only an average mean is derived for S,
            // with no standard deviation or fluctuation items.
            avg_S = formulaHelper.AddSqrt(Identifier + ".S", Identifier, avg_S_sub);
            var avg_S_mean = formulaHelper.AddAverageMean(avg_S, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
            formulaHelper.AddComment("xxxxx     END Apparent power / Scheinleistung     xxxxxx");

            formulaHelper.AddComment("xxxxx     START Reactive power / Blindleistung     xxxxxx");
            //Q = SQRT(S² - P²)
            formulaHelper.AddComment("Note: //  Reactive power Q = SQRT ( S² - P² )  //  in [var]");
            // S and P here are the totals, so Q is a total reactive power and no per-phase Q
            // formula is built.
            var avg_S_squared = formulaHelper.CreateMultiplication(avg_S, avg_S);
            var avg_P_squared = formulaHelper.CreateMultiplication(avg_P, avg_P);
            // With S = 6900 and P = 5520, S² − P² = 47,610,000 − 30,470,400 = 17,139,600. Its
            // square root gives Q = 4140 var.
            var avg_Q_sub = formulaHelper.CreateSubtract(new IPWFormulaInput[] { avg_S_squared, avg_P_squared });
            // S², P² and the difference are kept in the intermediates list together with the S
            // radicand added earlier. The U², I² and per-phase product expressions are not added
            // to it.
            intermediates_current_squares_mulitpled_sum.Add(avg_S_squared);
            intermediates_current_squares_mulitpled_sum.Add(avg_P_squared);
            intermediates_current_squares_mulitpled_sum.Add(avg_Q_sub);
            avg_Q = formulaHelper.AddSqrt(Identifier + ".Q", Identifier, avg_Q_sub);
            var avg_Q_mean = formulaHelper.AddAverageMean(avg_Q, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
            formulaHelper.AddComment("xxxxx     END Reactive power / Blindleistung     xxxxxx");
            formulaHelper.AddComment("END of Computing the power");
            formulaHelper.AddRegionEnd("Power computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // Each StoreFormula call hands a local result to the matching field by ref together
            // with the helper. The intermediates field receives the list it was aliased to at the
            // start.
            StoreFormula(ref _intermediates, intermediates_current_squares_mulitpled_sum, formulaHelper);
            StoreFormula(ref _currents_rms, currents_rms, formulaHelper);
            StoreFormula(ref _voltages_rms, voltages_rms, formulaHelper);
            StoreFormula(ref _currents_rms_mean, currents_rms_mean, formulaHelper);
            StoreFormula(ref _voltages_rms_mean, voltages_rms_mean, formulaHelper);
            StoreFormula(ref _powers_active, powers_active, formulaHelper);
            StoreFormula(ref _powers_active_mean, powers_active_mean, formulaHelper);
            StoreFormula(ref _powers_active_stddev, powers_active_stddev, formulaHelper);
            StoreFormula(ref _powers_active_fluctuation_mean, powers_active_fluctuation_mean, formulaHelper);
            StoreFormula(ref _powers_active_fluctuation_stddev, powers_active_fluctuation_stddev, formulaHelper);
            StoreFormula(ref _powers_instant, powers_p, formulaHelper);
            // Scalar totals and their derived items go through the same StoreFormula path as the
            // per-phase lists.
            StoreFormula(ref _powers_active_sum, avg_P, formulaHelper);
            StoreFormula(ref _powers_active_sum_mean, avg_P_mean, formulaHelper);
            StoreFormula(ref _powers_active_sum_stddev, avg_P_stddev, formulaHelper);
            StoreFormula(ref _powers_active_fluctuation_sum_mean, avg_P_Fluctuation_Mean, formulaHelper);
            StoreFormula(ref _powers_active_fluctuation_sum_stddev, avg_P_Fluctuation_StdDev, formulaHelper);
            StoreFormula(ref _powers_apparent_sum, avg_S, formulaHelper);
            StoreFormula(ref _powers_apparent_sum_mean, avg_S_mean, formulaHelper);
            StoreFormula(ref _powers_reactive_sum, avg_Q, formulaHelper);
            StoreFormula(ref _powers_reactive_sum_mean, avg_Q_mean, formulaHelper);
            StoreFormula(ref _current_Sum_Squares, currents_sum_squares, formulaHelper);

            // Arguments for quantities this method does not build, such as mean values, apparent
            // and reactive power per phase, and lambdas, are passed as null. _store_p is forwarded
            // unchanged.
            UpdateOperationPropertiesPower(ConfigSetup as IPWElectricalConfigSetup,
                                           currents_rms: currents_rms,
                                           currents_mean: null,
                                           current_Sum_Squares: currents_sum_squares,
                                           currents_sum: null,
                                           voltages_rms: voltages_rms,
                                           voltages_mean: null,
                                           voltages_sum: null,
                                           powers_instant: powers_p,
                                           powers_instant_sum: null,
                                           powers_active: powers_active,
                                           powers_active_sum: avg_P,
                                           powers_apparent: null,
                                           powers_apparent_sum: avg_S,
                                           powers_reactive: null,
                                           powers_reactive_sum: avg_Q,
                                           lambdas: null,
                                           currents_rms_mean: currents_rms_mean,
                                           currents_mean_mean: null,
                                           currents_sum_mean: null,
                                           voltages_rms_mean: voltages_rms_mean,
                                           voltages_mean_mean: null,
                                           voltages_sum_mean: null,
                                           powers_active_mean: powers_active_mean,
                                           powers_active_sum_mean: avg_P_mean,
                                           powers_active_stddev: powers_active_stddev,
                                           powers_active_sum_stddev: avg_P_stddev,
                                           powers_apparent_mean: null,
                                           powers_apparent_sum_mean: avg_S_mean,
                                           powers_reactive_mean: null,
                                           powers_reactive_sum_mean: avg_Q_mean,
                                           lambdas_mean: null,
                                           powers_active_fluctuation_mean: powers_active_fluctuation_mean,
                                           powers_active_fluctuation_sum_mean: avg_P_Fluctuation_Mean,
                                           powers_active_fluctuation_stddev: powers_active_fluctuation_stddev,
                                           powers_active_fluctuation_sum_stddev: avg_P_Fluctuation_StdDev,
                                           store_p: _store_p);

            // set the signal types
            for (int i = 0; i < phaseNumber; i++)
            {
                // Signal types are assigned only after storing and updating the operation
                // properties, and only to the RMS, per-phase active power and P, S and Q totals.
                // Derived mean and deviation items keep whatever type they had.
                currents_rms[i].SignalType = PWSignalType.G4RMSCurrent;
                voltages_rms[i].SignalType = PWSignalType.G4RMSVoltage;
                powers_active[i].SignalType = PWSignalType.G4ActivePower;
            }
            avg_P.SignalType = PWSignalType.G4ActivePower;
            avg_S.SignalType = PWSignalType.G4ApparentPowerTotal;
            avg_Q.SignalType = PWSignalType.G4ReactivePowerTotal;

            // link the data to the sensor
            MainMeterConfigSetupInfo mainInfo = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Configspecific_MainMeter);
            // The main-meter info groups total P, total S and the cycle frequency. The as-casts
            // pass null for any formula that is not an IPWDataProvider.
            mainInfo.AddDataProvider(avg_P as IPWDataProvider);
            mainInfo.AddDataProvider(avg_S as IPWDataProvider);
            mainInfo.AddDataProvider(cycleFreq as IPWDataProvider);
            // When the ref list is null the infos are still built but nowhere recorded.
            mainMeterConfigSetupInfos?.Add(mainInfo);
            for (int i = 0; i < phaseNumber; i++)
            {
                // Phase ids are consecutive from Configspecific_SubMainMeter: phase 1 uses
                // SubMainMeter + 0, phase 3 uses SubMainMeter + 2.
                MainMeterConfigSetupInfo info = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Configspecific_SubMainMeter + i);
                info.AddDataProvider(currents_rms[i] as IPWDataProvider);
                info.AddDataProvider(voltages_rms[i] as IPWDataProvider);
                info.AddDataProvider(powers_active[i] as IPWDataProvider);
                info.AddDataProvider(cycleFreq as IPWDataProvider);
                mainMeterConfigSetupInfos?.Add(info);
            }
     
            // The total active power is returned, while the per-phase results go back through the
            // out lists and the stored fields.
            return avg_P;
        }

        /// <summary>
        /// Adds the fundamental phase angle between u_1 and i_1, its cosine and, optionally, the
        /// angles relative to u. These formulas are added only when the
        /// Phi_And_CosPhi_of_the_Fundamental option is not disabled.
        /// </summary>
        protected void AddSinglePhasePhiCosPhiOperations(GenericFormulaHelper formulaHelper,
                                                         IPWFormulaInput cycleMaster,
                                                         IPWFormulaInput i_1,
                                                         IPWFormulaInput u_1,
                                                         List<IPWMainMeterConfigSetupInfo> mainMeterConfigInfo, 
                                                         out List<IPWFormulaInput> cos_phi_funds)
        {
            // On every early return the caller receives an empty cos_phi_funds list, and no
            // formulas or fields are touched.
            cos_phi_funds = new List<IPWFormulaInput>();
            if (formulaHelper == null)
                return;
            var thiz = this as IPWMeasurementMethod;
            if (thiz == null)
                return;
            // Comparing with == false returns only when the option list exists and lacks the
            // entry. A null OptionalFormulas or PossibleOptionalFormulas therefore does not stop
            // the computation here.
            if (thiz.OptionalFormulas?.Contains(PWOptionalFormulas.Phi_And_CosPhi_of_the_Fundamental) == false)
                return;
            if (thiz.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.Phi_And_CosPhi_of_the_Fundamental) == false)
                return;

            List<IPWFormulaInput> phis = new List<IPWFormulaInput>(); // (each)
            List<IPWFormulaInput> phis_mean = new List<IPWFormulaInput>(); // (each)
            List<IPWFormulaInput> cos_phis = new List<IPWFormulaInput>(); // (each)
            List<IPWFormulaInput> cos_phis_mean = new List<IPWFormulaInput>(); // (each)
            List<IPWFormulaInput> angles_phis = new List<IPWFormulaInput>(); // (each)
            List<IPWFormulaInput> angles_phis_mean = new List<IPWFormulaInput>(); // (each)
            IPWFormulaInput min_fund_frequency_alias;

            //find lowest fundamental of the powerquality boards (if configured)
            double minFundamentalFrequency = GetMinFundamentalFrequency();

            formulaHelper.AddRegionStart("Phi and Cos Phi");
            // The lowest fundamental frequency is registered as a named constant so that the phase
            // formula below can take it as an input.
            min_fund_frequency_alias = formulaHelper.AddAlias(Identifier + ".Min_fund_frequency", Identifier, minFundamentalFrequency);
            formulaHelper.AddComment("START of Computing the phi and cos phi of the fundamental");

            // Phi is computed per cycle of cycleMaster from the fundamental of u_1 and i_1, with
            // voltage passed before current. Swapping the two would reverse the reference of the
            // angle.
            var phi_i = formulaHelper.AddCycleFundamentalPhase(Identifier + "." + SpecialCharactersAndNames.PHI + "_fund", 
                                                               Identifier, 
                                                               u_1, 
                                                               i_1, 
                                                               cycleMaster, 
                                                               min_fund_frequency_alias);

            phis.Add(phi_i);
            formulaHelper.AddAverageMeanItems(phis, ref phis_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
            // The cosine is applied directly to phi_i. The phi and cosine lists each hold one
            // element, and each gets its own averaged-mean list.
            var cos_phi_i = formulaHelper.AddCosine(Identifier + ".Cos" + SpecialCharactersAndNames.PHI + "_fund", Identifier, phi_i);
            cos_phi_funds.Add(cos_phi_i);
            formulaHelper.AddAverageMeanItems(cos_phi_funds, ref cos_phis_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
            phi_i.SignalType = PWSignalType.G4Angle_u1i1_fund;
            cos_phi_i.SignalType = PWSignalType.G4CosPhi_u1i1_fund;

            // Phi is registered as load indicator on the main-meter info stored under
            // Default_PowerFactorIndicator in the given list.
            var para = GetMainMeterInfo(mainMeterConfigInfo, PWConfigSetupInfoId.Default_PowerFactorIndicator);
            para.AddLoadIndicator(phi_i as IPWDataProvider, para?.Name);

            formulaHelper.AddComment("END of Computing the phi and cos phi of the fundamental");
            formulaHelper.AddRegionEnd("Phi and Cos Phi");
            // Here == true is required, so a null option list skips the angles block. This is
            // stricter than the checks at the top of the method.
            if (thiz.OptionalFormulas?.Contains(PWOptionalFormulas.Angles_to_u) == true &&
                thiz.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.Angles_to_u) == true)
            {
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
                formulaHelper.AddRegionStart("Angles to u");
                formulaHelper.AddComment("START of Computing the angles to u");

                // The voltage serves as the reference at a fixed "0". The current angle is phi
                // converted from radians to degrees.
                var angle_phi_u_1 = formulaHelper.AddAlias(Identifier + "." + SpecialCharactersAndNames.PHI + "_u", Identifier, "0");
                var angle_phi_u_i = formulaHelper.AddRadiansToDegrees(Identifier + "." + SpecialCharactersAndNames.PHI + "_u_i", Identifier, phi_i);
                angles_phis.Add(angle_phi_u_1);
                angles_phis.Add(angle_phi_u_i);
                // The constant reference gets a linked mean rather than an averaged one. It is
                // added first so that angles_phis_mean keeps the order of angles_phis: u first,
                // then i.
                formulaHelper.AddLinkedMeanItem(angle_phi_u_1, ref angles_phis_mean, Identifier);
                formulaHelper.AddAverageMeanItems(new List<IPWFormulaInput>() { angle_phi_u_i }, ref angles_phis_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                angle_phi_u_1.SignalType = PWSignalType.G4Angle_u1_fund;
                angle_phi_u_i.SignalType = PWSignalType.G4Angle_i1_fund;
                formulaHelper.AddComment("END of Computing the angles to u");
                formulaHelper.AddRegionEnd("Angles to u");
            }
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // The angle lists are stored even when the angles block was skipped, in which case
            // they are empty.
            StoreFormula(ref _phi_funds, phis, formulaHelper);
            StoreFormula(ref _phi_funds_mean, phis_mean, formulaHelper);
            StoreFormula(ref _cos_phi_funds, cos_phi_funds, formulaHelper);
            StoreFormula(ref _cos_phi_funds_mean, cos_phis_mean, formulaHelper);
            StoreFormula(ref _angles_to_u1, angles_phis, formulaHelper);
            StoreFormula(ref _angles_to_u1_mean, angles_phis_mean, formulaHelper);
            StoreFormula(ref _min_fund_frequency_alias, min_fund_frequency_alias, formulaHelper);

            // Passes the stored phi, cosine and angle formulas, their means and the frequency
            // alias on to UpdateOperationPropertiesPhiCosPhi.
            UpdateOperationPropertiesPhiCosPhi(ConfigSetup as IPWElectricalConfigSetup, 
                                               min_fund_frequency_alias: min_fund_frequency_alias,
                                               cos_phi_funds: cos_phi_funds, 
                                               phi_funds: phis,
                                               angles_to_u1: angles_phis, 
                                               cos_phi_funds_mean: cos_phis_mean, 
                                               phi_funds_mean: phis_mean, 
                                               angles_to_u1_mean: angles_phis_mean);
        }

        /// <summary>
        /// Returns 10.0 when GetPowerWizardSetup yields null. Otherwise it asks PowerWizardHelpers,
        /// passing a copy of the optional formula list and the setup's hardware manager.
        /// </summary>
        private double GetMinFundamentalFrequency()
        {
            double minFundamentalFrequency = 10.0;
            IPWSetup setup = GetPowerWizardSetup();
            if (setup != null)
            {
                // The out list from the helper is received in temp and not used afterwards.
                minFundamentalFrequency = Shared.PowerWizardHelpers.GetMinFundamentalFrequency(new List<PWOptionalFormulas>(((IPWMeasurementMethod)this).OptionalFormulas),
                                                                                setup.PowerWizardHardwareManager,
                                                                                out List<PWOptionalFormulas> temp);
            }
            return minFundamentalFrequency;
        }

        /// <summary>
        /// Three-phase entry point. It decides whether angles to u are included and forwards the
        /// phases to AddNPhasePhiCosPhiOperations. It does not itself check the Phi_And_CosPhi
        /// option.
        /// </summary>
        protected void AddThreePhasePhiCosPhiOperations(GenericFormulaHelper formulaHelper,
                                                        IPWFormulaInput cycleMaster,
                                                        IPWFormulaInput i_1, IPWFormulaInput u_1,
                                                        IPWFormulaInput i_2, IPWFormulaInput u_2,
                                                        IPWFormulaInput i_3, IPWFormulaInput u_3,
                                                        in List<IPWMainMeterConfigSetupInfo> mainMeterInfos,
                                                        out List<IPWFormulaInput> cos_phi_funds)
        {
            cos_phi_funds = new List<IPWFormulaInput>();
            var thiz = this as IPWMeasurementMethod;
            if (thiz == null)
                return;
            // Here ?? false treats a missing option list as disabled, so angles are included only
            // when both lists exist and contain Angles_to_u.
            bool incAngles = ((thiz.OptionalFormulas?.Contains(PWOptionalFormulas.Angles_to_u) ?? false) &&
                              (thiz.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.Angles_to_u) ?? false));
            // The phases are passed as ordered lists, so index 0 is phase 1, and currents and
            // voltages stay paired by index. cos_phi_funds is filled by the called method.
            AddNPhasePhiCosPhiOperations(formulaHelper,
                                         cycleMaster,
                                         new List<IPWFormulaInput>() { i_1, i_2, i_3 },
                                         new List<IPWFormulaInput>() { u_1, u_2, u_3 }, incAngles, mainMeterInfos, out cos_phi_funds);
        }
    }
}
