// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): an EtherCAT card or CAN-out
// adapter of a stand-in mainframe. The mainframes get them from the start setting PERCEPTION_MAINFRAME_MODULES
// (a comma list of "EtherCAT" and "CANOut"). A CAN-out adapter allows publishing on a classic CAN bus, its
// automatic message ids starting at 0x100.
namespace Perception.ILO.Engine
{
    internal class StandInNonAcqModule : CtrlNonAcqModule
    {
        public const string ModulesSetting = "PERCEPTION_MAINFRAME_MODULES";

        public StandInNonAcqModule(bool canOut)
        {
            CANOutAllowed = canOut;
        }

        public bool Enabled { get { return true; } }
        public bool CANOutAllowed { get; private set; }
        public CtrlCANBusMode CANOutCANMode { get { return CtrlCANBusMode.CtrlCANBusMode_CAN; } }
        public int CANOutAutomaticIndexStart { get { return 0x100; } }
        public event CtrlCANOutSettingsChangedEventHandler CANOutSettingsChanged;

        /// <summary>The module of that kind the start setting gives a mainframe, or null.</summary>
        public static CtrlNonAcqModule FromSetting(string kind)
        {
            string setting = System.Environment.GetEnvironmentVariable(ModulesSetting) ?? string.Empty;
            foreach (string module in setting.Split(','))
            {
                if (string.Equals(module.Trim(), kind, System.StringComparison.OrdinalIgnoreCase))
                    return new StandInNonAcqModule(kind == "CANOut");
            }
            return null;
        }
    }
}
