namespace Perception.PowerWizard.Interfaces
{
    public enum PWChannelType
    {
        /// <summary>
        /// None means no channel type is selected.
        /// </summary>
        None,

        Voltage,

        Current,

        DigitalSpeed,

        DigitalTorque,

        AnalogSpeed,

        AnalogTorque,
        VOLTAGE = Voltage,
        VoltageChannel = Voltage,
        VoltageMeasurement = Voltage,
        CURRENT = Current,
        CurrentChannel = Current,
        CurrentMeasurement = Current,
        DigSpeed = DigitalSpeed,
        Digital_Speed = DigitalSpeed,
        SpeedChannel_Digital = DigitalSpeed,
        DigTorque = DigitalTorque,
        TorqueChannel_Digital = DigitalTorque,
        Analog_Torque = AnalogTorque,
        TorqueChannel = AnalogTorque,
        SpeedChannel = AnalogSpeed,
        CH3 = DigitalSpeed,
        CH4 = DigitalTorque,
        CH5 = AnalogSpeed,
        CH6 = AnalogTorque,
        Speed = DigitalSpeed,
        Torque = DigitalTorque,
        Analog = AnalogSpeed,
        TORQUE = DigitalTorque,
        ANGLE = DigitalSpeed, // the digital speed channel carries the position angle
        PWChannelType_Torque = DigitalTorque,
        PWChannelType_RotationalSpeed = AnalogSpeed,
        TorqueLoad = AnalogTorque, // gearbox: the torque kind offered when digital torque is not
        LinearSpeed = AnalogSpeed, // gearbox: the speed kind offered when digital speed is not
        TorqueSensor = AnalogTorque, // eAxle: the torque read when torque is not digital
        SpeedSensor = AnalogSpeed,
        Frequency = DigitalTorque, // eAxle: frequency-output torque when the FREQUENCY key is set, else RPM
        RPM = 12, // a kind of its own: the GHS plug-in checks RPM channels as timer-counters in frequency mode
        FrequencyDrive = DigitalSpeed, // eAxle: speed when FREQUENCY_DRIVE is set, else the tachometer interface
        TachometerInterfaceDrive = AnalogSpeed,
        // The setup editor's names: the same channels, and the amplifier kinds a zero balance acts on
        AnalogTorqueVoltage = AnalogTorque,
        DigitalSpeedFrequency = DigitalSpeed,
        DigitalTorqueFrequency = DigitalTorque,
        CurrentOnly = Current,
        VoltageOnly = Voltage,
        PWVoltageChannel = Voltage,
        TorqueFl = TorqueSensor,
        SpeedFl = SpeedSensor,
        Bridge = 15,
        Dc = 16,
        Pressure = 17,
        Temperature = 18,
        Thermocouple = 19,
        DrivetrainTorque = 20,
        ACFunctionGenerator = 41,
        AnalogInputChannel = 42,
        AnalogOutputChannel = 43,
        CANBus = 44,
        CANCalibrate = 45,
        CommErrorsChannel = 46,
        DigitalOutputChannel = 47,
        TimerCounter = 48,
        Undefined = 49,
        VirtualChannel = 50,
        pwctAnalogSpeed = AnalogSpeed,
        pwctAnalogTorque = AnalogTorque,
        pwctCurrent = Current,
        pwctVoltage = Voltage,
        s_DigitalSpeed = DigitalSpeed,
    }
}
