// Stand-in for the engine's COM type library ExportFormatsLib: the status of a running export.
namespace ExportFormatsLib
{
    public enum ExportProgressStatus
    {
        ExportProgressBusy = 0,
        ExportProgressSuccess = 1,
        ExportProgressCanceled = 2,
        ExportProgressError = 3,
    }
}
