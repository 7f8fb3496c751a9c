using System;
using System.Configuration;
using System.Windows.Forms;
using Perception.Settings.Controls;

namespace Perception.Settings
{
    /// <summary>
    /// Settings page for whether the remote RPC server starts automatically.
    /// </summary>
    class Remoting : ISettingsControl
    {
        RemotingControl m_RemotingControl;

        /// <summary>
        /// Save all changes made within configuration panel
        /// </summary>
        public bool Apply()
        {
            Perception.Properties.Settings.Default.RemotingServerRpcAutoStart = m_RemotingControl.Setting_RpcServerAutoStart;

            return true;
        }

        /// <summary>
        /// Revert back to default settings (<see cref="Properties.Settings.Default"/>
        /// </summary>
        public void Default()
        {
            // The default is read from the entry Apply() writes; if the name is missing, the
            // checkbox keeps its current value.
            SettingsProperty property = Perception.Properties.Settings.Default.Properties["RemotingServerRpcAutoStart"];
            if (property != null)
                m_RemotingControl.Setting_RpcServerAutoStart = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);
        }

        public System.Windows.Forms.UserControl CreateUserControl()
        {
            if (m_RemotingControl == null || m_RemotingControl.IsDisposed)
            {
                m_RemotingControl = new RemotingControl();
            }
            return m_RemotingControl;
        }

    }
}
