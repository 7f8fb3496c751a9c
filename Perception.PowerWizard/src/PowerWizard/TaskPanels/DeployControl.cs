using System;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Task panel with the button that asks for the setup's formulas to be generated and deployed
    /// now (the Deployer's deploy request).
    /// </summary>
    internal class DeployControl : UserControl
    {
        readonly Button _buttonDeploy = new Button { Dock = DockStyle.Top, Text = "Deploy" };

        public DeployControl()
        {
            Controls.Add(_buttonDeploy);
            _buttonDeploy.Click += OnDeployClick;
        }

        void OnDeployClick(object sender, EventArgs e)
        {
            Deployer.Instance.FireDeployRequested();
        }
    }
}
