using System.Collections.Generic;
using System.IO;

namespace Perception.Interfaces
{
    /// <summary>
    /// The program's workbench: its workbooks, and the named data streams of one type stored inside a
    /// recording or experiment file.
    /// </summary>
    public interface IWorkbench
    {
        /// <summary>The main window of the workbench.</summary>
        IWorkbook PrimaryWorkbook { get; }

        /// <summary>The workbench file shown, empty for a new workbench.</summary>
        string CurrentVwb { get; set; }

        /// <summary>The workbench the program starts with.</summary>
        string DefaultVwb { get; }

        /// <summary>Saves the workbench as the one the program starts with.</summary>
        void SaveAsDefault();

        void ToggleTabVisibility(ISheet sheet, bool visible);

        void DuplicateSheet(ISheet sheet, IWorkbook workbook);

        /// <summary>Shows a new sheet of the class in the workbook of the given sheet (the main window if none).</summary>
        ISheet NewSheet(ISheet besideSheet, System.Type sheetType);

        /// <summary>Saves the workbench into the file, which stays the file it was.</summary>
        void SaveInto(string fileName);

        /// <summary>Gives every stream of the data type stored in the file.</summary>
        bool LoadData(string fileName, string dataType, out List<Stream> streams);

        /// <summary>Stores the whole stream, from its start, under the data type and name.</summary>
        bool SaveData(string fileName, string dataType, string name, Stream stream);
    }
}
