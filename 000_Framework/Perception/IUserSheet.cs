namespace Perception
{
    /// <summary>A sheet the user makes and edits (as against the program's own sheets).</summary>
    public interface IUserSheet : ISheet
    {
        /// <summary>The display the user works in (an IComComponent), or null.</summary>
        object ActiveDisplay { get; }
    }
}
