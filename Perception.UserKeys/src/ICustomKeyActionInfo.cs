using System.Windows.Forms;
using Perception.Components;

using RecordingInterface;

namespace Perception.UserKeys
{
    /// <summary>
    /// The interface defines the information that will be given to the action when it should be done
    /// NOTE: Use interface and not class since this can never be overwritten. If class and we add or subtract
    ///       some information in the future then new custom key actions would break. Using interface we force
    ///       a compile time error if an interface method has change so that developers must rebuild their plugins.
    /// </summary>
    public interface ICustomKeyActionInfo : IBaseKeyActionInfo
    {
        /// <summary>
        /// Owner window for any dialog the action opens.
        /// </summary>
        IWin32Window Owner { get; }
        Display Display { get; }
        IDataSrc iDataSource { get; }
        string DatasourceName { get; }

        /// <summary>
        /// StartTime and EndTime are read-only; an action cannot change the range it is given.
        /// </summary>
        double StartTime { get; }
        double EndTime { get; }
    }
}
