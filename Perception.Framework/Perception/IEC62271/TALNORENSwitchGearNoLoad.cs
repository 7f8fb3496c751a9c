namespace Perception.IEC62271
{
    /// <summary>The signals (data pool names) of a no-load test: contact voltages, travel and the open/close coil currents.</summary>
    public class TALNORENSwitchGearNoLoad
    {
        public string Ucs1 { get; set; }
        public string Ucs2 { get; set; }
        public string Ucs3 { get; set; }
        public string Travel { get; set; }
        public string ItrOpen { get; set; }
        public string ItrClose { get; set; }
    }
}
