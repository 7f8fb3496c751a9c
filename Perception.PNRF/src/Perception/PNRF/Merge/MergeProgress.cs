/*
 * Keeps one merge's state for watchers: Report sets Percent and announces it; Finish records the
 * outcome, sets IsCompleted and announces only IsCompleted.
 */
using System.ComponentModel;

namespace Perception.PNRF.Merge
{
    internal class MergeProgress : IMergeProgress
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int Percent { get; private set; }

        public bool IsCompleted { get; private set; }

        public bool Succeeded { get; private set; }

        internal void Report(int percent)
        {
            Percent = percent;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Percent)));
        }

        internal void Finish(bool succeeded)
        {
            Succeeded = succeeded;
            IsCompleted = true;
            // Succeeded is set first, so handlers of this one event read the final outcome.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCompleted)));
        }
    }
}
