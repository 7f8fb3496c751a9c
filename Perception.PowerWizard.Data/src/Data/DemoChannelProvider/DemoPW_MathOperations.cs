using System.Diagnostics.CodeAnalysis;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
    /// <summary>
    /// Operation to get the square root of a PowerWizard input
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_SqrtOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Square Root operation computes the square root of an input.
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_SqrtOperation(params IPWFormulaInput[] inputs) : base(1, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Wraps the single input. For example, "x" gives "@Sqrt(x)".
            return string.Format(@"@Sqrt(" + Inputs[0].RealTimeExpression + @")");
        }
    }

    /// <summary>
    /// Operation to get the cosine of a PowerWizard input
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_CosineOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Cosine operation computes the cosine of an input.
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CosineOperation(params IPWFormulaInput[] inputs) : base(1, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Wraps the single input. For example, "x" gives "@Cosine(x)".
            return string.Format(@"@Cosine(" + Inputs[0].RealTimeExpression + @")");
        }
    }

    /// <summary>
    /// Operation to convert a PowerWizard input from radians to degrees
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_RadiansToDegreesOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Radians to degrees operation converts an input from radians to degrees.
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_RadiansToDegreesOperation(params IPWFormulaInput[] inputs) : base(1, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Wraps the single input. For example, "x" gives "@RadiansToDegrees(x)".
            return string.Format(@"@RadiansToDegrees(" + Inputs[0].RealTimeExpression + @")");
        }
    }

    /// <summary>
    /// Operation to calculate cycle fundamenntal phase for a waveform
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_CycleFundamentalPhaseOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Fundamental signal channel name
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleFundamentalPhaseOperation(params IPWFormulaInput[] inputs) : base(4, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Four arguments separated by semicolons, in input order, matching the 4 passed to the
            // base.
            return string.Format(@"@CycleFundamentalPhase(" + Inputs[0].RealTimeExpression
                + @";" + Inputs[1].RealTimeExpression
                + @";" + Inputs[2].RealTimeExpression
                + @";" + Inputs[3].RealTimeExpression + @")");
        }
    }

    /// <summary>
    /// Operation to calculate cycle fundamenntal RMS for a waveform
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_CycleFundamentalRMSOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Fundamental signal channel name
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleFundamentalRMSOperation(params IPWFormulaInput[] inputs) : base(3, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Three arguments separated by semicolons, in input order, matching the 3 passed to
            // the base.
            return string.Format(@"@CycleFundamentalRMS(" + Inputs[0].RealTimeExpression
                + @";" + Inputs[1].RealTimeExpression
                + @";" + Inputs[2].RealTimeExpression + @")");
        }
    }

    /// <summary>
    /// Operation to calculate cycle-by-cycle harmonic amplitudes for a waveform (IEC 61000-4-7).
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_CycleCycleHarmonicsIEC61000 : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Fundamental signal channel name
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleCycleHarmonicsIEC61000(params IPWFormulaInput[] inputs) : base(3, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Three arguments in input order. The factory maps CycleCycleHarmonics to this class.
            return string.Format(@"@CycleCycleHarmonicsIEC61000(" + Inputs[0].RealTimeExpression
                + @";" + Inputs[1].RealTimeExpression
                + @";" + Inputs[2].RealTimeExpression + @")");
        }
    }

    /// <summary>
    /// Operation to compute the space vector transformation of a set of quadrature signals
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_SpaceVectorTransformationOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Space vector for quadrature signals to compute
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_SpaceVectorTransformationOperation(params IPWFormulaInput[] inputs) : base(4, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Four arguments separated by semicolons, in input order, matching the 4 passed to the
            // base.
            return string.Format(@"@SpaceVectorTransformation(" + Inputs[0].RealTimeExpression
                + @";" + Inputs[1].RealTimeExpression
                + @";" + Inputs[2].RealTimeExpression
                + @";" + Inputs[3].RealTimeExpression + @")");
        }
    }
}
