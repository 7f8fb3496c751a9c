using TimeDisplayLib;

namespace Perception.Components
{
    /// <summary>The layout of an XY display: the time display whose shown time span it plots.</summary>
    public class XYDisplayLayout
    {
        public ITimeDisplay LinkedDisplay { get; set; }
    }
}
