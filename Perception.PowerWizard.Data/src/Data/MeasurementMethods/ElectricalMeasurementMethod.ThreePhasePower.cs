/*
 * Builds, through the given formula helper, the formula chain for three-phase electrical power
 * from per-phase current and voltage signals. It covers per-cycle RMS values, instantaneous,
 * active, apparent and reactive power, and power factor, each per phase and as a total, with
 * average and fluctuation statistics. Later formulas take earlier results as operands, so the
 * sections must run in order: current, voltage, instantaneous power, active power, apparent power,
 * reactive power, lambda. The results are then passed to StoreFormula and
 * UpdateOperationPropertiesPower, given signal types, and grouped into four main meter setup
 * infos. The method returns the total active power formula.
 */
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using System.Collections.Generic;
using Perception.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
	/// <summary>
	/// ElectricalMeasurementMethod: Contains everthing that is similar in all electrical measurement methods
	/// </summary>
	internal abstract partial class ElectricalMeasurementMethod : MeasurementMethod, IPWElectricalMeasurementMethod, IMUSettingsElectrical
	{
		/// <summary>
		/// Emits all three-phase power formulas into formulaHelper, with cycleMaster as the cycle
		/// reference for every cycle RMS and cycle mean. Per-phase RMS currents, RMS voltages and
		/// active powers come back through the out lists, each in phase order 1, 2, 3. Setup infos
		/// are appended to mainMeterConfigSetupInfos, which may be null. The return value is the
		/// summed active power P.
		/// </summary>
		protected IPWFormulaInput AddTreePhasePowerCalculations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster,
			IPWFormulaInput i_1, IPWFormulaInput u_1, IPWFormulaInput i_2, IPWFormulaInput u_2, IPWFormulaInput i_3, IPWFormulaInput u_3,
			IPWFormulaInput cycleFreq, in List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos, out List<IPWFormulaInput> currents_rms, out List<IPWFormulaInput> voltages_rms, out List<IPWFormulaInput> powers_active)
		{
			// The out lists are created first because C# requires every out parameter to be
			// assigned before return. They are then filled section by section and also handed to
			// StoreFormula and UpdateOperationPropertiesPower.
			currents_rms = new List<IPWFormulaInput>();
			voltages_rms = new List<IPWFormulaInput>();
			powers_active = new List<IPWFormulaInput>();

			// This copies the reference, not the list, so anything added to intermediates is added
			// to _intermediates itself. The same list is later passed back to StoreFormula
			// together with _intermediates.
			var intermediates = _intermediates;
			// Each *_mean, *_stddev and *_fluctuation_* list starts empty and is filled by the
			// matching Add...Items call through ref.
			var currents_rms_mean = new List<IPWFormulaInput>();
			var voltages_rms_mean = new List<IPWFormulaInput>();
			var powers_active_mean = new List<IPWFormulaInput>();
			var powers_active_stddev = new List<IPWFormulaInput>();
			var powers_active_fluctuation_mean = new List<IPWFormulaInput>();
			var powers_active_fluctuation_stddev = new List<IPWFormulaInput>();
			var powers_instant = new List<IPWFormulaInput>();
			var powers_apparent = new List<IPWFormulaInput>();
			var powers_apparent_mean = new List<IPWFormulaInput>();
			var powers_reactive = new List<IPWFormulaInput>();
			var powers_reactive_mean = new List<IPWFormulaInput>();
			var lambdas = new List<IPWFormulaInput>();
			var lambdas_mean = new List<IPWFormulaInput>();

			// The region started here is closed by AddRegionEnd with the same title after the
			// lambda section, so every formula emitted in between falls inside it.
			formulaHelper.AddRegionStart("Power computations");

			#region Current
			formulaHelper.AddComment("START of Computing the True RMS current signals");

			// Each phase RMS is named from Identifier plus a phase suffix and uses cycleMaster for
			// its cycle boundaries. This section and the voltage section below must run before the
			// apparent power section, which multiplies these RMS results.
			var i_1_rms = formulaHelper.AddCycleRMS(Identifier + ".I_1", Identifier, i_1, cycleMaster);
			currents_rms.Add(i_1_rms);
			var i_2_rms = formulaHelper.AddCycleRMS(Identifier + ".I_2", Identifier, i_2, cycleMaster);
			currents_rms.Add(i_2_rms);
			var i_3_rms = formulaHelper.AddCycleRMS(Identifier + ".I_3", Identifier, i_3, cycleMaster);
			currents_rms.Add(i_3_rms);
			// Diagram is null-conditional, so with no Diagram the averaging time and sample inputs
			// are passed as null.
			formulaHelper.AddAverageMeanItems(currents_rms, ref currents_rms_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
			formulaHelper.AddComment("Computing the mean(or collective) current");
			// The sum of the three RMS currents is built with CreateSum, which takes no name. It
			// is kept only in intermediates and is not returned.
			var sumI = formulaHelper.CreateSum(i_1_rms, i_2_rms, i_3_rms);
			intermediates.Add(sumI);
			// Dividing the sum by 3 gives the arithmetic mean of the phase RMS currents. For
			// example, 10 A, 12 A and 14 A sum to 36 A, giving 12 A.
			var meanI = formulaHelper.AddDivide(Identifier + "." + SpecialCharactersAndNames.SIGMA + "_I", Identifier, sumI, 3);
			var meanI_mean = formulaHelper.AddAverageMean(meanI, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

			formulaHelper.AddComment("END of Computing the True RMS current signals");
			#endregion Current

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

			#region Voltage
			formulaHelper.AddComment("START of Computing the True RMS voltage signals");

			var u_1_rms = formulaHelper.AddCycleRMS(Identifier + ".U_1", Identifier, u_1, cycleMaster);
			voltages_rms.Add(u_1_rms);
			var u_2_rms = formulaHelper.AddCycleRMS(Identifier + ".U_2", Identifier, u_2, cycleMaster);
			voltages_rms.Add(u_2_rms);
			var u_3_rms = formulaHelper.AddCycleRMS(Identifier + ".U_3", Identifier, u_3, cycleMaster);
			voltages_rms.Add(u_3_rms);
			formulaHelper.AddAverageMeanItems(voltages_rms, ref voltages_rms_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
			formulaHelper.AddComment("Computing the mean(or collective) voltage");
			// The variable sumI is reused here and now holds the sum of the three RMS voltages.
			// The current sum it held before is already in intermediates, so nothing is lost.
			sumI = formulaHelper.CreateSum(u_1_rms, u_2_rms, u_3_rms);
			intermediates.Add(sumI);
			// Mean voltage is computed the same way as mean current. For example, 229 V, 230 V and
			// 231 V sum to 690 V, giving 230 V.
			var meanU = formulaHelper.AddDivide(Identifier + "." + SpecialCharactersAndNames.SIGMA + "_U", Identifier, sumI, 3);
			var meanU_mean = formulaHelper.AddAverageMean(meanU, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

			formulaHelper.AddComment("END of Computing the True RMS voltage signals");
			#endregion Voltage

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

			#region Power

			#region Inst Power
			formulaHelper.AddComment("START of Computing the electrical power per phase");

			formulaHelper.AddComment("xxxxx     START Active power / Wirkleistung     xxxxx");
			formulaHelper.AddComment("Note: //  Active power P = Mean ( voltage x current )  //  in [W]  //  Mean is calculated per cycle");

			formulaHelper.AddComment("As a first intermediate step the instantaneous power per phase is computed below");
			// Instantaneous power multiplies the raw voltage and current signals of the same
			// phase, not their RMS values, so the phase pairing (u_1 with i_1, and so on) must be
			// kept.
			var p_1_inst = formulaHelper.AddMultiplication(Identifier + ".p_1", Identifier, u_1, i_1);
			powers_instant.Add(p_1_inst);
			var p_2_inst = formulaHelper.AddMultiplication(Identifier + ".p_2", Identifier, u_2, i_2);
			powers_instant.Add(p_2_inst);
			var p_3_inst = formulaHelper.AddMultiplication(Identifier + ".p_3", Identifier, u_3, i_3);
			powers_instant.Add(p_3_inst);
			formulaHelper.AddComment("Then the total instantaneous power is the sum of the phase inst power    //   in [W]");
			// Total instantaneous power is the plain sum of the three phase products, built before
			// any cycle averaging.
			var p_inst_sum = formulaHelper.AddSum(Identifier + ".p", Identifier, p_1_inst, p_2_inst, p_3_inst);
			#endregion Inst Power

			#region Mean power
			formulaHelper.AddComment("Then then mean over a cycle of each instantaneous power gives the active power below");
			// Per the emitted note, active power is the per-cycle mean of the instantaneous power.
			// This is why p_1_inst must exist before this call.
			var p_1 = formulaHelper.AddCycleMean(Identifier + ".P_1", Identifier, p_1_inst, cycleMaster);
			powers_active.Add(p_1);
			var p_2 = formulaHelper.AddCycleMean(Identifier + ".P_2", Identifier, p_2_inst, cycleMaster);
			powers_active.Add(p_2);
			var p_3 = formulaHelper.AddCycleMean(Identifier + ".P_3", Identifier, p_3_inst, cycleMaster);
			powers_active.Add(p_3);
			// Active power is the only per-phase quantity that gets all four statistics: average
			// mean, average standard deviation, fluctuation mean and fluctuation standard
			// deviation. The standard deviation calls also take the Bessel compensation inputs
			// from Diagram.
			formulaHelper.AddAverageMeanItems(powers_active, ref powers_active_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
			formulaHelper.AddAverageStdDevItems(powers_active, ref powers_active_stddev, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput);
			formulaHelper.AddFluctuationMeanItems(powers_active, ref powers_active_fluctuation_mean, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput);
			formulaHelper.AddFluctuationStdDevItems(powers_active, ref powers_active_fluctuation_stddev, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput);

			formulaHelper.AddComment("The sum of the active power per phase gives the total active power");
			// The total P adds the three cycle-mean phase powers, and it gets the same four
			// statistics as the phases. This p_sum is also the value the method returns.
			var p_sum = formulaHelper.AddSum(Identifier + ".P", Identifier, p_1, p_2, p_3);
			var p_sum_mean = formulaHelper.AddAverageMean(p_sum, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
			var p_sum_stddev = formulaHelper.AddAverageStdDev(p_sum, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput);
			var p_sum_fluctuation_mean = formulaHelper.AddFluctuationMean(p_sum, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput);
			var p_sum_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(p_sum, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput);
			formulaHelper.AddComment("xxxxx     END Active power / Wirkleistung     xxxxx");
			#endregion Mean power

			#region Appearant power
			formulaHelper.AddComment("xxxxx     START Apparent power / Scheinleistung     xxxxxx");

			formulaHelper.AddComment("Note: //  Apparent power S = TrueRMS current x TrueRMS voltage  //  in [VA]");
			// Apparent power per phase is RMS voltage times RMS current. For example, 230 V and 10
			// A give 2300 VA.
			var s_1 = formulaHelper.AddMultiplication(Identifier + ".S_1", Identifier, u_1_rms, i_1_rms);
			powers_apparent.Add(s_1);
			var s_2 = formulaHelper.AddMultiplication(Identifier + ".S_2", Identifier, u_2_rms, i_2_rms);
			powers_apparent.Add(s_2);
			var s_3 = formulaHelper.AddMultiplication(Identifier + ".S_3", Identifier, u_3_rms, i_3_rms);
			powers_apparent.Add(s_3);
			formulaHelper.AddAverageMeanItems(powers_apparent, ref powers_apparent_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

			formulaHelper.AddComment("The sum of the apparent power per phase gives the total apparent power");
			// The total S is the sum of the phase S values and is not computed from the mean
			// current and mean voltage.
			var s_sum = formulaHelper.AddSum(Identifier + ".S", Identifier, s_1, s_2, s_3);
			var s_sum_mean = formulaHelper.AddAverageMean(s_sum, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

			formulaHelper.AddComment("xxxxx     END Apparent power / Scheinleistung     xxxxxx");
			#endregion Appearant power

			#region Reactive power
			formulaHelper.AddComment("xxxxx     START Reactive power / Blindleistung     xxxxxx");

			formulaHelper.AddComment("Note: //  Reactive power Q = SQRT ( S² - P² )  //  in [var]");
			// In s_2_op and p_2_op, the "_2" marks a square, not phase 2: this line holds s_1 ×
			// s_1. The three unnamed Create* results for each phase are stored in intermediates,
			// and only the square root gets a name.
			var s_2_op = formulaHelper.CreateMultiplication(s_1, s_1);
			var p_2_op = formulaHelper.CreateMultiplication(p_1, p_1);
			var s_2_sub_p_2_op = formulaHelper.CreateSubtract(s_2_op, p_2_op);
			intermediates.Add(s_2_op);
			intermediates.Add(p_2_op);
			intermediates.Add(s_2_sub_p_2_op);
			// For example, with S = 2300 VA and P = 1840 W: S² = 5,290,000 and P² = 3,385,600. The
			// difference is 1,904,400, and its square root gives Q = 1380 var.
			var q_1 = formulaHelper.AddSqrt(Identifier + ".Q_1", Identifier, s_2_sub_p_2_op);
			powers_reactive.Add(q_1);

			// The same three variables are reassigned for phase 2. The phase 1 operands stay
			// reachable because they were already added to intermediates.
			s_2_op = formulaHelper.CreateMultiplication(s_2, s_2);
			p_2_op = formulaHelper.CreateMultiplication(p_2, p_2);
			s_2_sub_p_2_op = formulaHelper.CreateSubtract(s_2_op, p_2_op);
			intermediates.Add(s_2_op);
			intermediates.Add(p_2_op);
			intermediates.Add(s_2_sub_p_2_op);
			var q_2 = formulaHelper.AddSqrt(Identifier + ".Q_2", Identifier, s_2_sub_p_2_op);
			powers_reactive.Add(q_2);

			// The phase 3 square operands are built the same way and again appended to
			// intermediates before the square root.
			s_2_op = formulaHelper.CreateMultiplication(s_3, s_3);
			p_2_op = formulaHelper.CreateMultiplication(p_3, p_3);
			s_2_sub_p_2_op = formulaHelper.CreateSubtract(s_2_op, p_2_op);
			intermediates.Add(s_2_op);
			intermediates.Add(p_2_op);
			intermediates.Add(s_2_sub_p_2_op);
			var q_3 = formulaHelper.AddSqrt(Identifier + ".Q_3", Identifier, s_2_sub_p_2_op);
			powers_reactive.Add(q_3);

			formulaHelper.AddAverageMeanItems(powers_reactive, ref powers_reactive_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

			formulaHelper.AddComment("The sum of the reactive power per phase gives the total reactive power");
			// The total Q is the sum of the phase Q values, not the square root of the totals S² −
			// P².
			var q_sum = formulaHelper.AddSum(Identifier + ".Q", Identifier, q_1, q_2, q_3);
			var q_sum_mean = formulaHelper.AddAverageMean(q_sum, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

			formulaHelper.AddComment("xxxxx     END Reactive power / Blindleistung     xxxxxx");
			#endregion Reactive power

			#region Lambda
			formulaHelper.AddComment("xxxxx     START Power factor / Leistungsfaktor Lambda     xxxxxx");

			formulaHelper.AddComment("Note: //  Power factor Lambda = Active power P / Appearant power S");
			// Power factor divides active by apparent power. For example, 1840 W over 2300 VA
			// gives 0.8.
			var pf_1 = formulaHelper.AddDivide(Identifier + "." + SpecialCharactersAndNames.LAMBDA + "_1", Identifier, p_1, s_1);
			lambdas.Add(pf_1);
			var pf_2 = formulaHelper.AddDivide(Identifier + "." + SpecialCharactersAndNames.LAMBDA + "_2", Identifier, p_2, s_2);
			lambdas.Add(pf_2);
			var pf_3 = formulaHelper.AddDivide(Identifier + "." + SpecialCharactersAndNames.LAMBDA + "_3", Identifier, p_3, s_3);
			lambdas.Add(pf_3);
			// The overall lambda uses the total P and total S, not the average of the phase
			// factors. It is added last, so lambdas holds four entries in the order phase 1, phase
			// 2, phase 3, total, and lambdas_mean follows that order.
			var pf = formulaHelper.AddDivide(Identifier + "." + SpecialCharactersAndNames.LAMBDA, Identifier, p_sum, s_sum);
			lambdas.Add(pf);
			formulaHelper.AddAverageMeanItems(lambdas, ref lambdas_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);

			formulaHelper.AddComment("xxxxx     END Power factor / Leistungsfaktor Lambda     xxxxxx");

			formulaHelper.AddComment("END of Computing the electrical power per phase");
			#endregion Lambda
			#endregion Power

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

			formulaHelper.AddRegionEnd("Power computations");

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			#region store all
			// adding the store
			StoreFormula(ref _intermediates, intermediates, formulaHelper);

			// for displaying purposes in dPro
			StoreFormula(ref _currents_rms, currents_rms, formulaHelper);
			// Each collected list and each single total formula is passed to StoreFormula together
			// with its matching field, by ref.
			StoreFormula(ref _voltages_rms, voltages_rms, formulaHelper);
			StoreFormula(ref _currents_rms_mean, currents_rms_mean, formulaHelper);

			StoreFormula(ref _voltages_rms_mean, voltages_rms_mean, formulaHelper);
			StoreFormula(ref _powers_active, powers_active, formulaHelper);
			StoreFormula(ref _powers_active_mean, powers_active_mean, formulaHelper);
			StoreFormula(ref _powers_active_stddev, powers_active_stddev, formulaHelper);
			StoreFormula(ref _powers_active_fluctuation_mean, powers_active_fluctuation_mean, formulaHelper);
			StoreFormula(ref _powers_active_fluctuation_stddev, powers_active_fluctuation_stddev, formulaHelper);
			StoreFormula(ref _powers_instant, powers_instant, formulaHelper);
			StoreFormula(ref _powers_apparent, powers_apparent, formulaHelper);
			StoreFormula(ref _powers_apparent_mean, powers_apparent_mean, formulaHelper);
			StoreFormula(ref _powers_reactive, powers_reactive, formulaHelper);
			StoreFormula(ref _powers_reactive_mean, powers_reactive_mean, formulaHelper);
			StoreFormula(ref _lambdas, lambdas, formulaHelper);
			StoreFormula(ref _lambdas_mean, lambdas_mean, formulaHelper);

			// The mean current and mean voltage are passed into fields whose names say "sum", and
			// the matching UpdateOperationPropertiesPower arguments also take meanI and meanU.
			StoreFormula(ref _currents_sum, meanI, formulaHelper);
			StoreFormula(ref _currents_sum_mean, meanI_mean, formulaHelper);
			StoreFormula(ref _voltages_sum, meanU, formulaHelper);
			StoreFormula(ref _voltages_sum_mean, meanU_mean, formulaHelper);
			StoreFormula(ref _powers_instant_sum, p_inst_sum, formulaHelper);
			StoreFormula(ref _powers_active_sum, p_sum, formulaHelper);
			StoreFormula(ref _powers_active_sum_mean, p_sum_mean, formulaHelper);
			StoreFormula(ref _powers_active_sum_stddev, p_sum_stddev, formulaHelper);
			StoreFormula(ref _powers_active_fluctuation_sum_mean, p_sum_fluctuation_mean, formulaHelper);
			StoreFormula(ref _powers_active_fluctuation_sum_stddev, p_sum_fluctuation_stddev, formulaHelper);
			StoreFormula(ref _powers_apparent_sum, s_sum, formulaHelper);
			StoreFormula(ref _powers_apparent_sum_mean, s_sum_mean, formulaHelper);
			StoreFormula(ref _powers_reactive_sum, q_sum, formulaHelper);
			StoreFormula(ref _powers_reactive_sum_mean, q_sum_mean, formulaHelper);
			#endregion store all

			// this has been added i.e. calculated p_sum must be the operation
			_store_p = false;
			// The _store_p flag, set to false just above, is passed as the final argument. The
			// null arguments leave some operation-property slots empty for this three-phase case.
			UpdateOperationPropertiesPower(ConfigSetup as IPWElectricalConfigSetup, currents_rms, null, null, meanI, voltages_rms, null, meanU, powers_instant, p_inst_sum, powers_active, p_sum, powers_apparent, s_sum, powers_reactive, q_sum, lambdas, currents_rms_mean, null, meanI_mean, voltages_rms_mean, null, meanU_mean, powers_active_mean, p_sum_mean, powers_active_stddev, p_sum_stddev, powers_apparent_mean, s_sum_mean, powers_reactive_mean, q_sum_mean, lambdas_mean, powers_active_fluctuation_mean, p_sum_fluctuation_mean, powers_active_fluctuation_stddev, p_sum_fluctuation_stddev, _store_p);

			#region signaltype
			// making the DPro added shortcut properly icon appear
			i_1_rms.SignalType = PWSignalType.CycleRMSCurrent;
			// Signal types are assigned only to the named per-phase RMS, P, S and Q formulas and
			// to their totals. Means, statistics, lambdas and instantaneous powers keep whatever
			// type they already have.
			u_1_rms.SignalType = PWSignalType.CycleRMSVoltage;
			i_2_rms.SignalType = PWSignalType.CycleRMSCurrent;
			u_2_rms.SignalType = PWSignalType.CycleRMSVoltage;
			i_3_rms.SignalType = PWSignalType.CycleRMSCurrent;
			u_3_rms.SignalType = PWSignalType.CycleRMSVoltage;
			p_1.SignalType = PWSignalType.ActivePower;
			s_1.SignalType = PWSignalType.ApparentPower;
			q_1.SignalType = PWSignalType.ReactivePower;
			p_2.SignalType = PWSignalType.ActivePower;
			s_2.SignalType = PWSignalType.ApparentPower;
			q_2.SignalType = PWSignalType.ReactivePower;
			p_3.SignalType = PWSignalType.ActivePower;
			s_3.SignalType = PWSignalType.ApparentPower;
			q_3.SignalType = PWSignalType.ReactivePower;
			// The totals get the same signal types as the single phases.
			p_sum.SignalType = PWSignalType.ActivePower;
			s_sum.SignalType = PWSignalType.ApparentPower;
			q_sum.SignalType = PWSignalType.ReactivePower;
			#endregion signaltype

			#region fill config setup info
			// These are only aliases of p_sum and s_sum. They are used for the total setup info
			// below.
			var p_sum_complete = p_sum;
			var s_sum_complete = s_sum;

			// 0: total
			var mainMeterConfigSetupInfoL1 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Uc_1_ac_orms__Ic_1_ac_orms__P1_w__S1_va);
			// The first setup info holds the totals: mean current, mean voltage, total P, total S,
			// and the cycle frequency. The "as" cast yields null for any value that does not
			// implement IPWDataProvider.
			mainMeterConfigSetupInfoL1.AddDataProvider(meanI as IPWDataProvider);
			mainMeterConfigSetupInfoL1.AddDataProvider(meanU as IPWDataProvider);
			mainMeterConfigSetupInfoL1.AddDataProvider(p_sum_complete as IPWDataProvider);
			mainMeterConfigSetupInfoL1.AddDataProvider(s_sum_complete as IPWDataProvider);
			// cycleFreq is used only in the four setup infos and is not part of any formula built
			// here.
			mainMeterConfigSetupInfoL1.AddDataProvider(cycleFreq as IPWDataProvider);

			// 1: L1
			var mainMeterConfigSetupInfoL1_2 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Uc_2_ac_orms__Ic_2_ac_orms__P2_w__S2_va);
			// The second info holds phase 1 values, in the same order as the totals: current,
			// voltage, P, S, frequency.
			mainMeterConfigSetupInfoL1_2.AddDataProvider(i_1_rms as IPWDataProvider);
			mainMeterConfigSetupInfoL1_2.AddDataProvider(u_1_rms as IPWDataProvider);
			mainMeterConfigSetupInfoL1_2.AddDataProvider(p_1 as IPWDataProvider);
			mainMeterConfigSetupInfoL1_2.AddDataProvider(s_1 as IPWDataProvider);
			mainMeterConfigSetupInfoL1_2.AddDataProvider(cycleFreq as IPWDataProvider);

			// 2: L2
			var mainMeterConfigSetupInfoL2 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Uc_3_ac_orms__Ic_3_ac_orms__P3_w__S3_va);
			// The third info holds phase 2 values in the same order.
			mainMeterConfigSetupInfoL2.AddDataProvider(i_2_rms as IPWDataProvider);
			mainMeterConfigSetupInfoL2.AddDataProvider(u_2_rms as IPWDataProvider);
			mainMeterConfigSetupInfoL2.AddDataProvider(p_2 as IPWDataProvider);
			mainMeterConfigSetupInfoL2.AddDataProvider(s_2 as IPWDataProvider);
			mainMeterConfigSetupInfoL2.AddDataProvider(cycleFreq as IPWDataProvider);

			// 3: L3
			var mainMeterConfigSetupInfoL3 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Uc_4_ac_orms__Ic_4_ac_orms__P4_w__S4_va);
			// The fourth info holds phase 3 values in the same order.
			mainMeterConfigSetupInfoL3.AddDataProvider(i_3_rms as IPWDataProvider);
			mainMeterConfigSetupInfoL3.AddDataProvider(u_3_rms as IPWDataProvider);
			mainMeterConfigSetupInfoL3.AddDataProvider(p_3 as IPWDataProvider);
			mainMeterConfigSetupInfoL3.AddDataProvider(s_3 as IPWDataProvider);
			mainMeterConfigSetupInfoL3.AddDataProvider(cycleFreq as IPWDataProvider);

			// With the "in" modifier the list reference cannot be reassigned, but items can still
			// be added. A null list skips all four adds. The infos are appended in the order
			// total, phase 1, phase 2, phase 3.
			mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfoL1);
			mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfoL1_2);
			mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfoL2);
			mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfoL3);
			#endregion fill config setup info

			// Callers receive the total active power formula, the same object as p_sum that was
			// stored and tagged as ActivePower above.
			return p_sum;
		}
	}

}
