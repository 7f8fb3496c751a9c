using System.Collections.Generic;
using System.IO;

namespace Perception.Interfaces
{
    /// <summary>
    /// The program's workbench: reads and writes named data streams of one type stored inside a
    /// recording or experiment file.
    /// </summary>
    public interface IWorkbench
    {
        /// <summary>Gives every stream of the data type stored in the file.</summary>
        bool LoadData(string fileName, string dataType, out List<Stream> streams);

        /// <summary>Stores the whole stream, from its start, under the data type and name.</summary>
        bool SaveData(string fileName, string dataType, string name, Stream stream);
    }
}
