namespace Perception.Controls.Reboot_System
{
    /// <summary>Reboots the connected mainframes; lists how many are connected.</summary>
    public class RebootSystemsForm : Perception.Dialogs.SimpleDialog
    {
        public RebootSystemsForm()
            : base("Reboot systems", ILO.Engine.CtrlAcquisitionSystemFactory.Create().MainFrames.Count + " mainframe(s) connected.")
        {
        }
    }
}
