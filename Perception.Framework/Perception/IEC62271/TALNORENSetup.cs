namespace Perception.IEC62271
{
    /// <summary>The setup of a TALNOREN switchgear test: the common settings and those of each test type.</summary>
    public class TALNORENSetup
    {
        public TALNORENCommonSetup CommonSetup { get; set; } = new TALNORENCommonSetup();
        public TALNORENSwitchGearOCO TALNORENSwitchGearOCO { get; set; } = new TALNORENSwitchGearOCO();
        public TALNORENSwitchGearNoLoad TALNORENSwitchGearNoLoad { get; set; } = new TALNORENSwitchGearNoLoad();
    }
}
