using System.Windows.Forms;

namespace Perception
{
    /// <summary>
    /// A page of the preferences: makes its editor control, writes the edited values to the settings (Apply)
    /// and puts the settings' defaults into the editor (Default).
    /// </summary>
    public interface ISettingsControl
    {
        bool Apply();
        void Default();
        UserControl CreateUserControl();
    }
}
