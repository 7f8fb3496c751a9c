/*
 * Hosts a spectral display component inside a Windows Forms control, filling the control with it,
 * and passes the host's commands on to it: the display name, the time display it follows, whether
 * it may show live data, and freezing or resuming its live line plot. Every command goes through
 * _display, which stays null when the component could not be created, and the commands then have
 * no effect on any display. Acquisition state is always set in two steps: first all zeros, then
 * Running=1 only when live display is allowed. The display therefore ends up live exactly when
 * _liveAllowed is true.
 */
using System;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Components.SpectralDisplay;
using Perception.Interfaces;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot;
using TimeDisplayLib;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    internal class PowerWizardSpectralDisplay : UserControl
    {
        /// <summary>
        /// Null until InitUI creates the component, and stays null if creating it throws
        /// TypeLoadException; every member checks for that.
        /// </summary>
        private Perception.Components.SpectralDisplay.SpectralDisplay _display = null;
        /// <summary>
        /// Last value given to SetLiveAllowed; Started and Stopped read it to decide whether to
        /// switch the display to live.
        /// </summary>
        private bool _liveAllowed = false;
        /// <summary>
        /// Time display of the last linked control, or null when SetLinkedDisplay got null.
        /// </summary>
        private ITimeDisplay _timeDisplay = null;
        private System.ComponentModel.IContainer components;

        #region - Constructor -

        /// <summary>
        /// Constructor
        /// </summary>
        public PowerWizardSpectralDisplay()
        {
            InitializeComponent();
            //Hook the double buffer flag 
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | 
                          ControlStyles.OptimizedDoubleBuffer, true);
            // With ResizeRedraw off, a resize does not invalidate the whole control.
            this.SetStyle(ControlStyles.ResizeRedraw, false);
            // Runs after InitializeComponent, so the display is added once the designer settings
            // are applied.
            InitUI();
            this.Disposed += OnDisposed;
        }

        /// <summary>
        /// Called when the control is disposed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnDisposed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Initializes the UI
        /// </summary>
        void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                try
                {
                    _display = new Perception.Components.SpectralDisplay.SpectralDisplay { Dock = DockStyle.Fill };
                    Controls.Add(_display);
                }
                catch (TypeLoadException)
                {
                    // The display's models need WPF, which Mono lacks: _display stays null.
                }
            });
        }

        /// <summary>
        /// Stores the flag and reapplies the acquisition state at once: true makes the display
        /// live, false leaves it not acquiring.
        /// </summary>
        internal void SetLiveAllowed(bool liveAllowed)
        {
            _liveAllowed = liveAllowed;

            if (_liveAllowed)
            {
                Started();
            }
            else
            {
                Stopped();
            }
        }

        /// <summary>
        /// Exposes the inner component as a sheet component; null when it could not be created.
        /// </summary>
        internal ISheetComponent Display
        {
            get 
            {
                return _display; 
            }
        }

        internal void SetDisplayName(string displayName)
        {
            if (_display != null)
            {
                _display.UserName = displayName;
            }
        }

        /// <summary>
        /// Links the display to the given control's time display, hides the frame cursor and
        /// reapplies the acquisition state; ignored once this control is disposing or disposed.
        /// </summary>
        internal void SetLinkedDisplay(PowerWizardDisplayControl linkedDisplay)
        {
            if (IsDisposed || Disposing)
            {
                return;
            }

            if (_display != null)
            {
                // A null control gives a null time display, which is passed on as is.
                _timeDisplay = linkedDisplay?.TimeDisplay;

                _display.ActiveViewModel.DisplayLayout.SetLinkedDisplay(_timeDisplay, true, true);
                _display.SetFrameCursorVisibility(false);
                // Relinking reapplies the acquisition state, so live display again follows
                // _liveAllowed.
                Started();
            }
        }

        /// <summary>
        /// Called when acquisition is started.
        /// </summary>
        internal void Started()
        {
            if (_display == null)
            {
                return;
            }

            // All zeros clear Running and OneShot, so the display stops being live; with live
            // allowed, the next call sets Running and it is live again.
            _display.SetAcquisitionState(0, 0, 0, 0, 0);
            if (_liveAllowed)
            {
                _display.SetAcquisitionState(1, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Called when acquisition is stopped.
        /// </summary>
        internal void Stopped()
        {
            if (_display == null)
            {
                return;
            }

            _display.SetAcquisitionState(0, 0, 0, 0, 0);
            if (_liveAllowed)
            {
                _display.SetAcquisitionState(1, 0, 0, 0, 0);
            }
        }

        internal void Freeze()
        {
            // Only a live view model that is a LiveLinePlotViewModel can be frozen; any other
            // kind, or a missing display, makes this do nothing.
            LiveLinePlotViewModel liveLinePlotViewModel = _display?.ActiveViewModel.LiveViewModel as LiveLinePlotViewModel;
            if (liveLinePlotViewModel != null)
            {
                liveLinePlotViewModel.FreezeLive();
            }
        }

        internal void Defrost()
        {
            // Same type check as Freeze, resuming the live plot.
            LiveLinePlotViewModel liveLinePlotViewModel = _display?.ActiveViewModel.LiveViewModel as LiveLinePlotViewModel;
            if (liveLinePlotViewModel != null)
            {
                liveLinePlotViewModel.Defrost();
            }
        }
        #endregion - Constructor -

        #region - Public Methods -

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion - Public Methods -

        #region - Component Designer generated code -

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Perception.PowerWizard.PowerWizardSpectralDisplay));
            this.SuspendLayout();
            // 
            // PowerWizardSpectralDisplay
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "PowerWizardSpectralDisplay";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion - Component Designer generated code -
    }
}
