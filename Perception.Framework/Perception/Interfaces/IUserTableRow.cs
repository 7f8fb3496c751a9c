using System.Collections.Generic;

namespace Perception.Interfaces
{
    /// <summary>A row of a user table.</summary>
    public interface IUserTableRow
    {
        IList<IUserTableCell> Cells { get; }
    }
}
