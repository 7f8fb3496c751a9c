/*
 * Declares a read-only flag telling whether a component's properties are enabled.
 */
namespace Perception.Interfaces.Components
{
    public interface ISheetComponentOptions
    {
            bool PropertiesEnabled { get; }
    }
}
