using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Perception.EngineCommon;
using Perception.ILO.Engine;

namespace Perception.Dialogs
{
    /// <summary>
    /// Connects configured mainframes, showing which one it connects; with AutoClose it closes when done, else it
    /// stays to show the mainframes that failed.
    /// </summary>
    public class MainframeConnectionDialog : Form
    {
        private readonly Label _status = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public MainframeConnectionDialog()
        {
            Text = "Connect";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 80);
            Controls.Add(_status);
        }

        /// <summary>Whether the dialog closes once every mainframe is connected.</summary>
        public bool AutoClose { get; set; }

        /// <summary>Connects the mainframes that are not connected yet; true when all are connected.</summary>
        public bool Connect(IWin32Window owner, IList<CfgMainFrame> mainframes, ConnectionInfo connectionInfo)
        {
            foreach (CfgMainFrame mainframe in mainframes)
            {
                if (mainframe == null)
                    continue;
                _status.Text = mainframe.Name;
                try
                {
                    CtrlMainFrame connected = mainframe.MainFrame;
                    if (!mainframe.Connected)
                        mainframe.Connect(owner, connectionInfo, this, out connected);
                    if (connected != null)
                        connectionInfo?.Connected.Add(connected);
                    else
                        connectionInfo?.Failed.Add(mainframe.Name, "not connected");
                }
                catch (Exception ex)
                {
                    connectionInfo?.Failed.Add(mainframe.Name, ex.Message);
                }
            }
            bool allConnected = connectionInfo == null || connectionInfo.Failed.Count == 0;
            if (!AutoClose && !allConnected)
            {
                _status.Text = string.Join(Environment.NewLine, connectionInfo.Failed.Keys);
                ShowDialog(owner);
            }
            return allConnected;
        }
    }
}
