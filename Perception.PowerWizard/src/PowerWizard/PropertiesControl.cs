/*
 * Side panel of the power wizard that shows the acquisition state as a colored indicator with the
 * status text from StartManager. It also hosts a property editor for the object selected on the
 * canvas and paints that object's name in a rounded header. SetupControl stores the setup, its
 * hardware manager, the sheet and the canvas, moving event subscriptions from the previous manager
 * and canvas to the new ones, and then refreshes the UI. The panel is enabled only while both the
 * setup and the hardware manager are non-null. AcquisitionState changes recolor the indicator,
 * canvas selection changes swap the editor, and disposal drops every subscription and editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.DXperience;
using Perception.PowerWizard.Interfaces;
using Perception.Win32;
using Perception.Core.ExtensionMethods;
using Color = System.Drawing.Color;

namespace Perception.PowerWizard
{
    /// <summary>
    /// this class is responsible for displaying the PW list properties
    /// </summary>
    public class PropertiesControl : System.Windows.Forms.UserControl
    {
        #region - Fields -
        /// <summary>
        /// Set through SetupControl; both must be non-null for the panel to be enabled.
        /// </summary>
        IPWSetup _powerWizardSetup = null;
        IPWHardwareManager _powerWizardHardwareManager = null;

        /// <summary>
        /// Source of the active object whose editor is shown and whose name is painted in the
        /// header.
        /// </summary>
        Canvas _canvas = null;
        PowerWizardUserControl _powerWizardSheet = null;

        //see what has to be shown in the toolpanel propertygrid
        System.Windows.Forms.Control _propertiesControl = null;
        /// <summary>
        /// One editor per object kind, created once and set up again for each new selection;
        /// OnDisposed disposes them and sets them to null.
        /// </summary>
        EfficiencyBlockProperties _efficiencyBlockProperties = new EfficiencyBlockProperties();
        BlockProperties _blockProperties = new BlockProperties();
        ConnectorProperties _connectorProperties = new ConnectorProperties();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlAcquisitionState;
        private System.Windows.Forms.Label lblAcquistionState;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel pnlProperties;
        private System.Windows.Forms.Panel pnlAcquisition;
        private System.Windows.Forms.Label lblAcquisition;
        private System.Windows.Forms.Label lblNote;

        #endregion - Fields -

        #region - Public Member Functions -

        public PropertiesControl()
        {
            InitializeComponent();
            //Hook the double buffer flag 
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
                          ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, false);
            // StartManager is a singleton, so this handler keeps a reference to the control until
            // OnDisposed removes it.
            StartManager.Instance.StatusDescriptionChanged += Instance_StatusDescriptionChanged;
            // Shows the current status at once instead of waiting for the next change; skipped in
            // design mode.
            if (!IsInDesignMode)
            {
                Instance_StatusDescriptionChanged(StartManager.Instance.StatusDescription);
            }

            InitUI();
            // With all nulls the panel starts disabled and without an editor until SetupControl is
            // called.
            SetupUI(null, null, null, null);

            this.Disposed += OnDisposed;
            HookUIControls();
        }

        /// <summary>
        /// Called when disposed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnDisposed(object sender, EventArgs e)
        {
            StartManager.Instance.StatusDescriptionChanged -= Instance_StatusDescriptionChanged;
            UnhookUIControls();
            // Passing null through the setters unhooks the canvas and hardware manager events
            // before the references are dropped.
            SetCanvas(null);
            SetPowerWizardSheet(null);
            SetPowerWizardHardwareManager(null);
            SetPowerWizardSetup(null);
            _efficiencyBlockProperties?.Dispose();
            _blockProperties?.Dispose();
            _connectorProperties?.Dispose();

            _efficiencyBlockProperties = null;
            _blockProperties = null;
            _connectorProperties = null;
        }

        /// <summary>
        /// sets the setup and the tree
        /// </summary>
        /// <param name="powerWizardSetup"></param>
        internal void SetupControl(IPWSetup powerWizardSetup, PowerWizardUserControl powerWizardSheet, Canvas canvas)
        {
            SetPowerWizardSetup(powerWizardSetup);
            // The hardware manager is taken from the setup, so a null setup also clears the
            // manager.
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            SetPowerWizardSheet(powerWizardSheet);
            SetCanvas(canvas);

            // Reads the fields just set, so the UI reflects the new setup, manager, sheet and
            // canvas.
            SetupUI(_powerWizardSetup, _powerWizardHardwareManager, _powerWizardSheet, _canvas);
        }

        void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        void SetPowerWizardSheet(PowerWizardUserControl powerWizardSheet)
        {
            _powerWizardSheet = powerWizardSheet;
        }

        void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // Unhooking before hooking keeps one subscription per manager; passing the same
            // manager again unhooks and rehooks it, so its handlers are not doubled.
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        void SetCanvas(Canvas canvas)
        {
            // Same unhook-then-hook order as for the hardware manager, keeping a single
            // ActiveObjectChanged subscription.
            UnhookCanvas(_canvas);
            _canvas = canvas;
            HookCanvas(_canvas);
        }

        /// <summary>
        /// Sets up the UI
        /// </summary>
        void SetupUI(IPWSetup powerWizardSetup, IPWHardwareManager powerWizardHardwareManager, PowerWizardUserControl powerWizardUserSheet, Canvas canvas)
        {
            this.InvokeOnUI(() =>
            {
                // Enabled is computed first and then passed on, so a disabled panel keeps its
                // current editor instead of setting one up.
                Enabled = (powerWizardSetup != null) && (powerWizardHardwareManager != null);
                if (powerWizardHardwareManager != null)
                {
                    // Shows the current state right away; later changes arrive through
                    // OnPowerWizardHardwareManagerPropertyChanged.
                    SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState, true);
                }

                SetActiveObjectPropertiesUI(canvas?.ActiveObject, Enabled);
            });
        }

        /// <summary>
        /// Initializes the UI
        /// </summary>
        void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                toolTip.SetToolTip(lblAcquistionState, Properties.Resources.IDS_TOOLTIP_DATASTORAGE_STATUS);
            });
        }

        #endregion - Public Member Functions -

        #region - Private Member Functions -

        /// <summary>
        /// Gets whether or not we're in design mode
        /// </summary>
        bool IsInDesignMode
        {
            get
            {
                // DesignMode is not yet set while the constructor runs, so the LicenseManager
                // usage mode covers that case.
                if (DesignMode)
                {
                    return true;
                }
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }

        void SetAcquisitionStateUI(PWAcquisitionState state, bool groupAvailable)
        {
            this.InvokeOnUI(() =>
            {
                // Any state not listed here leaves the colors as they were.
                switch (state)
                {
                    case PWAcquisitionState.Arming:
                        pnlAcquisitionState.BackColor = Color.Black;
                        lblAcquistionState.ForeColor = Color.Gold;
                        break;
                    case PWAcquisitionState.Idle:
                        pnlAcquisitionState.BackColor = Color.PaleGreen;
                        lblAcquistionState.ForeColor = Color.Black;
                        break;
                    case PWAcquisitionState.Running:
                        pnlAcquisitionState.BackColor = Color.Red;
                        lblAcquistionState.ForeColor = Color.White;
                        break;
                    case PWAcquisitionState.Triggered:
                        pnlAcquisitionState.BackColor = Color.Gold;
                        lblAcquistionState.ForeColor = Color.Black;
                        break;
                }
            });
        }

        /// <summary>
        /// Sets UI from sender based on sender type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="enabled"></param>
        void SetActiveObjectPropertiesUI(object sender, bool enabled)
        {
            this.InvokeOnUI(() =>
            {
                // Painting is turned off while editors are swapped and turned back on at the end,
                // followed by Invalidate(true) to repaint this control and its children once.
                Win32.User32.SetRedraw(this.Handle, false);
                // Starts from the editor shown now: a null setup, a disabled panel or an object of
                // none of the three kinds keeps it, so the swap below only happens when a
                // different editor is chosen.
                System.Windows.Forms.Control control = _propertiesControl;
                // Validates the child controls, including the current editor, before any editor is
                // set up again.
                this.ValidateChildren();
                IPWSetup powerWizardSetup = _powerWizardSetup;
                if (powerWizardSetup != null)
                {
                    if (enabled)
                    {
                        //is this a block?
                        if (sender is IPWBlock)
                        {
                            _blockProperties.SetupControl(sender as IPWBlock, _powerWizardSetup, _powerWizardSheet, _canvas);
                            control = _blockProperties;
                        }
                        if (sender is IPWMeasurementPoint)
                        {
                            _connectorProperties.SetupControl(sender as IPWMeasurementPoint, _powerWizardSetup);
                            control = _connectorProperties;
                        }
                        if (sender is IPWEfficiencyBlock)
                        {
                            _efficiencyBlockProperties.SetupEfficiencyBlockProperties(sender as IPWEfficiencyBlock, _powerWizardSetup);
                            control = _efficiencyBlockProperties;
                        }
                    }
                }

                // The same editor as before was already set up above, so only a different editor
                // is removed and added.
                if (!ReferenceEquals(_propertiesControl, control))
                {
                    pnlProperties.SuspendLayout();
                    pnlProperties.Controls.Remove(_propertiesControl);
                    _propertiesControl = null;

                    if (control != null)
                    {
                        // Fill docking makes the editor take the whole properties panel.
                        control.Dock = DockStyle.Fill;
                        pnlProperties.Controls.Add(control);
                        _propertiesControl = control;
                    }

                    // ResumeLayout(true) lays out the new editor at once.
                    pnlProperties.ResumeLayout(true);
                }

                Win32.User32.SetRedraw(this.Handle, true);
                this.Invalidate(true);
            });
        }

        void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // A manager that does not implement INotifyPropertyChanged or IPWDisposing gets no
            // subscription for that event.
            INotifyPropertyChanged notifyPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }

            IPWDisposing powerWizardHardwareManagerDisposing = powerWizardHardwareManager as IPWDisposing;
            if (powerWizardHardwareManagerDisposing != null)
            {
                powerWizardHardwareManagerDisposing.Disposing += OnPowerWizardHardwareManagerDisposing;
            }
        }

        /// <summary>
        /// Removing handlers that were never added, or were already removed, has no effect, so this
        /// can be called repeatedly.
        /// </summary>
        void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged notifyPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }

            IPWDisposing powerWizardHardwareManagerDisposing = powerWizardHardwareManager as IPWDisposing;
            if (powerWizardHardwareManagerDisposing != null)
            {
                powerWizardHardwareManagerDisposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
            }
        }

        void HookCanvas(Canvas canvas)
        {
            if (canvas != null)
            {
                canvas.ActiveObjectChanged += OnCanvasActiveObjectChanged;
            }
        }

        void UnhookCanvas(Canvas canvas)
        {
            if (canvas != null)
            {
                canvas.ActiveObjectChanged -= OnCanvasActiveObjectChanged;
            }
        }

        void HookUIControls()
        {
        }

        void UnhookUIControls()
        {
        }

        /// <summary>
        /// Status text comes from StartManager and is written through InvokeOnUI, like every other
        /// UI update here.
        /// </summary>
        void Instance_StatusDescriptionChanged(string message)
        {
            this.InvokeOnUI(() =>
            {
                lblAcquistionState.Text = message;
            });
        }

        void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the AcquisitionState property is handled; the state is read back from the
            // sender.
            if (e.PropertyName == "AcquisitionState")
            {
                IPWHardwareManager powerWizardHardwareManager = sender as IPWHardwareManager;
                if (powerWizardHardwareManager != null)
                {
                    SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState, true);
                }
            }
        }

        void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            // Drops this control's handlers from the disposing manager; the field still references
            // it until SetupControl or disposal replaces it.
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        void OnCanvasActiveObjectChanged(object oldActiveObject, object newActiveObject)
        {
            // Uses the panel's current Enabled, so while the panel is disabled the editor stays as
            // it is.
            SetActiveObjectPropertiesUI(newActiveObject, Enabled);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            // The header is drawn with BlockContainer's colors, dash style and border width, each
            // requested with true.
            Color borderColor = BELROFENSkin.ActiveItemBackground;
            Color foreGroundColorBlock = BlockContainer.GetForeGroundColorBlock(true);
            DashStyle borderStyle = BlockContainer.GetBorderStyle(true);
            int borderWidth = BlockContainer.GetBorderWidth(true);

            Rectangle headerRectOrig = BlockRectangleCalculator.GetBlockHeaderRectangle(ClientRectangle);

            Rectangle headerRect = headerRectOrig;
            // The width and height are reduced by one before drawing: a 200 by 30 header is drawn
            // with a 199 by 29 rectangle, which also bounds the centered name.
            --headerRect.Width;
            --headerRect.Height;
            BlockContainer.DrawRoundedRect(headerRect, borderColor, foreGroundColorBlock,
                borderStyle, e.Graphics, borderWidth, false);

            string activeControlName = GetActiveControlName();
            // Nothing is written when no object is active or the object is of none of the three
            // kinds.
            if (!string.IsNullOrEmpty(activeControlName))
            {
                // Font, format and brush are created on each paint and disposed by the using
                // blocks; the text is 14 pixels bold, centered both ways in the header.
                using (Font font = new Font(Font.FontFamily, 14, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    using (StringFormat stringFormat = new StringFormat())
                    {
                        stringFormat.Alignment = StringAlignment.Center;
                        stringFormat.LineAlignment = StringAlignment.Center;

                        using (Brush txtBrush = new SolidBrush(foreGroundColorBlock))
                        {
                            e.Graphics.DrawString(activeControlName, font, txtBrush, headerRect, stringFormat);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Here the first match wins, block before measurement point before efficiency block, while
        /// the editor choice takes the last match; measurement points are named by Identifier.
        /// </summary>
        string GetActiveControlName()
        {
            var activeObject = _canvas?.ActiveObject;
            if (activeObject is IPWBlock)
            {
                return (activeObject as IPWBlock)?.Name;
            }
            if (activeObject is IPWMeasurementPoint)
            {
                return (activeObject as IPWMeasurementPoint)?.Identifier;
            }
            if (activeObject is IPWEfficiencyBlock)
            {
                return (activeObject as IPWEfficiencyBlock)?.Name;
            }
            return string.Empty;
        }

        #endregion - Private Member Functions -

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's components container, which holds the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Perception.PowerWizard.PropertiesControl));
            this.pnlAcquisitionState = new System.Windows.Forms.Panel();
            this.lblAcquistionState = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlProperties = new System.Windows.Forms.Panel();
            this.pnlAcquisition = new System.Windows.Forms.Panel();
            this.lblAcquisition = new System.Windows.Forms.Label();
            this.lblNote = new System.Windows.Forms.Label();
            this.pnlAcquisitionState.SuspendLayout();
            this.pnlAcquisition.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAcquisitionState
            // 
            resources.ApplyResources(this.pnlAcquisitionState, "pnlAcquisitionState");
            this.pnlAcquisitionState.BackColor = System.Drawing.Color.Black;
            this.pnlAcquisitionState.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlAcquisitionState.Controls.Add(this.lblAcquistionState);
            this.pnlAcquisitionState.Name = "pnlAcquisitionState";
            // 
            // lblAcquistionState
            // 
            resources.ApplyResources(this.lblAcquistionState, "lblAcquistionState");
            this.lblAcquistionState.ForeColor = System.Drawing.Color.Gold;
            this.lblAcquistionState.Name = "lblAcquistionState";
            this.lblAcquistionState.TabStop = true;
            // 
            // pnlProperties
            // 
            resources.ApplyResources(this.pnlProperties, "pnlProperties");
            this.pnlProperties.Name = "pnlProperties";
            // 
            // pnlAcquisition
            // 
            resources.ApplyResources(this.pnlAcquisition, "pnlAcquisition");
            this.pnlAcquisition.Controls.Add(this.lblAcquisition);
            this.pnlAcquisition.Controls.Add(this.pnlAcquisitionState);
            this.pnlAcquisition.Name = "pnlAcquisition";
            // 
            // lblAcquisition
            // 
            resources.ApplyResources(this.lblAcquisition, "lblAcquisition");
            this.lblAcquisition.Name = "lblAcquisition";
            // 
            // lblNote
            // 
            resources.ApplyResources(this.lblNote, "lblNote");
            this.lblNote.Name = "lblNote";
            // 
            // PropertiesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlProperties);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.pnlAcquisition);
            this.Name = "PropertiesControl";
            this.pnlAcquisitionState.ResumeLayout(false);
            this.pnlAcquisition.ResumeLayout(false);
            this.pnlAcquisition.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Component Designer generated code
    }
}
