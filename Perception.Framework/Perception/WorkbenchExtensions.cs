using System.Collections.Generic;
using System.IO;
using Perception.Interfaces;

namespace Perception
{
    /// <summary>The one-stream forms of the workbench's data streams: the data type is the stream's name.</summary>
    public static class WorkbenchExtensions
    {
        /// <summary>Gives the first stream of the data type stored in the file.</summary>
        public static bool LoadData(this IWorkbench workbench, string fileName, string dataType, out Stream stream)
        {
            stream = null;
            List<Stream> streams;
            if (!workbench.LoadData(fileName, dataType, out streams) || streams == null || streams.Count == 0)
                return false;
            stream = streams[0];
            return true;
        }

        /// <summary>Gives the first stream of the file's region (e.g. the acquisition setup).</summary>
        public static bool LoadData(this IWorkbench workbench, string fileName, NssRegion region, out Stream stream)
        {
            return workbench.LoadData(fileName, region.ToString(), out stream);
        }

        /// <summary>Stores the whole stream under the data type, named as it.</summary>
        public static bool SaveData(this IWorkbench workbench, string fileName, string dataType, Stream stream)
        {
            return workbench.SaveData(fileName, dataType, dataType, stream);
        }
    }
}
