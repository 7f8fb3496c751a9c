using RecordingInterface;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>A subscription whose data comes as minimum/maximum pairs per point.</summary>
    public interface IMinMaxSubscription : ISubscriptionBase
    {
        /// <summary>The last segment within the section.</summary>
        IDataSegment Segment(Section section);
        /// <summary>The equally spaced data within the section, continuous segments joined.</summary>
        DataSegment Data(Section section);
        /// <summary>The time-stamped data within the section.</summary>
        AsyncDataSegment DataWithTimes(Section section);
    }
}
