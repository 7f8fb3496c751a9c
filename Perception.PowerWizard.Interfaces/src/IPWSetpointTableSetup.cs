namespace Perception.PowerWizard.Interfaces
{
    public interface IPWSetpointTableSetup
    {
        /// <summary>
        /// Providers shown in the setpoint table.
        /// </summary>
        IPWDataProvidersSetup DataProvidersSetup { get; }

        /// <summary>
        /// This property holds the Identifier under which the IPWSetpointReceivers have
        /// registered for this setpoint table.
        /// This enables an IPWSetpointReceiver to 'talk back' to the corresponding SetpointMapWindow.
        /// This must be None, when OriginalSetpointMode is not used.
        /// </summary>
        string SetpointsIdentifier { get; set; }
    }
}
