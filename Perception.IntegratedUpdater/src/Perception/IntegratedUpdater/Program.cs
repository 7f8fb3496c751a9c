using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Perception.IntegratedUpdater
{
    class Program
    {
        static void Main(string[] args)
        {
            ILO.Engine.CtrlAcquisitionSystem objAcqSys = null;

            try
            {
                objAcqSys = ILO.Engine.CtrlAcquisitionSystemFactory.Create();
            }
            catch (Exception ex)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }

            string strSystemName = string.Empty;

            // Only GEN3i and GEN7i mainframes continue; any other integrated type ends the program
            // before any window is created.
            switch (objAcqSys.IntegratedSystemType)
            {
                case ILO.Engine.CtrlIntegratedSystemType.ctrlIntegratedSystemTypeGEN3i:
                    // This name is later used as the key into the acquisition system's
                    // configuration, so it must match the configured mainframe name.
                    strSystemName = "GEN3i";
                    break;
                case ILO.Engine.CtrlIntegratedSystemType.ctrlIntegratedSystemTypeGEN7i:
                    strSystemName = "GEN7i";
                    break;
                default:
                    return;
            }

            Application.EnableVisualStyles();

            // Create a form and use it as the parent of the MainframeUpgrader control.
            Perception.Controls.MainframeUpgraderConsumer mainframeUpgraderConsumer = Perception.Controls.MainframeUpgraderConsumer.Instance;
            Form parentForm = new Form();
            IntPtr windowHandle = parentForm.Handle;    // This must be called in order to create the unmanaged window that the control
                                                        // will use as its permanent parent.
            mainframeUpgraderConsumer.SetParent(parentForm);


            // The connection runs on a worker thread so the main thread stays free to pump
            // messages for the upgrader control.
            Task taskConnectMainframe = Task.Factory.StartNew(() => ConnectMainframe(objAcqSys, strSystemName));
            // Polls every 100 ms; the loop ends when the task finishes, whether it completed or
            // threw.
            while (!taskConnectMainframe.Wait(100))
            {
                // Pump awaiting window messages because the firmware upgrader runs on the main thread and can't spin
                // if WinForms events are stalled.
                System.Windows.Forms.Application.DoEvents();
            }

            // Propagating objAcqSys (our COM object) into a .NET WinForm closure causes calling Release() on it to crash.
            // Setting it to null as the lambda closure exits fixes that.
            objAcqSys = null;
        }

        /// <summary>
        /// Connects to the named mainframe and disconnects right away; the connect and disconnect
        /// cycle is what gets the background services started.
        /// </summary>
        private static void ConnectMainframe(ILO.Engine.CtrlAcquisitionSystem objAcqSys, string strSystemName)
        {
            ILO.Engine.CtrlMainFrame objMainframe = null;
            try
            {
                ILO.Engine.CfgMainFrame objMainframeConfig = objAcqSys.Configuration[strSystemName];
                // The three leading arguments are passed as null; only the returned mainframe
                // object is used.
                objMainframeConfig.Connect(null, null, null, out objMainframe);
            }
            catch (Exception ex)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);

                // Mainframe Connection failed do not attempt to disconnect, as we aren't connected.
                objMainframe = null;
            }

            // Mainframe is now connecting. Disconnect now to start services.
            if (objMainframe != null)
            {
                objMainframe.Disconnect();
            }

            // Propagating objMainframe (our COM object) into a .NET WinForm closure causes calling Release() on the objMainframe to crash.
            // Setting it to null as the lambda closure exits fixes that.
            objMainframe = null;
        }
    }
}
