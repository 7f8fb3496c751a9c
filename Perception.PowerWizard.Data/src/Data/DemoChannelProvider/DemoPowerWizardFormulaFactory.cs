/*
 * Maps each supported PWFormulas value to the demo operation class that renders it, and builds
 * those operations on request. CreateOperation and OperationSupported both read the same
 * _supportedOperations table, so adding a formula means adding one entry there plus a class whose
 * constructor takes a params IPWFormulaInput[] array. Operations are created by reflection, and
 * each failure path ends in a logged diagnostic and a null result rather than an exception thrown
 * to the caller. DemoFormulaDatabase holds one instance, hands it out as its FormulaFactory and
 * passes it to the helpers that build region markers.
 */
using Perception.Core.Diagnostics;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
    /// <summary>
    /// The lookup table is built per instance by a collection initializer, which calls Add for each
    /// pair. A repeated PWFormulas key would throw ArgumentException while the factory is being
    /// constructed, so each formula must appear only once. Entry order carries no meaning.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPowerWizardFormulaFactory : Perception.PowerWizard.Interfaces.IPWFormulaFactory
    {
        #region Private Members

        /// <summary>
        /// Supported operation types mapped to the classes that implement them
        /// </summary>
        Dictionary<Perception.PowerWizard.Interfaces.PWFormulas, Type> _supportedOperations = new Dictionary<Perception.PowerWizard.Interfaces.PWFormulas, Type>()
        {
            { Perception.PowerWizard.Interfaces.PWFormulas.PI, typeof(DemoPW_PI) },
            { Perception.PowerWizard.Interfaces.PWFormulas.PWCommentOperation, typeof(DemoPW_CommentOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.PWRegionStartOperation, typeof(DemoPW_RegionStartOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.PWRegionEndOperation, typeof(DemoPW_RegionEndOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.Add, typeof(DemoPW_AddOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.Multiply, typeof(DemoPW_MultiplyOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.Subtract, typeof(DemoPW_SubtractOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.Divide, typeof(DemoPW_DivideOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.Sqrt, typeof(DemoPW_SqrtOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.Cosine, typeof(DemoPW_CosineOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.RadiansToDegrees, typeof(DemoPW_RadiansToDegreesOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.Alias, typeof(DemoPW_AliasOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleRPM, typeof(DemoPW_CycleRPM) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleRMS, typeof(DemoPW_CycleRMSOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleMean, typeof(DemoPW_CycleMeanOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleFrequency, typeof(DemoPW_CycleFrequencyOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleFundamentalPhase, typeof(DemoPW_CycleFundamentalPhaseOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleFundamentalRMS, typeof(DemoPW_CycleFundamentalRMSOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleCycleHarmonics, typeof(DemoPW_CycleCycleHarmonicsIEC61000) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleMax, typeof(DemoPW_CycleMaxOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleMin, typeof(DemoPW_CycleMinOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleTCAverage, typeof(DemoPW_CycleTCAverageOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.Power1Phase, typeof(DemoPW_Power1PhaseOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleEvent, typeof(DemoPW_CycleEventOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleDetector, typeof(DemoPW_CycleDetectorOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.CycleInterval, typeof(DemoPW_CycleIntervalOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.HWFilter, typeof(DemoPW_HWFilter) },
            { Perception.PowerWizard.Interfaces.PWFormulas.SpaceVectorTransformation, typeof(DemoPW_SpaceVectorTransformationOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.TimedMean, typeof(DemoPW_TimedMeanOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.TimedStdDev, typeof(DemoPW_TimedStdDevOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.NumSamplesMean, typeof(DemoPW_NumSamplesMeanOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.NumSamplesStdDev, typeof(DemoPW_NumSamplesStdDevOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.EfficiencyMode, typeof(DemoPW_EfficiencyModeOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.EfficiencyValue, typeof(DemoPW_EfficiencyValueOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.PowerLoss, typeof(DemoPW_PowerLossOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.Abs, typeof(DemoPW_AbsOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.IFOperation, typeof(DemoPW_IFOperation) },
            { Perception.PowerWizard.Interfaces.PWFormulas.SetScalarFromFieldbus, typeof(DemoPW_SetScalarFromFieldbusOperation) },
        };

        #endregion

        #region Public Methods

        /// <summary>
        /// CreateOperation - Create a formula Operation
        /// </summary>
        /// <param name="type">Operation type to include</param>
        /// <param name="inputs">Inputs to pass in</param>
        /// <returns>IFormulaOperation or null if not successful</returns>
        Perception.PowerWizard.Interfaces.IPWFormulaOperation Perception.PowerWizard.Interfaces.IPWFormulaFactory.CreateOperation(Perception.PowerWizard.Interfaces.PWFormulas type, params Perception.PowerWizard.Interfaces.IPWFormulaInput[] inputs)
        {
            // Unknown formula types are rejected before any reflection is attempted. A PWFormulas
            // value with no entry here produces a warning naming that value and a null operation,
            // not an exception.
            if (!_supportedOperations.TryGetValue(type, out Type operationType))
            {
                DiagnosticsLogger.AssertWarning(false, $"Operation {type} not supported by PowerWizard Demo Mode");
                return null;
            }

            // Starts as null so that a construction failure caught below falls through to the same
            // null return.
            Perception.PowerWizard.Interfaces.IPWFormulaOperation operation = null;
            try
            {
                // The inputs array is wrapped in a one-element object array so that Activator
                // treats it as the single params argument of the constructor. Passing inputs
                // directly would spread each input into a separate argument, and no constructor
                // would match. For example, CreateOperation(PWFormulas.Add, a, b) ends up calling
                // new DemoPW_AddOperation(new[] { a, b }).
                operation = Activator.CreateInstance(operationType, new object[] { inputs }) as Perception.PowerWizard.Interfaces.IPWFormulaOperation;
            }
            catch (Exception ex)
            {
                // Anything the operation's constructor throws arrives here wrapped in
                // TargetInvocationException, and a missing matching constructor raises
                // MissingMethodException. In both cases the exception is reported and operation
                // stays null.
                DiagnosticsLogger.ReportException(ex);
            }

            // Callers must check for null, because both the unsupported-type path and the
            // failed-construction path return it.
            return operation;
        }

        /// <summary>
        /// Returns whether an operation is known to the RPN evaluator
        /// </summary>
        /// <param name="type">Operation type to check for</param>
        /// <returns></returns>
        bool Perception.PowerWizard.Interfaces.IPWFormulaFactory.OperationSupported(Perception.PowerWizard.Interfaces.PWFormulas type)
        {
            // Reads the same table as CreateOperation, so true means a class is registered for the
            // type, not that building it with a given set of inputs will succeed.
            return _supportedOperations.ContainsKey(type);
        }

        /// <summary>
        /// return's false, this is used for RTF formula expression transformation
        /// </summary>
        bool Perception.PowerWizard.Interfaces.IPWFormulaFactory.IsRTFDB
        {
            get { return false; }
        }

        #endregion
    }
}
