using System.Windows.Forms;

namespace Perception.Interfaces
{
    /// <summary>An object whose settings are edited in a dialog.</summary>
    public interface IConfigurable
    {
        DialogResult Configure(IWin32Window owner);
    }
}
