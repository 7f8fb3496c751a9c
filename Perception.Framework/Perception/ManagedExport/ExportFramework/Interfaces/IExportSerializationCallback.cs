namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>Keeps the export settings between exports.</summary>
    public interface IExportSerializationCallback
    {
        string LoadSettings();
        void SaveSettings(string settings);
    }
}
