/*
 * An XY display sheet component, optionally given a user name, whose layout holds the time display
 * it plots.
 */
using Perception.Interfaces;

namespace Perception.Components
{
    /// <summary>The XY display component.</summary>
    public class XYDisplay : SheetComponent, IXYDisplay
    {
        public XYDisplay()
        {
        }

        public XYDisplay(string userName)
        {
            UserName = userName;
        }

        public XYDisplayLayout Layout { get; } = new XYDisplayLayout();
    }
}
