using Perception.Components;

namespace Perception.Interfaces
{
    /// <summary>A sheet component plotting one signal against another, over the time of its linked display.</summary>
    public interface IXYDisplay
    {
        XYDisplayLayout Layout { get; }
    }
}
