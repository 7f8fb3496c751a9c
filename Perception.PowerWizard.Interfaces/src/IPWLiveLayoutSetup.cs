/*
 * Live view layout: two splitter distances as doubles and a PWLiveLayoutSetupType pane
 * arrangement.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWLiveLayoutSetup
    {
        double Splitter1Distance { get; set; }

        double Splitter2Distance { get; set; }

        PWLiveLayoutSetupType LiveLayoutSetup { get; set; }
    }
}
