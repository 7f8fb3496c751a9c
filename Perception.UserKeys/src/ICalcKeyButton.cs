namespace Perception.UserKeys
{
    /// <summary>
    /// ICalcKeyButton inherits from IBaseKeyButton and add Calculations information.
    /// Each key button can have a list of calculations that should be calculated
    /// </summary>
    public interface ICalcKeyButton : IBaseKeyButton
    {
        /// <summary>
        /// The character that splits the text given to SetCalculationsFromString.
        /// </summary>
        char Separator { get; }   // Each button has a list of calculation separated by the => Separator
        bool[] Calculations { get; }
        
        // Helper method to set calculations from list = string seperated by the Separator property
        void SetCalculationsFromString(string cCalcText);

        // Methods from old ICalcButton and to be phased out
        bool IsCalculationEnabled(CalcType aCalcType);
        /// <summary>
        /// Per-CalcType access, kept next to the Calculations array.
        /// </summary>
        void EnableCalculation(CalcType aCalcType, bool bEnabled);
    }
}
