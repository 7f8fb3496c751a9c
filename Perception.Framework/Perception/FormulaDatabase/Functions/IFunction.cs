namespace Perception.FormulaDatabase.Functions
{
    /// <summary>A formula function made from its info: it takes its arguments and computes its values.</summary>
    public interface IFunction
    {
        /// <summary>The call's arguments in order; null for an argument left out.</summary>
        void SetParameters(params object[] values);
        /// <summary>The function's value at a time (NaN when the arguments are wrong).</summary>
        double GetDoubleValueAtTime(double Time);
        /// <summary>The function's samples from StartTime to EndTime (an IDataSegments).</summary>
        void Data(double StartTime, double EndTime, out object Data);
    }
}
