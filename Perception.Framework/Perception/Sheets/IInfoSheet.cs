using Perception.Interfaces.InfoComment;

namespace Perception.Sheets
{
    /// <summary>The Info sheet: the sheet that holds the comment of the experiment.</summary>
    public interface IInfoSheet : ISheet
    {
        ICommentDataSource CommentDataSource { get; }
    }
}
