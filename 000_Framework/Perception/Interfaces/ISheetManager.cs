using System;
using System.Collections.Generic;

namespace Perception.Interfaces
{
    /// <summary>Creates, keeps and shows the sheets of the workbench.</summary>
    public interface ISheetManager
    {
        int Count { get; }

        /// <summary>The open sheets that are a T.</summary>
        List<T> GetAllOfType<T>();

        /// <summary>The loaded sheet classes that are a T.</summary>
        List<Type> GetAllLoadedTypes<T>();

        ISheet Create(Type sheetType, string userName = null);

        ISheet GetActiveSheet();

        void Show(ISheet sheet);

        void Hide(ISheet sheet);
    }
}
