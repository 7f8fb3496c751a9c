using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.Interfaces
{
    /// <summary>A script (macro): a named list of script actions played back in order.</summary>
    public interface IScript : INotifyPropertyChanged
    {
        void Add(IScriptAction action);
        void Insert(int index, IScriptAction action);
        void Remove(IScriptAction action);
        ReadOnlyCollection<IScriptAction> Statements { get; }
        string Name { get; set; }
        bool IsLastAction(IScriptAction action);
        /// <summary>Whether the other is this script or a copy of it.</summary>
        bool IsSame(IScript other);
    }
}
