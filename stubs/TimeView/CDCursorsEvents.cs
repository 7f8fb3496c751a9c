// Stand-in for the engine's COM type library TimeView: the events of a time display's cursors (CDCursors).
namespace TimeView
{
    /// <summary>Cursor lNo moved to the time.</summary>
    public delegate void CDCursorsTimeChangedHandler(int lNo, double time);

    /// <summary>Cursor lNo became the one the user moves.</summary>
    public delegate void CDCursorsActiveChangedHandler(int lNo);
}
