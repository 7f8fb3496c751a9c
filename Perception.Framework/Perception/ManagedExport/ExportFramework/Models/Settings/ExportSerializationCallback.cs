/*
 * Keeps the settings string in a static field, so every instance shares it and it lasts only while
 * the process runs; it is null until the first save.
 */
using Perception.ManagedExport.ExportFramework.Interfaces;

namespace Perception.ManagedExport.ExportFramework.Models.Settings
{
    /// <summary>Keeps the export settings of this session in memory.</summary>
    public class ExportSerializationCallback : IExportSerializationCallback
    {
        private static string s_settings;

        public string LoadSettings()
        {
            return s_settings;
        }

        public void SaveSettings(string settings)
        {
            s_settings = settings;
        }
    }
}
