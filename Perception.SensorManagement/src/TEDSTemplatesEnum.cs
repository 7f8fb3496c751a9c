namespace Perception.SensorManagement
{
    #region Enums
    /// <summary>
    /// TedsTemplatesEnum 
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item>Accelerometer_Force</item>
    /// <item>Charge_Amplifier_with_attached_accelerometer</item>
    /// <item>Charge_Amplifier_with_attached_force_transducer</item>
    /// <item>Microphone_with_builtin_preamplifier</item>
    /// <item>Microphone_Preamplfier_with_attached_microphone</item>
    /// <item>Microphones_capacitive</item>
    /// <item>HighLevel_Voltage_Output_Sensors</item>
    /// <item>Current_Loop_Output_Sensors</item>
    /// <item>Resistance_Sensors</item>
    /// <item>Bridge_Sensors</item>
    /// <item>AC_Linear_Rotary_Variable_Differential_Transformer</item>
    /// <item>Strain_Gage</item>
    /// <item>Thermocouple</item>
    /// <item>Resistance_Temperature_Detectors_RTDs</item>
    /// <item>Thermistor</item>
    /// <item>Potentiometric_Voltage_Divider</item>
    /// <item>Calibration_Table</item>
    /// <item>Calibration_Curve_Polynomial</item>
    /// <item>Frequency_Response_Table</item>
    /// <item>SELDAVIK_Signal_Conditioning</item>
    /// <item>SELDAVIK_Unit_Conversion</item>
    /// <item>SELDAVIK_Channel_Name</item>
    /// <item>SELDAVIK_Pressure</item>
    /// <item>SELDAVIK_Frequency_Pulse_Sensor</item>
    /// <item>SELDAVIK_Inductive_Displacement_Transducer</item>
    /// <item>SELDAVIK_Output_Unit</item>
    /// <item>SELDAVIK_User_Defined_ID</item>
    /// </list>
    /// </remarks>
    internal enum TedsTemplatesEnum : int
    {
        /// <summary>
        /// Template ids are not contiguous: Charge_Amplifier_with_attached_force_transducer is 43,
        /// declared among 26 to 42.
        /// </summary>
        Accelerometer_Force = 25,
        Charge_Amplifier_with_attached_accelerometer = 26,
        Charge_Amplifier_with_attached_force_transducer = 43,
        Microphone_with_builtin_preamplifier = 27,
        Microphone_Preamplfier_with_attached_microphone = 28,
        Microphones_capacitive = 29,
        HighLevel_Voltage_Output_Sensors = 30,
        Current_Loop_Output_Sensors = 31,
        Resistance_Sensors = 32,
        Bridge_Sensors = 33,
        AC_Linear_Rotary_Variable_Differential_Transformer = 34,
        Strain_Gage = 35,
        Thermocouple = 36,
        Resistance_Temperature_Detectors_RTDs = 37,
        Thermistor = 38,
        Potentiometric_Voltage_Divider = 39,
        Calibration_Table = 40,
        Calibration_Curve_Polynomial = 41,
        Frequency_Response_Table = 42,

        /// <summary>
        /// The SELDAVIK template ids 2 to 13 skip 4 to 6 and 9, and share no value with the 25 to
        /// 43 block.
        /// </summary>
        SELDAVIK_Signal_Conditioning = 2,
        SELDAVIK_Unit_Conversion = 3,
        SELDAVIK_Channel_Name = 7,
        SELDAVIK_Pressure = 8,
        SELDAVIK_Frequency_Pulse_Sensor = 10,
        SELDAVIK_Inductive_Displacement_Transducer = 11,
        SELDAVIK_Output_Unit = 12,
        SELDAVIK_User_Defined_ID = 13

    }
    #endregion
}
