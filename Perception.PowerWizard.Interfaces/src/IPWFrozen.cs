/*
 * A single read-write Frozen flag on whatever implements it.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWFrozen
    {
        bool Frozen { get; set; }
    }
}
