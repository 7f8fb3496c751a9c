/*
 * Keeps the workbench compression choice in step across a bindable flag, the WorkbenchCompression
 * setting and Nss.UseStreamCompressionAsDefault. The constructor seeds the flag from Nss, and the
 * panel edits the flag through change notifications. Apply maps the flag onto the three-valued
 * setting, then copies it to Nss. Default clears the flag and applies at once.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using Perception.Core.Property;
using Perception.Properties;
using Perception.Settings.Controls;

namespace Perception.Settings
{
    class WorkbenchSettings : PropertyChanged, ISettingsControl
    {
        private UserControl _control;
        private bool _useCompression;

        public WorkbenchSettings()
        {
            this.UseVwbCompression = Nss.UseStreamCompressionAsDefault;
        }

        private Boolean Apply()
        {
            // The setting is changed only when it exists, while Nss is updated either way.
            SettingsProperty property = Perception.Properties.Settings.Default.Properties["WorkbenchCompression"];
            if (null != property)
            {
                VwbCompressionValue value = (VwbCompressionValue)Perception.Properties.Settings.Default.WorkbenchCompression;
                switch (value)
                {
                    // NotSet and Disabled become Enabled only when the flag is on, so with the
                    // flag off a NotSet value stays NotSet. A stored number outside the enum falls
                    // to default and is left alone.
                    case VwbCompressionValue.NotSet:
                    case VwbCompressionValue.Disabled:
                        if (this.UseVwbCompression)
                            Perception.Properties.Settings.Default.WorkbenchCompression = (int)VwbCompressionValue.Enabled;
                        break;
                    case VwbCompressionValue.Enabled:
                        if (!this.UseVwbCompression)
                            Perception.Properties.Settings.Default.WorkbenchCompression = (int)VwbCompressionValue.Disabled;
                        break;
                    default:
                        break;
                }
            }
            Nss.UseStreamCompressionAsDefault = this.UseVwbCompression;
            return true;
        }

        #region ISettingsControl Members

        bool ISettingsControl.Apply()
        {
            return Apply();
        }

        UserControl ISettingsControl.CreateUserControl()
        {
            if (null == _control || _control.IsDisposed)
                _control = new WorkbenchSettingsControl(this);
            return _control;
        }

        /// <summary>
        /// Unlike the other settings pages, this writes the reset straight through Apply instead of
        /// waiting for the dialog's Apply.
        /// </summary>
        void ISettingsControl.Default()
        {
            this.UseVwbCompression = false;
            this.Apply();
        }
        #endregion

        internal bool UseVwbCompression
        {
            get { return _useCompression; }
            set
            {
                // This notifies only on a real change, so setting the same value twice raises no
                // event.
                if (_useCompression != value)
                {
                    _useCompression = value;
                    NotifyPropertyChanged("UseVwbCompression");
                }
            }
        }

        /// <summary>
        /// These numbers are what the integer WorkbenchCompression setting holds, so they must not
        /// change.
        /// </summary>
        enum VwbCompressionValue
        {
            NotSet = -1,
            Disabled = 0,
            Enabled = 1
        }
    }
}
