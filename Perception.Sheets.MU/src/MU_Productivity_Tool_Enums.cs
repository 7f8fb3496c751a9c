/*
 * Enumerations for settings choices; several start at explicit, non-zero or non-consecutive
 * values.
 */
namespace Perception.Sheets.MU
{
    /// <summary>
    /// Defines the MU version.
    /// </summary>
    public enum MUVersion
    {
        Basic,
        Advanced,
        Dynamic
    }

    public enum DocCategory
    {
        Recorder,
        CurrentTransducer,
        Voltagetransducer,
        MechnicalTransducer
    }

    public enum CalculationType
    {
        /// <summary>
        /// Numbering starts at 1, so AC is 2 and Mechanical 3; a zero value matches no member.
        /// </summary>
        DC = 1,
        AC,
        Mechanical
    }

    public enum EnergyFlow
    {
        Unknown = -1,
        Left,
        Right,
        Equal
    }

    public enum SpeedMeasurementOption
    {
        Select = 0,
        Frequency,
        Angle
    }

    public enum SpeedPrecision
    {
        Select = 0,
        Single = 1,
        Double = 2,
        /// <summary>
        /// Values skip 3: Quadruple is 4.
        /// </summary>
        Quadruple = 4
    }
}
