using Perception.PowerWizard.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
    /// <summary>
    /// Operation to tag an expression with a comment
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPW_CommentOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Comment operation to just pass thru the input string
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CommentOperation(params IPWFormulaInput[] inputs) : base(1, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Returns the first input's expression unchanged, with no comment marker added.
            return Inputs[0].RealTimeExpression;
        }
    }


    /// <summary>
    /// Produces the text that opens a named group. DeployRegion places it before a region's
    /// operations.
    /// </summary>
    [ExcludeFromCodeCoverage]

    /// <summary>
    /// Operation to start a grouping of expressions with a region name
    /// </summary>
    internal class DemoPW_RegionStartOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Comment operation to just pass thru the first input string
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_RegionStartOperation(params IPWFormulaInput[] inputs) : base(1, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // No space is added after the marker. For example, an input expression of "Main" gives
            // "#regionMain".
            return @"#region" + Inputs[0].RealTimeExpression;
        }
    }


    /// <summary>
    /// Produces the text that closes a named group. DeployRegion places it after a region's
    /// operations.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to end a grouping of expressions with a region name
    /// </summary>
    internal class DemoPW_RegionEndOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Comment operation to just pass thru the first input string
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_RegionEndOperation(params IPWFormulaInput[] inputs) : base(1, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Like the start marker, the name follows directly. For example, "Main" gives
            // "#endregionMain".
            return @"#endregion" + Inputs[0].RealTimeExpression;
        }
    }
}
