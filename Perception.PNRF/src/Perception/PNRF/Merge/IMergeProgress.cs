using System.ComponentModel;

namespace Perception.PNRF.Merge
{
    /// <summary>
    /// Progress of a running merge; every change is announced through PropertyChanged.
    /// </summary>
    public interface IMergeProgress : INotifyPropertyChanged
    {
        /// <summary>Share of the recordings merged so far, 0 to 100.</summary>
        int Percent { get; }

        bool IsCompleted { get; }

        /// <summary>True once the merged file is written; false after a failure or cancellation.</summary>
        bool Succeeded { get; }
    }
}
