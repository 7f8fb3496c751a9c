using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Core.Diagnostics;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// Post-processing formula factory: maps each supported PWFormulas value to the FDB class that writes
    /// its formula-database text. It knows the operations made since the database last began a deferral,
    /// so that a formula can find another one by the text that names it.
    /// </summary>
    internal class GHSFDBFormulaFactory : IPWFormulaFactory
    {
        private readonly GHSPowerWizardHardwareProvider _provider;

        private readonly List<FDBItem> _operations = new List<FDBItem>();

        private readonly Dictionary<PWFormulas, Type> _supportedOperations = new Dictionary<PWFormulas, Type>()
        {
            { PWFormulas.PI, typeof(FDBPi) },
            { PWFormulas.Comment, typeof(FDBComment) },
            { PWFormulas.Add, typeof(FDBAdd) },
            { PWFormulas.Multiply, typeof(FDBMultiply) },
            { PWFormulas.Divide, typeof(FDBDivide) },
            { PWFormulas.Cosine, typeof(FDBCosine) },
            { PWFormulas.Alias, typeof(FDBAlias) },
            { PWFormulas.CycleRMS, typeof(FDBCycleRMS) },
            { PWFormulas.CycleMean, typeof(FDBCycleMean) },
            { PWFormulas.CycleFrequency, typeof(FDBCycleFrequency) },
            { PWFormulas.CycleRPM, typeof(FDBCycleRPM) },
            { PWFormulas.CycleFundamentalPhase, typeof(FDBCycleFundamentalPhase) },
            { PWFormulas.CycleFundamentalRMS, typeof(FDBCycleFundamentalRMS) },
            { PWFormulas.CycleHarmonicsIEC61000, typeof(FDBCycleHarmonicsIEC61000) },
            { PWFormulas.CycleMax, typeof(FDBCycleMax) },
            { PWFormulas.CycleMin, typeof(FDBCycleMin) },
            { PWFormulas.CycleTCAverage, typeof(FDBCycleTCAverage) },
            { PWFormulas.Power1Phase, typeof(FDBPower1Phase) },
            { PWFormulas.CycleEvent, typeof(FDBCycleEvent) },
            { PWFormulas.CycleDetector, typeof(FDBCycleDetector) },
            { PWFormulas.CycleInterval, typeof(FDBCycleInterval) },
            { PWFormulas.HWFilter, typeof(FDBHWFilter) },
            { PWFormulas.NumSamplesMean, typeof(FDBNumSamplesMean) },
            { PWFormulas.NumSamplesStdDev, typeof(FDBNumSamplesStdDev) },
            { PWFormulas.EfficiencyMode, typeof(FDBEfficiencyMode) },
            { PWFormulas.EfficiencyValue, typeof(FDBEfficiencyValue) },
            { PWFormulas.Abs, typeof(FDBAbs) },
            { PWFormulas.IF, typeof(FDBIF) },
            { PWFormulas.DQ0Transformation, typeof(FDBDQ0Transformation) },
            { PWFormulas.DegreesToRadians, typeof(FDBDegreesToRadians) },
            { PWFormulas.PowerLoss, typeof(FDBPowerLoss) },
            { PWFormulas.RadiansToDegrees, typeof(FDBRadiansToDegrees) },
            { PWFormulas.SpaceVectorTransformation, typeof(FDBSpaceVectorTransformation) },
            { PWFormulas.Sqrt, typeof(FDBSqrt) },
            { PWFormulas.Subtract, typeof(FDBSubtract) },
            { PWFormulas.TimedMean, typeof(FDBTimedMean) },
            { PWFormulas.TimedStdDev, typeof(FDBTimedStdDev) },
            { PWFormulas.UnaryMinus, typeof(FDBUnaryMinus) },
        };

        internal GHSFDBFormulaFactory(GHSPowerWizardHardwareProvider provider)
        {
            _provider = provider;
        }

        bool IPWFormulaFactory.IsRTFDB
        {
            get { return false; }
        }

        bool IPWFormulaFactory.OperationSupported(PWFormulas type)
        {
            return _supportedOperations.ContainsKey(type);
        }

        IPWFormulaOperation IPWFormulaFactory.CreateOperation(PWFormulas type, params IPWFormulaInput[] inputs)
        {
            if (!_supportedOperations.TryGetValue(type, out Type operationType))
            {
                DiagnosticsLogger.AssertWarning(false, $"Operation {type} not supported by the GHS formula database");
                return null;
            }

            FDBItem operation = (FDBItem)Activator.CreateInstance(operationType, this, inputs);
            _operations.Add(operation);
            return operation;
        }

        /// <summary>Forgets the operations made so far (a new deferral of the database begins).</summary>
        internal void Clear()
        {
            _operations.Clear();
        }

        /// <summary>The channel one of whose data sources the expression names, or null.</summary>
        internal IPWChannel GetChannelFromExpression(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return null;
            }

            return _provider?.GetChannelFromDataSource(expression);
        }

        /// <summary>
        /// The operation the expression names: "Formula." and its name, or its name alone; null if none.
        /// </summary>
        internal IPWFormulaInput FindInputFromExpression(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return null;
            }

            return _operations.LastOrDefault(op => !string.IsNullOrEmpty(op.Name)
                && (expression == "Formula." + op.FormulaName || expression == op.Name));
        }

        /// <summary>
        /// The data source of the speed channel in use, the reference for cycle intervals; null if no speed
        /// channel is in use.
        /// </summary>
        internal string GetReferenceChannelForFDB()
        {
            if (_provider == null)
            {
                return null;
            }

            foreach (IPWChannel channel in ((IPWHardwareProvider)_provider).Channels)
            {
                if (channel.InUse && (channel is IPWDigitalSpeedChannel || channel is IPWAnalogSpeedChannel) && channel is IPWFormulaInput input)
                {
                    return input.PostProcessingExpression;
                }
            }

            return null;
        }
    }
}
