namespace Perception
{
    /// <summary>The pair of powers an efficiency of the measurement-uncertainty sheet is taken from.</summary>
    public enum EfficiencyType
    {
        DC_AC,
        AC_Mechanical,
        DC_Mechanical
    }
}
