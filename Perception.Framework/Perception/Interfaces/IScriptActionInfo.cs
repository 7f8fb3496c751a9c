using System.Drawing;

namespace Perception.Interfaces
{
    /// <summary>How a script action is shown in the script manager.</summary>
    public interface IScriptActionInfo
    {
        Image Image { get; }
        string Text { get; }
        string HelpText { get; }
        string Category { get; }
    }
}
