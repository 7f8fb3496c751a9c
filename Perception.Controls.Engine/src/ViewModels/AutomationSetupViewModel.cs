using Perception.Core.Property;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>The cockpit's view model of the automation setup options.</summary>
    public class AutomationSetupViewModel : PropertyChanged
    {
    }
}
