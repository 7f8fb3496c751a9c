using Perception.PowerWizard.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
    /// <summary>
    /// Constant operation that passes 0 to the base and ignores any inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to provide the value of pi
    /// </summary>
    internal class DemoPW_PI : DemoPW_FormulaOperation
    {
        /// <summary>
        /// PowerWizard PI constant requires no inputs, just pushes it onto the stack
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_PI(params IPWFormulaInput[] inputs) : base(0, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Always the same fixed text, whatever the inputs.
            return "System.Constants.Pi";
        }
    }



    /// <summary>
    /// Operation for a named source. It passes 1 to the base.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to pull from the formula database any channel needed
    /// </summary>
    internal class DemoPW_AliasOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to push the name of a source onto the expression stack
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_AliasOperation(params IPWFormulaInput[] inputs) : base(1, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Returns the inherited _name field and not an input expression.
            return _name;
        }
    }
}
