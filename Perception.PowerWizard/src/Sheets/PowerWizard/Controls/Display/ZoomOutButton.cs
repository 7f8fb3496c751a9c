/*
 * Gives zoom-out the ICustomButtom header-button contract for a PowerWizardDisplay, in the same
 * way as ZoomInButton except that its command passes false to ZoomDisplay and it uses the zoom-out
 * icon. The visible, enabled and tooltip flags are held here and raise change notifications
 * through the inherited NotifyPropertyChanged when they actually change.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using Perception.Controls.Extended_Controls.Header;
using Perception.Core.Binding;

namespace Perception.Sheets.PowerWizard.Controls.Display
{
    class ZoomOutButton : Core.Property.PropertyChanged, ICustomButtom
    {
        private readonly Perception.PowerWizard.PowerWizardDisplay _powerWizardDisplay;
        private BasicCommand _zoomOut;
        private bool _isVisible = true;
        private bool _isEnabled = true;
        private string _tooltip = string.Empty;

        public ZoomOutButton(Perception.PowerWizard.PowerWizardDisplay display)
        {
            _powerWizardDisplay = display;
        }
        ICommand ICustomButtom.CustomCommand
        {
            get
            {
                // Built lazily on first access and reused afterwards, so bindings always see one
                // command instance.
                _zoomOut ??= new BasicCommand(PerformZoomOut);
                return _zoomOut;
            }
        }
        private void PerformZoomOut()
        {
            // A null display turns the command into a no-op.
            _powerWizardDisplay?.ZoomDisplay(false);
        }
        Bitmap ICustomButtom.Icon => Perception.PowerWizard.Properties.Resources.dispkey_zoomout_simple_blue_40x20;

        bool ICustomButtom.IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Equal values return without notifying. A change is reported as Visible, so the
                // Collapsed or Visible value derived below refreshes.
                if (value == _isVisible) return;
                _isVisible = value;
                NotifyPropertyChanged("Visible");
            }
        }
        Visibility ICustomButtom.Visible => _isVisible ? Visibility.Visible : Visibility.Collapsed;
        bool ICustomButtom.Enabled
        {
            get { return _isEnabled; }
            set
            {
                if (value == _isEnabled) return;
                _isEnabled = value;
                NotifyPropertyChanged("Enabled");
            }
        }
        string ICustomButtom.ToolTip
        {
            get { return _tooltip; }
            set
            {
                // String equality here is by value, so assigning identical tooltip text raises no
                // ToolTip notification.
                if (value == _tooltip) return;
                _tooltip = value;
                NotifyPropertyChanged("ToolTip");
            }
        }
    }
}
