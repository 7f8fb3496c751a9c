using System;

namespace Perception.Common
{
    /// <summary>One step of a long operation: percentage, the invariant and the shown text, its source and kind.</summary>
    public class ProgressNotifierEventArgs : EventArgs
    {
        public ProgressNotifierEventArgs(int percentage, string invariantText, string text, string source, EntryType entryType)
        {
            Percentage = percentage;
            InvariantText = invariantText;
            Text = text;
            Source = source;
            EntryType = entryType;
        }

        public int Percentage { get; private set; }
        public string InvariantText { get; private set; }
        public string Text { get; private set; }
        public string Source { get; private set; }
        public EntryType EntryType { get; private set; }
    }
}
