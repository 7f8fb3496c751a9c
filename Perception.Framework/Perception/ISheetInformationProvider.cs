using System.Drawing;

namespace Perception
{
    /// <summary>The name, icon, place and creation rule of a sheet type.</summary>
    public interface ISheetInformationProvider
    {
        string Name { get; }
        Icon Icon { get; }
        int PreferredSheetIndex { get; }
        ManuallyCreateType ManuallyCreatable { get; }
    }
}
