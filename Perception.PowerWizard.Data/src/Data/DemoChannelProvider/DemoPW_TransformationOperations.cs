using Perception.PowerWizard.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
    /// <summary>
    /// Operation to compute the transform a voltage and torque inputs into an efficiency mode (Efficiency, Input Power, Output Power)
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_EfficiencyModeOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to compute the transform a voltage and torque inputs into an efficiency mode (Efficiency, Input Power, Output Power)
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_EfficiencyModeOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Two arguments in input order, matching the 2 passed to the base.
            return string.Format(@"@EfficiencyMode(" + Inputs[0].RealTimeExpression
                + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }



    /// <summary>
    /// Builds an efficiency value call from three inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to transform a voltage and torque inputs into an efficiency value
    /// </summary>
    internal class DemoPW_EfficiencyValueOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to transform a voltage and torque inputs into an efficiency value
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_EfficiencyValueOperation(params IPWFormulaInput[] inputs) : base(3, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Three arguments in input order. For example, "a", "b" and "c" give
            // "@EfficiencyValue(a;b;c)".
            return string.Format(@"@EfficiencyValue(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @";" + Inputs[2].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a power loss call from three inputs (power in, power out, efficiency mode).
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to computer the power loss between two power waveforms
    /// </summary>
    internal class DemoPW_PowerLossOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to compute the power loss between power waveforms
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_PowerLossOperation(params IPWFormulaInput[] inputs) : base(3, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // The text reads three inputs, indexes 0 to 2.
            return string.Format(@"@PowerLoss(" + Inputs[0].RealTimeExpression
                + @";" + Inputs[1].RealTimeExpression + @";" + Inputs[2].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a conditional call from three inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to compute based on a True/False
    /// </summary>
    internal class DemoPW_IFOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to select one of two values based on a condition
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_IFOperation(params IPWFormulaInput[] inputs) : base(3, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Input 0 is written first, followed by inputs 1 and 2. For example, "c", "x" and "y"
            // give "@IIF(c;x;y)".
            return string.Format(@"@IIF(" + Inputs[0].RealTimeExpression
                + @";" + Inputs[1].RealTimeExpression + @";" + Inputs[2].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a set scalar from fieldbus call from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Indirect Lookup Operation of Scalar We will fetch Scalar Data from a channel and sends its value as ScalarChannel
    /// </summary>
    internal class DemoPW_SetScalarFromFieldbusOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to set a scalar value from a fieldbus channel
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_SetScalarFromFieldbusOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Two arguments in input order, matching the 2 passed to the base.
            return string.Format(@"@SetScalarFromFieldbus(" + Inputs[0].RealTimeExpression
                + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }
}
