/*
 * A settings page with one check box, whether the remote control server starts with the program,
 * seeded from the saved RemotingServerRpcAutoStart setting.
 */
namespace Perception.Settings.Controls
{
    /// <summary>The editor of the Remoting page.</summary>
    internal class RemotingControl : SettingsPanel
    {
        public RemotingControl()
        {
            AddCheck("RpcServerAutoStart", "Start the remote control server with the program");
            // Must follow AddCheck, since the setter finds the box by its name.
            Setting_RpcServerAutoStart = Perception.Properties.Settings.Default.RemotingServerRpcAutoStart;
        }

        internal bool Setting_RpcServerAutoStart { get { return GetBool("RpcServerAutoStart"); } set { SetBool("RpcServerAutoStart", value); } }
    }
}
