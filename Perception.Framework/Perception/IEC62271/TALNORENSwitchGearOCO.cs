namespace Perception.IEC62271
{
    /// <summary>The signals (data pool names) and display choices of an open-close-open test.</summary>
    public class TALNORENSwitchGearOCO
    {
        public string I1 { get; set; }
        public string I2 { get; set; }
        public string I3 { get; set; }
        public string U1 { get; set; }
        public string U2 { get; set; }
        public string U3 { get; set; }
        public string Travel { get; set; }
        public string ItrOpen { get; set; }
        public string ItrClose { get; set; }
        /// <summary>All currents in one pane and all voltages in another, instead of a pane per phase.</summary>
        public bool DisplayGroupVoltagesCurrents { get; set; }
        /// <summary>A second set of user keys (its own tab) that overrules the first.</summary>
        public bool UseUserKeyOverruling { get; set; }
    }
}
