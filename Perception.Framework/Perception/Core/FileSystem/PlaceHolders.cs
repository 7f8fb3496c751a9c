/*
 * Holds the angle-bracketed tokens that a file name pattern may contain for a recording's storage
 * location, name and trigger.
 */
namespace Perception.Core.FileSystem
{
    /// <summary>The placeholders of file name patterns.</summary>
    public static class PlaceHolders
    {
        public const string RECORDING_STORAGE_LOCATION = "<RecordingStorageLocation>";
        public const string RECORDING_NAME = "<RecordingName>";
        public const string RECORDING_TRIGGER = "<RecordingTrigger>";
    }
}
