using System;

namespace Perception.Interfaces.InfoComment
{
    /// <summary>
    /// The comment text of the Info sheet as a data source: its original text, which a read-only
    /// source takes only once activated.
    /// </summary>
    public interface ICommentDataSource
    {
        bool ReadOnlyDS { get; }

        void ActivateDataSource();

        string OriginalText { get; set; }

        event EventHandler OriginalTextChanged;
    }
}
