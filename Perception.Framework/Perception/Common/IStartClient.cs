using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>Asked by the start manager whether a measurement may start.</summary>
    public interface IStartClient
    {
        /// <summary>Proceed (Allow) lets the start go on; the details say why not.</summary>
        StartCondition PreStart(IWin32Window WindowHandle, out string StartConditionDetails);

        /// <summary>What the start waits for while this client is asked.</summary>
        string StatusDescription { get; }
    }
}
