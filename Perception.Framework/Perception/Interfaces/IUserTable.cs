using System.Collections.Generic;

namespace Perception.Interfaces
{
    /// <summary>The rows of a table component, each of cells with their texts.</summary>
    public interface IUserTable
    {
        IList<IUserTableRow> Rows { get; }

        void RemoveRow(IUserTableRow row);
    }
}
