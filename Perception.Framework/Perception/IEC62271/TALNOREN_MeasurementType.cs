namespace Perception.IEC62271
{
    /// <summary>The switchgear tests of IEC 62271 the TALNOREN formulas cover.</summary>
    public enum TALNOREN_MeasurementType
    {
        OCO = 0,
        NoLoad = 1,
        SymmetricalPowerFactor = 2,
        AsymmetricalPowerFactor = 3,
    }
}
