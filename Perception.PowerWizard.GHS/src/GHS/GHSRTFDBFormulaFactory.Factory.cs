/*
 * Creates the real-time formula operations. CreateOperation looks the requested PWFormulas value
 * up in a table of RTFDB classes and builds one by reflection, passing this factory and the inputs
 * to its constructor. An unsupported value logs a warning and yields null. Unlike the
 * post-processing factory, this one keeps no list of the operations it creates, and IsRTFDB is
 * true.
 */
using System;
using System.Collections.Generic;
using Perception.Core.Diagnostics;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// Real-time formula factory: maps each supported PWFormulas value to the RTFDB class that writes its
    /// real-time formula text.
    /// </summary>
    internal class GHSRTFDBFormulaFactory : IPWFormulaFactory
    {
        /// <summary>
        /// Compared with the post-processing factory's table, this one adds AsyncBool,
        /// SetScalarFromFieldbus and StartStopTriggerOnBooleanChange and lacks IF;
        /// OperationSupported answers from this table alone.
        /// </summary>
        private readonly Dictionary<PWFormulas, Type> _supportedOperations = new Dictionary<PWFormulas, Type>()
        {
            { PWFormulas.Abs, typeof(RTFDBAbs) },
            { PWFormulas.Add, typeof(RTFDBAdd) },
            { PWFormulas.Alias, typeof(RTFDBAlias) },
            { PWFormulas.AsyncBool, typeof(RTFDBAsyncBool) },
            { PWFormulas.Comment, typeof(RTFDBComment) },
            { PWFormulas.Cosine, typeof(RTFDBCosine) },
            { PWFormulas.CycleDetector, typeof(RTFDBCycleDetector) },
            { PWFormulas.CycleEvent, typeof(RTFDBCycleEvent) },
            { PWFormulas.CycleFrequency, typeof(RTFDBCycleFrequency) },
            { PWFormulas.CycleFundamentalPhase, typeof(RTFDBCycleFundamentalPhase) },
            { PWFormulas.CycleFundamentalRMS, typeof(RTFDBCycleFundamentalRMS) },
            { PWFormulas.CycleHarmonicsIEC61000, typeof(RTFDBCycleHarmonicsIEC61000) },
            { PWFormulas.CycleInterval, typeof(RTFDBCycleInterval) },
            { PWFormulas.CycleMax, typeof(RTFDBCycleMax) },
            { PWFormulas.CycleMean, typeof(RTFDBCycleMean) },
            { PWFormulas.CycleMin, typeof(RTFDBCycleMin) },
            { PWFormulas.CycleRMS, typeof(RTFDBCycleRMS) },
            { PWFormulas.CycleRPM, typeof(RTFDBCycleRPM) },
            { PWFormulas.CycleTCAverage, typeof(RTFDBCycleTCAverage) },
            { PWFormulas.DegreesToRadians, typeof(RTFDBDegreesToRadians) },
            { PWFormulas.Divide, typeof(RTFDBDivide) },
            { PWFormulas.DQ0Transformation, typeof(RTFDBDQ0Transformation) },
            { PWFormulas.EfficiencyMode, typeof(RTFDBEfficiencyMode) },
            { PWFormulas.EfficiencyValue, typeof(RTFDBEfficiencyValue) },
            { PWFormulas.HWFilter, typeof(RTFDBHWFilter) },
            { PWFormulas.Multiply, typeof(RTFDBMultiply) },
            { PWFormulas.NumSamplesMean, typeof(RTFDBNumSamplesMean) },
            { PWFormulas.NumSamplesStdDev, typeof(RTFDBNumSamplesStdDev) },
            { PWFormulas.PI, typeof(RTFDBPi) },
            { PWFormulas.Power1Phase, typeof(RTFDBPower1Phase) },
            { PWFormulas.PowerLoss, typeof(RTFDBPowerLoss) },
            { PWFormulas.RadiansToDegrees, typeof(RTFDBRadiansToDegrees) },
            { PWFormulas.SetScalarFromFieldbus, typeof(RTFDBSetScalarFromFieldbus) },
            { PWFormulas.SpaceVectorTransformation, typeof(RTFDBSpaceVectorTransformation) },
            { PWFormulas.Sqrt, typeof(RTFDBSqrt) },
            { PWFormulas.StartStopTriggerOnBooleanChange, typeof(RTFDBStartStopTriggerOnBooleanChange) },
            { PWFormulas.Subtract, typeof(RTFDBSubtract) },
            { PWFormulas.TimedMean, typeof(RTFDBTimedMean) },
            { PWFormulas.TimedStdDev, typeof(RTFDBTimedStdDev) },
            { PWFormulas.UnaryMinus, typeof(RTFDBUnaryMinus) },
        };

        bool IPWFormulaFactory.IsRTFDB
        {
            get { return true; }
        }

        bool IPWFormulaFactory.OperationSupported(PWFormulas type)
        {
            return _supportedOperations.ContainsKey(type);
        }

        IPWFormulaOperation IPWFormulaFactory.CreateOperation(PWFormulas type, params IPWFormulaInput[] inputs)
        {
            if (!_supportedOperations.TryGetValue(type, out Type operationType))
            {
                // The condition passed is false, so the assert fails for each unsupported type,
                // and the caller gets null rather than an exception.
                DiagnosticsLogger.AssertWarning(false, $"Operation {type} not supported by the GHS real-time formula database");
                return null;
            }

            // Each mapped class needs a constructor taking this factory and an IPWFormulaInput
            // array, because the inputs array is passed as one argument. A class without such a
            // constructor makes CreateInstance throw MissingMethodException.
            return (IPWFormulaOperation)Activator.CreateInstance(operationType, this, inputs);
        }
    }
}
