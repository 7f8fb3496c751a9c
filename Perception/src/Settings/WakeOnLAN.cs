/*
 * Edits the Retention value in the acquisition system's configuration. The constructor copies the
 * current value, or 15 when there is no acquisition system, and the panel changes the copy in
 * memory. Apply writes the copy back when a system is present.
 */
using Perception.ILO.Engine;
using Perception.Settings.Controls;
using System;
using System.Windows.Forms;
namespace Perception.Settings
{
    class WakeOnLAN : ISettingsControl
    {
        private WakeOnLanControl _control;

        internal WakeOnLAN()
        {
            CtrlAcquisitionSystem system = GlobalManager.Instance.AcquisitionSystem;
            if (null != system)
                this.Retention = system.Configuration.Retention;
            else
                this.Retention = 15;
        }

        internal Int32 Retention
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike Retention, which waits for Apply, this acts on the configuration at once, and it
        /// does nothing without an acquisition system.
        /// </summary>
        internal void ClearCache()
        {
            CtrlAcquisitionSystem system = GlobalManager.Instance.AcquisitionSystem;
            if(null != system)
                system.Configuration.ClearWOL();
        }

        bool ISettingsControl.Apply()
        {
            CtrlAcquisitionSystem system = GlobalManager.Instance.AcquisitionSystem;
            if (null != system)
                system.Configuration.Retention = this.Retention;
            return true;
        }

        UserControl ISettingsControl.CreateUserControl()
        {
            if (null == _control || _control.IsDisposed)
                _control = new WakeOnLanControl(this);
            return _control;
        }

        void ISettingsControl.Default()
        {
            // This resets only the in-memory value, and the configuration changes when Apply runs.
            this.Retention = 15;
        }
    }
}
