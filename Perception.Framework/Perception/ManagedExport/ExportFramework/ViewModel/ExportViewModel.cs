/*
 * Holds the export dialog's choices and turns them into one settings string, the format and
 * pattern joined by a bar, and back.
 */
namespace Perception.ManagedExport.ExportFramework.ViewModel
{
    /// <summary>What the export dialog edits: the format and the output file pattern.</summary>
    public class ExportViewModel
    {
        public string FormatName { get; set; } = "CSV";
        public string FileNamePattern { get; set; } = Core.FileSystem.PlaceHolders.RECORDING_STORAGE_LOCATION + "\\" + Core.FileSystem.PlaceHolders.RECORDING_NAME + ".csv";
        public string DisplayName { get; set; }
        public string Description { get; set; }

        public string ToSettings()
        {
            return FormatName + "|" + FileNamePattern;
        }

        public void FromSettings(string settings)
        {
            if (string.IsNullOrEmpty(settings))
                return;
            // An empty string keeps the defaults; a pattern containing a bar is cut there:
            // "CSV|a|b" gives the pattern "a".
            string[] parts = settings.Split('|');
            FormatName = parts[0];
            if (parts.Length > 1)
                FileNamePattern = parts[1];
        }
    }
}
