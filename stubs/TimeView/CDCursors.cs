// Stand-in for the engine's COM type library TimeView: CDCursors, the cursors of a time display and the one the user moves.
namespace TimeView
{
    public interface CDCursors
    {
        bool Visible { get; set; }

        /// <summary>The index of the cursor the user moves.</summary>
        int ActiveIndex { get; }

        CDCursor ActiveItem { get; }

        event CDCursorsTimeChangedHandler TimeChanged;

        event CDCursorsActiveChangedHandler ActiveChanged;

        /// <summary>The cursor of that index.</summary>
        CDCursor this[int index] { get; }
    }
}
