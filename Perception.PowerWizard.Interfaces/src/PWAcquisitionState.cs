/*
 * Lists the acquisition states that IPWHardwareManager.AcquisitionState reads and writes; many
 * names are aliases, so Idle shares 0 with names such as Stop, Off and Initial, and Record shares
 * 2 with Recording, Logging and Running.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum PWAcquisitionState
    {
        /// <summary>
        /// Idle means no acquisition; Paused keeps the recording open.
        /// </summary>
        Idle,
        Preview,
        Record,
        Paused,
        /// <summary>
        /// Aliases share one value, so ToString cannot tell them apart, and a switch with two
        /// aliases of one value as cases does not compile.
        /// </summary>
        AcquisitionStateNone = Idle,
        idle = Idle,
        Initial = Idle,
        Stop = Idle,
        Recording = Record,
        Logging = Record,
        /// <summary>
        /// Explicit values resume at 4, after Paused (3); 17 is unassigned.
        /// </summary>
        Connected = 4,
        CONNECTED = Connected,
        NotConnected = 5,
        CONNECTED_AND_STARTED = 6,
        STARTING = 7,
        STOPPING = 8,
        Stopped = 9,
        UNKNOWNSTATE = 10,
        compensateStart = 11,
        compensateStop = 12,
        measure = 13,
        AcquisitionStateRidingHigh = 14,
        AcquisitionStateCollectedData = 15,
        AcquisitionStateGeneratingData = 16,
        Running = Record,
        DCS_Up = Idle,
        TriggerArmed = 18,
        // The setup editor's names
        NotAcquiring = Idle,
        Off = Idle,
        Arming = TriggerArmed,
        Triggered = 19,
    }
}
