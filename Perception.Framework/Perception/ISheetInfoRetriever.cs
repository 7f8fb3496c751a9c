using System;

namespace Perception
{
    /// <summary>Tells the items of information about a sheet type.</summary>
    public interface ISheetInfoRetriever
    {
        Type GetInformation(InformationItem item, out object Information);
    }
}
