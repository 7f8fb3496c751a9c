// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): a mainframe module that
// does not acquire (EtherCAT card, CAN-out adapter).
namespace Perception.ILO.Engine
{
    public interface CtrlNonAcqModule
    {
        bool Enabled { get; }
        /// <summary>CAN-out adapter: whether formulas may publish to it, its bus mode and its first automatic message id.</summary>
        bool CANOutAllowed { get; }
        CtrlCANBusMode CANOutCANMode { get; }
        int CANOutAutomaticIndexStart { get; }
        event CtrlCANOutSettingsChangedEventHandler CANOutSettingsChanged;
    }
}
