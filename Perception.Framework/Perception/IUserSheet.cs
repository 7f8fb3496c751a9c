using System.Drawing;

namespace Perception
{
    /// <summary>A sheet the user makes and edits (as against the program's own sheets).</summary>
    public interface IUserSheet : ISheet
    {
        /// <summary>The display the user works in (an IComComponent), or null.</summary>
        object ActiveDisplay { get; }

        new Icon Icon { get; set; }

        /// <summary>Adds a new component of the class that serves the component interface T (see ComponentFactory).</summary>
        T AddComponent<T>() where T : class;

        /// <summary>Removes every component of the sheet.</summary>
        void ClearSheet();
    }
}
