// Stand-in for the engine's COM type library RecordingInterface: how a segment relates to the one before it.
namespace RecordingInterface
{
    public enum SegmentRelation
    {
        SEG_REL_NONE = 0,
        SEG_REL_REPLACED_CONTENT = 1,
        SEG_REL_RETURNED_START = 2,
    }
}
