/*
 * Declares a read-only flag telling whether closing a sheet component is enabled.
 */
namespace Perception.Interfaces.Components
{
    public interface ISheetComponentClose
    {
            bool CloseEnabled { get; }
    }
}
