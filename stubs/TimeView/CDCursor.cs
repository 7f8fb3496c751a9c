// Stand-in for the engine's COM type library TimeView: CDCursor, one cursor of a time display.
namespace TimeView
{
    public interface CDCursor
    {
        /// <summary>The time the cursor stands at.</summary>
        double time { get; }
    }
}
