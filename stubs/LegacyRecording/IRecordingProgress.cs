// Stand-in for the engine's LegacyRecording.IRecordingProgress and nicRecordingProgressStatus (COM type
// library LegacyRecording): the progress of a running recording job.
namespace LegacyRecording
{
    public enum nicRecordingProgressStatus
    {
        nicRecordingProgressBusy = 0,
        nicRecordingProgressSuccess = 1,
        nicRecordingProgressCanceled = 2,
        nicRecordingProgressError = 3,
    }

    public interface IRecordingProgress
    {
        int Completion { get; }
        nicRecordingProgressStatus Status { get; }
    }
}
