using System.Diagnostics.CodeAnalysis;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
    /// <summary>
    /// Builds a timed mean call from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate a wave average over a time window
    /// </summary>
    internal class DemoPW_TimedMeanOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Calculate the mean value for an input signal over a time window defined by the exclusion start and exclusion window time.
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_TimedMeanOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // The argument order is input 0 then input 1. For example, "a" and "b" give
            // "@TimedMean(a;b)".
            return string.Format(@"@TimedMean(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a timed standard deviation call from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate a wave standard deviation over a time window
    /// </summary>
    internal class DemoPW_TimedStdDevOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Calculate the standard deviation value for an input signal over a time window defined by the exclusion start and exclusion window time.
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_TimedStdDevOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            return string.Format(@"@TimedStdDev(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a sample count mean call from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate a wave average over a number of samples
    /// </summary>
    internal class DemoPW_NumSamplesMeanOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Calculate the mean value for an input signal over a number of samples defined by the exclusion start and window size.
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_NumSamplesMeanOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            return string.Format(@"@NumSamplesMean(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a sample count standard deviation call from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate a wave standard deviation over a number of samples
    /// </summary>
    internal class DemoPW_NumSamplesStdDevOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Calculate the standard deviation value for an input signal over a number of samples defined by the exclusion start and window size.
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_NumSamplesStdDevOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            return string.Format(@"@NumSamplesStdDev(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }
}
