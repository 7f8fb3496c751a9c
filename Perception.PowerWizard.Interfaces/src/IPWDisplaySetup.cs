/*
 * Display settings: overlap and grid flags plus a read-only data-provider setup.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWDisplaySetup
    {
        bool Overlapped { get; set; }

        bool ShowGrid { get; set; }

        IPWDataProvidersSetup DataProvidersSetup { get; }
    }
}
