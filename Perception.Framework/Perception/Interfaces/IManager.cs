using System.Collections.Generic;

namespace Perception.Interfaces
{
    /// <summary>A manager of the program's items of a kind (sheets, components): the items that are of a type.</summary>
    public interface IManager<T>
    {
        List<TItem> GetAllOfType<TItem>();
    }
}
