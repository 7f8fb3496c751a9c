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
        RPM = AnalogTorque,
        FrequencyDrive = DigitalSpeed, // eAxle: speed when FREQUENCY_DRIVE is set, else the tachometer interface
        TachometerInterfaceDrive = AnalogSpeed,
    }
}
