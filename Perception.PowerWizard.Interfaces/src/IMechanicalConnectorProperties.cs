namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// The mechanical connector a DQ0 transformation takes its reference angle from.
    /// </summary>
    public interface IMechanicalConnectorProperties
    {
        /// <summary>
        /// Measurement point the mechanical connector is attached to; may be null.
        /// </summary>
        IPWMeasurementPoint MechanicalConnector { get; set; }

        /// <summary>
        /// Number of rotor pole-pairs.
        /// </summary>
        int PolePairs { get; set; }

        /// <summary>
        /// Offset between the electrical fundamental and the rotor poles.
        /// </summary>
        double OffsetAngle { get; set; }
    }
}
