/*
 * Declares a context menu item interface with no members.
 */
namespace Perception.Interfaces
{
    public interface IContextMenuItem
    {
    }
}
