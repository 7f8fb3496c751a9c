namespace Perception.Interfaces
{
    /// <summary>
    /// The live state of a display: flags for live/replay, recording, ongoing acquisition,
    /// tracking of the newest data and live averaging. Older names of the same flags are kept
    /// (Active and SMT_LIVE are Live, Ongoing is OnGoing, TRACKING is Tracking).
    /// </summary>
    [System.Flags]
    public enum LiveState
    {
        NotTracking = 0,
        Live = 0x01,
        Replay = 0x02,
        Recording = 0x04,
        OnGoing = 0x08,
        Tracking = 0x10,
        Armed = 0x20,
        RUNNING = 0x40,
        AVERAGING_LIVE = 0x80,
        SMT_RTA = 0x100,
        Active = Live,
        SMT_LIVE = Live,
        Ongoing = OnGoing,
        TRACKING = Tracking,
        LiveMask = Live | Replay,
        Mask = 0x1FF
    }
}
