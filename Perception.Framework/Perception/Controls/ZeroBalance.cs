/*
 * Zeroes the channels and timer/counter channels of every recorder in the group of all recorders,
 * or undoes that zero, after checking that a mainframe is connected. Both public methods call the
 * one private method and differ only in the undo flag they pass it.
 */
using System.Windows.Forms;
using Perception.Common;
using Perception.ILO.Engine;

namespace Perception.Controls
{
    /// <summary>Zero balance of the channels of the acquisition system; without connected mainframes there is nothing to balance.</summary>
    public static class ZeroBalance
    {
        public static bool DoZeroBalance(IWin32Window owner)
        {
            return Balance(owner, false);
        }

        public static bool UndoZeroBalance(IWin32Window owner)
        {
            return Balance(owner, true);
        }

        /// <summary>Zeroes (or undoes the zero of) every channel of the group of all recorders.</summary>
        private static bool Balance(IWin32Window owner, bool undo)
        {
            // A new acquisition system object is made on each call, and the mainframe check below
            // reads from it.
            CtrlAcquisitionSystem system = CtrlAcquisitionSystemFactory.Create();
            if (system.MainFrames.Count == 0)
            {
                PerceptionMessageBox.Show(owner, "No mainframe is connected.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Nothing is zeroed when no mainframe is connected. Otherwise the method returns
                // true once both loops have finished.
                return false;
            }
            foreach (CtrlRecorder recorder in system.Groups.GroupAll.Recorders)
            {
                foreach (CtrlChannel channel in recorder.Channels)
                {
                    if (undo)
                        channel.UndoZero();
                    else
                        channel.Zero();
                }
                // Timer/counter channels are kept in a separate list on each recorder, so a second
                // pass balances them.
                foreach (CtrlTimerCounterChannel channel in recorder.TimerCounterChannels)
                {
                    if (undo)
                        channel.UndoZero();
                    else
                        channel.Zero();
                }
            }
            return true;
        }
    }
}
