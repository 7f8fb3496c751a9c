/*
 * Supplies a single read-only string ID.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWRenameIdProvider
    {
        string ID { get; }
    }
}
