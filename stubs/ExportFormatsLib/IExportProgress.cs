// Stand-in for the engine's COM type library ExportFormatsLib: the progress of a running export.
namespace ExportFormatsLib
{
    public interface IExportProgress
    {
        int Completion { get; }
        ExportProgressStatus Status { get; }
    }
}
