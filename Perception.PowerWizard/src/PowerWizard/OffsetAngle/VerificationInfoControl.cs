using System.Windows.Forms;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Hint shown beside the verification page of the offset angle display.
    /// </summary>
    public class VerificationInfoControl : UserControl
    {
        public VerificationInfoControl()
        {
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = "With the offset angle applied, the mechanical angle and the phase voltage angle of each pole pair lie on top of each other.",
            });
        }
    }
}
