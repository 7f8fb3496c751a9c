using Perception.PowerWizard.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
    /// <summary>
    /// Builds an infix addition from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_AddOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Add operation to add two aligned items together
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_AddOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // No parentheses are added around either side. For example, "a" and "b" give "a + b",
            // and nested operations are joined as plain text.
            return Inputs[0].RealTimeExpression + @" + " + Inputs[1].RealTimeExpression;
        }
    }



    /// <summary>
    /// Builds an infix multiplication from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_MultiplyOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Multiply operation to multiply two aligned items together
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_MultiplyOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Joins the inputs without parentheses. For example, "a + b" times "c" gives "a + b *
            // c", so operator precedence in the result follows the reader of the text, not the
            // nesting.
            return Inputs[0].RealTimeExpression + @" * " + Inputs[1].RealTimeExpression;
        }
    }

    /// <summary>
    /// Builds an infix subtraction with the first input on the left.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_SubtractOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Subtract operation to subtract the second aligned item from the first
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_SubtractOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // The order matters. Inputs 0 and 1 give "in0 - in1".
            return Inputs[0].RealTimeExpression + @" - " + Inputs[1].RealTimeExpression;
        }
    }

    /// <summary>
    /// Builds an infix division with the first input as the dividend.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_DivideOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Divide operation to divide the first aligned item by the second
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_DivideOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // The order matters. Inputs 0 and 1 give "in0 / in1". No check for a zero divisor is
            // made here.
            return Inputs[0].RealTimeExpression + @" / " + Inputs[1].RealTimeExpression;
        }
    }
}
