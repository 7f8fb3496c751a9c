using System;
using System.Collections.Generic;

namespace Perception.Interfaces
{
    /// <summary>Creates, keeps and shows the sheets of the workbench.</summary>
    public interface ISheetManager : IEnumerable<ISheet>
    {
        int Count { get; }

        /// <summary>The open sheets that are a T.</summary>
        System.Collections.ObjectModel.ReadOnlyCollection<T> GetAllOfType<T>();

        /// <summary>The loaded sheet classes that are a T.</summary>
        List<Type> GetAllLoadedTypes<T>();

        ISheet Create(Type sheetType, string userName = null);

        /// <summary>The open sheet of that user name, or null.</summary>
        ISheet this[string userName] { get; }

        /// <summary>The open sheet at the index.</summary>
        ISheet this[int index] { get; }

        /// <summary>A sheet name of the prefix and postfix that no open sheet has.</summary>
        string CreateUniqueName(string prefix, string postfix);

        /// <summary>Shows the sheet's window in front.</summary>
        void Show(ISheet sheet);

        /// <summary>Hides the sheet's window; the sheet stays open.</summary>
        void Hide(ISheet sheet);

        void Remove(ISheet sheet);

        /// <summary>The sheet of the active window, or null.</summary>
        ISheet GetActiveSheet();

        /// <summary>How the program shows sheets of the type when it starts.</summary>
        void SetStartupBehavior(Type sheetType, SheetStartupBehavior behavior);
    }
}
