namespace Perception.FormulaDatabase.FunctionSupport
{
    /// <summary>The checked arguments of a function call, kept so they are parsed once.</summary>
    public class ValueCacheObject
    {
        private const int SLOTS = 16;

        public bool InputValid { get; set; }
        public int[] aIntInputValue { get; private set; } = new int[SLOTS];
        public double[] aDoubleInputValue { get; private set; } = new double[SLOTS];
    }
}
