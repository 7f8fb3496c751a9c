namespace Perception.FormulaDatabase.FunctionSupport
{
    /// <summary>One argument of a function call.</summary>
    public class FunctionParameter
    {
        public FunctionParameter(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
