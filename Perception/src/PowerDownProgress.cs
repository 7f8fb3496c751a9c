/*
 * Passes power-down progress from the COM-visible ICtrlPowerDownProgress interface to in-process
 * subscribers. CurrentAction records the latest system text and local text and raises NewAction
 * with them. DoFinished raises Finished.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Perception.ILO.Engine;

namespace Perception
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    internal class PowerDownProgress : ICtrlPowerDownProgress
    {
        internal delegate void NewActionDelegate(string SystemText, string LocalText);

        internal event NewActionDelegate NewAction;

        internal event MethodInvoker Finished;

        private object m_lock = new object();

        private string m_SystemText = string.Empty;
        private string m_LocalText = string.Empty;

        public void CurrentAction(string SystemText, string LocalText)
        {
            m_SystemText = SystemText;
            m_LocalText = LocalText;
            // Handlers run synchronously on the caller's thread. If nothing has subscribed, the
            // texts are still stored and the call returns quietly.
            if (NewAction != null)
            {
                NewAction(SystemText, LocalText);
            }
        }

        public void DoFinished()
        {
            if (Finished != null)
            {
                Finished();
            }
        }
    }
}
