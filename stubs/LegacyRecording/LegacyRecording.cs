// Stand-in for the engine's COM type library LegacyRecording: the legacy recording export formats.
namespace LegacyRecording
{
    public enum LegacyFormat
    {
        None = 0,
    }
}
