/*
 * Kinds of formula error, paired with a severity in each error.
 */
namespace Perception.FormulaDatabase.Support
{
    /// <summary>What a formula error is about.</summary>
    public enum ErrorType
    {
        None = 0,
        /// <summary>
        /// Members after None are numbered 1, 2, 3 and so on, so the generic error-list methods,
        /// which convert by number, depend on this order.
        /// </summary>
        ExpressionError,
        IDS_ERR_SYNTAX,
        VARIABLE,
        Function,
        InvalidFunction,
        InvalidFunctionCall,
        InvalidFunctionParameter,
        FunctionInvalidParameterCount,
        ArgumentCountMismatch,
        WrongArgumentCount,
        ERROR_FORMULA_FUNCTION_GENERAL_ERROR,
        ERRORTYPE_PARAMADJUSTED,
        Deployment,
        Runtime,
    }
}
