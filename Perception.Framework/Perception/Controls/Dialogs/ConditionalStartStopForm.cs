using Perception.ILO.Engine;

namespace Perception.Controls.Dialogs
{
    /// <summary>Starts or stops the acquisition group on a condition; shows the group's state.</summary>
    public class ConditionalStartStopForm : Perception.Dialogs.SimpleDialog
    {
        public ConditionalStartStopForm(CtrlGroup group)
            : base("Conditional start/stop", group != null && group.Running ? "The acquisition runs." : "The acquisition is idle.")
        {
            Group = group;
        }

        public CtrlGroup Group { get; private set; }
    }
}
