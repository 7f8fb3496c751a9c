/*
 * Stages of a data request; Complete is an alias with the same value as Completed, and Cancelled
 * follows it.
 */
namespace Perception.Interfaces.Data
{
    public enum DataRequestState
    {
        None,
        Idle,
        Initialized,
        Pending,
        Started,
        InProgress,
        Loading,
        DataReceived,
        DataReady,
        ScaleReady,
        DrawReady,
        PartiallyCompleted,
        Completed,
        Complete = Completed,
        Cancelled,
        Missed,
        Error
    }
}
