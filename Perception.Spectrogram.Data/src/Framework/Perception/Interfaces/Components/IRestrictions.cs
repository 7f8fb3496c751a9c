/*
 * Declares an interface with no members, neither its own nor inherited.
 */
namespace Perception.Interfaces.Components
{
    public interface IRestrictions
    {
    }
}
