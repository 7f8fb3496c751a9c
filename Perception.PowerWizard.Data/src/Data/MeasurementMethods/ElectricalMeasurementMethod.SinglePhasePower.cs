/*
 * Builds the formula graph for a single-phase electrical measurement from one current and one
 * voltage input, in five steps. It first derives per-cycle RMS current and voltage, then
 * instantaneous power, whose per-cycle mean is the active power. From these it derives apparent
 * power (V·I), reactive power as sqrt(S²−P²), and the power factor P/S, adding averaging and
 * fluctuation items along the way. Each result list is then written into the class's fields
 * through StoreFormula and handed to UpdateOperationPropertiesPower. Finally it tags the signal
 * types, registers a main-meter setup, and returns the active-power node.
 */
#region Usings

using System.Collections.Generic;
using System.Windows.Forms;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;

#endregion

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    internal abstract partial class ElectricalMeasurementMethod : MeasurementMethod, IPWElectricalMeasurementMethod, IMUSettingsElectrical, IMUUserSettingsElectrical, IMUCommonUserSettings, IMUSettings
    {
        #region Protected Functions

        /// <summary>
        /// Adds the single-phase power formulas to formulaHelper and returns the active-power node.
        /// The three out lists each end up holding exactly one node; later code indexes them at
        /// [0]. cycleMaster is passed to every per-cycle step so that RMS values and the
        /// active-power mean are taken over the same cycles.
        /// </summary>
        protected IPWFormulaInput AddSinglePhasePowerCalculations(
            GenericFormulaHelper formulaHelper,
            IPWFormulaInput cycleMaster,
            IPWFormulaInput i_1,
            IPWFormulaInput u_1,
            IPWFormulaInput cycleFreq,
            List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos
            ,
            out List<IPWFormulaInput> currents_rms,
            out List<IPWFormulaInput> voltages_rms,
            out List<IPWFormulaInput> powers_active
        )

        {
            // The out parameters must be assigned before any return. Each receives one Add below,
            // which is what makes the [0] accesses near the end valid.
            currents_rms = new List<IPWFormulaInput>();
            voltages_rms = new List<IPWFormulaInput>();
            powers_active = new List<IPWFormulaInput>();

            // Unnamed helper nodes built with Create* go into this collection, which StoreFormula
            // writes back into _intermediates after all formulas are built.
            var intermediates = _intermediates;
            // Each list below collects the nodes for one derived quantity and is filled by a
            // single Add or by a helper call taking it by ref.
            var currents_rms_mean = new List<IPWFormulaInput>();
            var voltages_rms_mean = new List<IPWFormulaInput>();
            var powers_active_mean = new List<IPWFormulaInput>();
            var powers_active_stddev = new List<IPWFormulaInput>();
            var powers_instant = new List<IPWFormulaInput>();
            var powers_apparent = new List<IPWFormulaInput>();
            var powers_apparent_mean = new List<IPWFormulaInput>();
            var powers_reactive = new List<IPWFormulaInput>();
            var powers_reactive_mean = new List<IPWFormulaInput>();
            var lambdas = new List<IPWFormulaInput>();
            var lambdas_mean = new List<IPWFormulaInput>();
            var powers_active_fluctuation_mean = new List<IPWFormulaInput>();
            var powers_active_fluctuation_stddev = new List<IPWFormulaInput>();


            formulaHelper.AddRegionStart("Power computations");
            {
                formulaHelper.AddComment("START of Computing the True RMS current signal");
                // Node names combine Identifier with a suffix: for Identifier "L1" this yields
                // "L1.I", then "L1.U", "L1.p", "L1.P", "L1.S" and "L1.Q".
                var current_rms = formulaHelper.AddCycleRMS(Identifier + ".I", Identifier, i_1, cycleMaster);
                currents_rms.Add(current_rms);
                // Averaging settings come from Diagram; when Diagram is null, the null-conditional
                // passes null for both time and sample count.
                formulaHelper.AddAverageMeanItems(currents_rms, ref currents_rms_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                formulaHelper.AddComment("END of Computing the True RMS current signal");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                formulaHelper.AddComment("START of Computing the True RMS voltage signal");
                var voltage_rms = formulaHelper.AddCycleRMS(Identifier + ".U", Identifier, u_1, cycleMaster);
                voltages_rms.Add(voltage_rms);
                formulaHelper.AddAverageMeanItems(voltages_rms, ref voltages_rms_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                formulaHelper.AddComment("END of Computing the True RMS voltage signal");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                formulaHelper.AddComment("START of Computing the electrical power");

                //
                //Active power
                //
                formulaHelper.AddComment("xxxxx     START Active power / Wirkleistung     xxxxx");
                formulaHelper.AddComment("Note: //  Active power P = Mean ( voltage x current )  //  in [W]  //  Mean is calculated per cycle");
                formulaHelper.AddComment("As a first intermediate step the instantaneous power per phase is computed below");
                // Multiplies the raw voltage and current samples rather than their RMS values, so
                // phase shift between them is kept in the product.
                var power_inst = formulaHelper.AddMultiplication(Identifier + ".p", Identifier, u_1, i_1);
                powers_instant.Add(power_inst);

                formulaHelper.AddComment("Then then mean over a cycle of each instantaneous power gives the active power below");
                // Averaging the instantaneous product over each cycle of cycleMaster gives active
                // power, matching the formula noted above.
                var power_active = formulaHelper.AddCycleMean(Identifier + ".P", Identifier, power_inst, cycleMaster);
                powers_active.Add(power_active);
                formulaHelper.AddAverageMeanItems(powers_active, ref powers_active_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                // Active power alone also gets standard-deviation and fluctuation statistics, each
                // driven by its own Diagram time, sample and Bessel-compensation inputs.
                formulaHelper.AddAverageStdDevItems(powers_active, ref powers_active_stddev, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput);
                formulaHelper.AddFluctuationMeanItems(powers_active, ref powers_active_fluctuation_mean, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput);
                formulaHelper.AddFluctuationStdDevItems(powers_active, ref powers_active_fluctuation_stddev, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput);
                formulaHelper.AddComment("xxxxx     END Active power / Wirkleistung     xxxxx");

                //
                //Apparent power
                //
                formulaHelper.AddComment("xxxxx     START Apparent power / Scheinleistung     xxxxxx");
                formulaHelper.AddComment("Note: //  Apparent power S = TrueRMS current x TrueRMS voltage  //  in [VA]");
                // Apparent power reuses the RMS nodes built above, so it must follow them. For
                // example, 230 V RMS and 10 A RMS give S = 2300.
                var power_apparent = formulaHelper.AddMultiplication(Identifier + ".S", Identifier, voltage_rms, current_rms);
                powers_apparent.Add(power_apparent);
                formulaHelper.AddAverageMeanItems(powers_apparent, ref powers_apparent_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                formulaHelper.AddComment("xxxxx     END Apparent power / Scheinleistung     xxxxxx");

                //
                //Reactive power
                //
                formulaHelper.AddComment("xxxxx     START Reactive power / Blindleistung     xxxxxx");
                formulaHelper.AddComment("Note: //  Reactive power Q = SQRT ( S² - P² )  //  in [var]");
                // S² and P² are built with Create* rather than Add*, so they carry no
                // Identifier-based name. Together with their difference they are kept only through
                // intermediates.
                var power_apparent2 = formulaHelper.CreateMultiplication(power_apparent, power_apparent);
                var power_active2 = formulaHelper.CreateMultiplication(power_active, power_active);
                var power_diff = formulaHelper.CreateSubtract(power_apparent2, power_active2);
                intermediates.Add(power_apparent2);
                intermediates.Add(power_active2);
                intermediates.Add(power_diff);
                // Worked through: with S = 2300 and P = 1840, S² − P² = 5290000 − 3385600 =
                // 1904400, and its square root gives Q = 1380.
                var power_reactive = formulaHelper.AddSqrt(Identifier + ".Q", Identifier, power_diff);
                powers_reactive.Add(power_reactive);
                formulaHelper.AddAverageMeanItems(powers_reactive, ref powers_reactive_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                formulaHelper.AddComment("xxxxx     END Reactive power / Blindleistung     xxxxxx");

                //
                //Power factor / Lambda / cos(phi1)
                //
                formulaHelper.AddComment("xxxxx     START Power factor / Leistungsfaktor Lambda     xxxxxx");
                formulaHelper.AddComment("Note: //  Power factor Lambda = Active power P / Appearant power S");
                // The lambda node is named from Identifier plus the LAMBDA constant. With the
                // example above, 1840 / 2300 gives 0.8.
                var power_lambda = formulaHelper.AddDivide(Identifier + "." + SpecialCharactersAndNames.LAMBDA, Identifier, power_active, power_apparent);
                lambdas.Add(power_lambda);
                formulaHelper.AddAverageMeanItems(lambdas, ref lambdas_mean, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                formulaHelper.AddComment("xxxxx     END Power factor / Leistungsfaktor Lambda     xxxxxx");

                formulaHelper.AddComment("END of Computing the electrical power per phase");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
            }
            formulaHelper.AddRegionEnd("Power computations");

            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

            // Writes every local list into its matching field via ref, so the fields hold this
            // call's nodes once the method returns.
            StoreFormula(ref _intermediates, intermediates, formulaHelper);

            StoreFormula(ref _currents_rms, currents_rms, formulaHelper);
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

            // Arguments bind by position. Each null fills a slot this single-phase path does not
            // produce, so inserting or moving an entry would bind a list to the wrong quantity.
            UpdateOperationPropertiesPower(
                ConfigSetup as IPWElectricalConfigSetup,
                currents_rms,
                null,
                null,
                null,
                voltages_rms,
                null,
                null,
                powers_instant,
                null,
                powers_active,
                null,
                powers_apparent,
                null,
                powers_reactive,
                null,
                lambdas,

                currents_rms_mean,
                null,
                null,
                voltages_rms_mean,
                null,
                null,
                powers_active_mean,
                null,
                powers_active_stddev,
                null,
                powers_apparent_mean,
                null,
                powers_reactive_mean,
                null,
                lambdas_mean,

                powers_active_fluctuation_mean,
                null,
                powers_active_fluctuation_stddev,
                null,

                _store_p
            );

            // Tags only the five base quantities. Power factor and the averaged or statistical
            // items keep whatever SignalType they already have.
            currents_rms[0]      .SignalType = PWSignalType.TrueRmsCurrent;
            voltages_rms[0]      .SignalType = PWSignalType.TrueRmsVoltage;
            powers_active[0]     .SignalType = PWSignalType.ActivePower;
            powers_apparent[0]   .SignalType = PWSignalType.ApparentPower;
            powers_reactive[0]   .SignalType = PWSignalType.ReactivePower;

            //mainmeters
            var setup = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.ElectricalPowerMonophase);
            // An `as` cast yields null for any node that does not implement IPWDataProvider; that
            // null is what gets passed to AddDataProvider.
            setup.AddDataProvider(currents_rms[0] as IPWDataProvider);
            setup.AddDataProvider(voltages_rms[0] as IPWDataProvider);
            setup.AddDataProvider(powers_active[0] as IPWDataProvider);
            setup.AddDataProvider(powers_apparent[0] as IPWDataProvider);
            // The meter setup also carries the cycle frequency input, while reactive power and
            // lambda are left out of it.
            setup.AddDataProvider(cycleFreq as IPWDataProvider);
            // When the caller passes no list, the setup is built but not kept anywhere.
            mainMeterConfigSetupInfos?.Add(setup);
            // Returns the same active-power node that the powers_active out list also exposes.
            return powers_active[0];
        }

        #endregion // Protected Functions
    }
}
