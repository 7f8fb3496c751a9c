namespace Perception.IEC62271
{
    /// <summary>The settings every TALNOREN test shares: which test, the phases and signals used, what the sheet builds.</summary>
    public class TALNORENCommonSetup
    {
        public TALNOREN_MeasurementType TestType { get; set; }
        public bool SinglePhase { get; set; }
        public bool UseTravelSignal { get; set; }
        public bool UseOpenCloseControllingTravelSignal { get; set; }
        /// <summary>Whether the sheet lays out its display for the test.</summary>
        public bool ModifyDisplay { get; set; } = true;
        /// <summary>Whether the sheet loads the test's default result table.</summary>
        public bool GenerateUserTable { get; set; } = true;
    }
}
