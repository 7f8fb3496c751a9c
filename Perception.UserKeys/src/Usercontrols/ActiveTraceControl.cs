/*
 * Shows the active display's user name and its active trace name in one label, and reports through
 * ActiveTraceChanged whether that pair is valid. When the handle is created it fetches the
 * program's component manager and subscribes to its active display changes. For each new display
 * it finds the concrete Display by user name and subscribes to that display's trace changes. Every
 * notification ends in SetActiveTrace, which rewrites the label and returns the validity flag that
 * is then raised. Handlers reached from other threads are re-posted to the UI thread with
 * BeginInvoke before they touch the label or the subscriptions.
 */
using System;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Common;
using Perception.Components;
using Perception.Core.Conversion;
using Perception.Win32;
using System.ComponentModel;
using Perception.Interfaces;
using TimeView;
using AxTimeDisplayLib;

namespace Perception.UserKeys.Usercontrols
{
    internal partial class ActiveTraceControl : UserControl
    {
        /// <summary>
        /// Concrete display whose ActiveTraceChanged is subscribed; null when no display is active.
        /// </summary>
        private Display m_ActiveDisplay;
        /// <summary>
        /// Obtained once from ProgramProvider; stays null in design mode or when fetching it threw,
        /// and every step that uses it checks for null first.
        /// </summary>
        private IComponentManager m_ComponentManager;

        private delegate void ActiveDisplayChangedDelegate(IDisplay ActiveDisplay);
        internal delegate void ActiveTraceChangedDelegate(bool valid);
        /// <summary>
        /// Raised after each refresh with the result of SetActiveTrace, which is true only when a
        /// title and a trace name are shown and the display is enabled.
        /// </summary>
        internal event ActiveTraceChangedDelegate ActiveTraceChanged;

        public ActiveTraceControl()
        {
            InitializeComponent();

            // Double buffering with all painting done in WM_PAINT reduces flicker when the label
            // text changes.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);   

            // Replaces the back color set in InitializeComponent, so it must come after that call.
            lblDisplay.BackColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_MACHINE_BLUE;
        }

        /// <summary>
        /// base.DesignMode is only true for a component sited in a designer, so the license
        /// manager's usage mode is also checked to catch design time where no site is set yet.
        /// </summary>
        protected bool DesignMode
        {
            get
            {
                if (base.DesignMode)
                    return true;

                return (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
            }
        }

        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            // In the designer nothing is hooked, so the label keeps its designer text.
            if (DesignMode)
                return;

            CreateComponentManger();
            HookToComponentManager();

            if (m_ComponentManager != null)
                ActiveDisplayChanged(m_ComponentManager.ActiveDisplay);

            // Also runs when no manager was obtained; m_ActiveDisplay is then null, so the label
            // shows the invalid marker and false is raised.
            bool valid = SetActiveTrace();
            FireActiveTraceChanged(valid);
        }

        private void FireActiveTraceChanged(bool valid)
        {
            if (ActiveTraceChanged != null)
                this.ActiveTraceChanged(valid);
        }

        /// <summary>
        /// Returns early when a manager is already cached, so a recreated handle reuses it; an
        /// exception is reported and leaves the field null.
        /// </summary>
        private void CreateComponentManger()
        {
            if (m_ComponentManager != null)
                return;

            try
            {
                m_ComponentManager = ProgramProvider.Program.ComponentManager;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return;
            }
        }

        private void HookToComponentManager()
        {
            if (m_ComponentManager == null)
                return;

            // Removing first keeps a single subscription when the handle is recreated and this
            // runs again.
            UnHookFromComponentManager();
            m_ComponentManager.ActiveDisplayChanged += ComponentManagerActiveDisplayChanged;
        }

        private void UnHookFromComponentManager()
        {
            if (m_ComponentManager == null)
                return;

            try
            {
                m_ComponentManager.ActiveDisplayChanged -= ComponentManagerActiveDisplayChanged;
                // Also drops the current display's subscription, since once unsubscribed from the
                // manager no further display change would arrive to replace it.
                UnHookFromActiveTraceChanged();
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        private void ActiveDisplayChanged(IDisplay activeDisplay)
        {
            if (InvokeRequired)
            {
                // Posted asynchronously to the thread that owns the handle; this call returns
                // before the display is switched.
                BeginInvoke(new ActiveDisplayChangedDelegate(ActiveDisplayChanged), activeDisplay);
                return;
            }

           
            // Must run while m_ActiveDisplay still points to the old display, otherwise the old
            // display would keep calling this control.
            UnHookFromActiveTraceChanged();

            // The incoming IDisplay is only used for its user name; the Display found by that name
            // supplies TimeDisplay and ActiveTraceChanged.
            if (activeDisplay == null)
                m_ActiveDisplay = null;
            else
                m_ActiveDisplay = DisplayHelper.GetDisplayByUserName(activeDisplay.UserName);

            HookToActiveTraceChanged();
            // Refreshes at once instead of waiting for the new display's next trace change.
            ActiveDisplayActiveTraceChanged(this, new EventArgs());
        }

        private void HookToActiveTraceChanged()
        {
            // Unhooking first means calling this twice for the same display still leaves one
            // subscription.
            UnHookFromActiveTraceChanged();
            if (m_ActiveDisplay == null)
                return;

            m_ActiveDisplay.ActiveTraceChanged += ActiveDisplayActiveTraceChanged;
        }

        private void UnHookFromActiveTraceChanged()
        {
            if (m_ActiveDisplay == null)
                return;
            // Failures while unsubscribing are ignored so that switching displays or disposing
            // carries on.
            try
            {
                m_ActiveDisplay.ActiveTraceChanged -= ActiveDisplayActiveTraceChanged;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Walks display, then its TimeDisplay, then its active trace; any null link yields an
        /// empty string, which SetActiveTrace treats as no trace.
        /// </summary>
        private string GetActiveTraceName()
        {
            if (m_ActiveDisplay == null)
                return string.Empty;

            AxTimeDisplay td = m_ActiveDisplay.TimeDisplay;
            if (td == null)
                return string.Empty;

            DTrace ActiveTrace = td.ActiveTrace;
            if (ActiveTrace == null)
                return string.Empty;

            return ActiveTrace.Name;
        }

        private void ComponentManagerActiveDisplayChanged(object sender, GenericEventArgs<IDisplay> e)
        {
            // A null argument object is treated the same as no active display.
            IDisplay display = null;
            if (e != null)
                display = e.Data;

            ActiveDisplayChanged(display);
        }

        private void ActiveDisplayActiveTraceChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // Re-posts itself to the UI thread with the original sender and arguments.
                BeginInvoke(new EventHandler(ActiveDisplayActiveTraceChanged), sender, e);
                return;
            }
            bool valid = SetActiveTrace();
            FireActiveTraceChanged(valid);
        }

        /// <summary>
        /// Example: user name "Main" with active trace "T1" on an enabled display gives "Main - T1"
        /// and true, and the same display disabled gives that text and false. No trace, or a name
        /// starting with "----", gives "Main - " followed by FloatingPoint.InvalidValue and false.
        /// No display or an empty user name shows only FloatingPoint.InvalidValue and returns
        /// false.
        /// </summary>
        internal bool SetActiveTrace()
        {
           
            string title = string.Empty;
            bool bValid = false;
            if (m_ActiveDisplay != null)
            {
                title = m_ActiveDisplay.UserName;
                bValid = m_ActiveDisplay.Enabled;
            }
            
            string activeTraceName = GetActiveTraceName();
            // Any trace name beginning with four dashes is shown as if there were no trace.
            if(!string.IsNullOrEmpty(activeTraceName) && activeTraceName.StartsWith("----", StringComparison.CurrentCultureIgnoreCase))
                activeTraceName = string.Empty;
           
            if (string.IsNullOrEmpty(title))
            {
                lblDisplay.Text = FloatingPoint.InvalidValue;
                return false;
            }

            this.lblDisplay.Text = title.ToString();

            if (string.IsNullOrEmpty(activeTraceName))
            {
                lblDisplay.Text = string.Format("{0} - {1}", title, FloatingPoint.InvalidValue);
                return false;
            }
                
            lblDisplay.Text = string.Format("{0} - {1}", title, activeTraceName);

            return bValid;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Unhooking before dropping the reference removes this control from the
                    // manager's event and the display's event, so neither keeps calling a disposed
                    // control.
                    if (m_ComponentManager != null)
                    {
                        UnHookFromComponentManager();
                        m_ComponentManager=null;
                    }
                }
                catch  {}
            
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
