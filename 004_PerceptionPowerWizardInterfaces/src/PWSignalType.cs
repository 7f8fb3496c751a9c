namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Signal kinds for measured and derived channels. Values are explicit, so keep existing
    /// numbers unchanged when adding kinds.
    /// </summary>
    public enum PWSignalType
    {
        Unknown = 0,
        Voltage = 1,
        Current = 2,
        Speed = 3,
        Torque = 4,
        Angle = 5,
        Temperature = 6,
        Voltage_Calculated = 7,
        Current_Calculated = 8,
        Cycle_Master = 9,
        Cycle_Check = 10,
        Cycle_Freq = 11,
        CAN = 12,
        RTFDB = 13,
        ActivePower = 14,
        ApparentPower = 15,
        ReactivePower = 16,
        MechanicalPower = 17,
        SpaceVector = 18,
        PhasorAngleUtoU = 19,
        PhasorAngleUtoI = 20,
        CycleVoltage = 21,
        CycleCurrent = 22,
        Phi_Fund = 23, // phase angle between voltage and current of fundamental component [°]
        CosPhi_Fund = 24, // Power factor cos(φ) of fundamental component [-]
        Voltage_Fund = 25, // rms fundamental voltage of a phase [V]
        Voltage_Fund_Sum = 26, // rms fundamental voltage of sum of phases [V]
        Current_Fund = 27, // rms fundamental current of a phase [A]
        Current_Fund_Sum = 28, // rms fundamental current of sum of phases [A]
        CycleSpeed = 29, //g_nSpeed_C
        CycleTorque = 30, //g_nTorque_C
        Efficiency = 31,
        Voltage_HarmonicAnalysis = 32,
        Current_HarmonicAnalysis = 33,
        MeasurementUncertainty_Power = 34, //Uncertainty in power [W]
        MeasurementUncertainty_Efficiency = 35, //Uncertainty in efficiency [%]

        /// <summary>
        /// Flag value far above the base kinds, leaving room for many base types below it; keep new
        /// base kinds under 0x100000.
        /// </summary>
        Averaged = 0x100000, //Data conditioning type allows for practically unlimited data conditioning base types

        /// <summary>
        /// Sits one above Averaged, so it shares the high range rather than being a base kind.
        /// </summary>
        DQ0 = 0x100000 + 1	// d q 0 components
    }
}
