using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.DXperience;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Power Wizard meter that only displays a header (text label).
    /// </summary>
    internal class HeaderPowerWizardMeter : PowerWizardMeterBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem tsmiRenameHeader;

        /// <summary>
        /// Creates a new instance of the <see cref="HeaderPowerWizardMeter"/> class.
        /// </summary>
        public HeaderPowerWizardMeter(PowerWizardMeterContainer powerWizardMeterContainer, IPWDataProvidersSetup dataProvidersSetup, DataConsumerMeterDataSource dataSource, PWMeterStyles meterStyle)
            : base(powerWizardMeterContainer, dataProvidersSetup, dataSource, meterStyle)
        {
            InitializeComponent();
            // Click is hooked here and removed in OnDisposed.
            tsmiRenameHeader.Click += tsmiRenameHeader_Click;
        }

        /// <summary>
        /// Called when this instance has been disposed.
        /// <para>
        /// This is a CallOnUIThread implementation, any overrides
        /// must call the base implementation and call it on the
        /// owning thread in its override.
        /// </para>
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event args that contains the event data.</param>
        protected override void OnDisposed(object sender, EventArgs e)
        {
            // Unhooked before the base call, mirroring the constructor.
            tsmiRenameHeader.Click -= tsmiRenameHeader_Click;
            base.OnDisposed(sender, e);
        }

        /// <summary>
        /// Raised when the control size changes.
        /// </summary>
        /// <param name="e">Event args that contains the data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Until the handle exists, size changes are ignored; OnHandleCreated sets the height.
            if(IsHandleCreated)
            {
                Resized();
            }
        }

        /// <summary>
        /// Raised when the handle of this control is created.
        /// </summary>
        /// <param name="e">Event args that contains the data.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Resized();
        }

        private void Resized()
        {
            // Header tiles have a fixed height whatever their width. The OnSizeChanged this raises
            // sets the same height, so it does not recurse further.
            Height = 25;
        }

        /// <summary>
        /// Gets or sets the border color to use.
        /// <para>
        /// Implementation overrides the base implementation, and returns the IDS active item background
        /// when the instance <see cref="Active"/> is true.
        /// </para>
        /// </summary>
        public override Color BorderColor
        {
            get
            {
                // While Active, the skin colour overrides any set value. The setter still stores
                // the value, and it applies again when inactive.
                if(Active)
                {
                    return BELROFENSkin.ActiveItemBackground;
                }
                return base.BorderColor;
            }

            set
            {
                base.BorderColor = value;
            }
        }

        /// <summary>
        /// Raised when the control is about to be painted.
        /// <para>
        /// Override this method if your derived class needs to draw anything custom.
        /// </para>
        /// </summary>
        /// <param name="e">Paint event args that contains the rectangle that should be
        /// painted as a member.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var rectangle = DisplayRectangle;
            rectangle.Width -= 1;
            // Shrunk by one pixel so the one-pixel outline's right and bottom edges stay visible.
            rectangle.Height -= 1;

            // White fill covers whatever the base painted before the outline and text are drawn.
            e.Graphics.FillRectangle(Brushes.White, rectangle);

            // Draw the outline of the background
            using (Pen forePen = new Pen(BorderColor, 1))
            {
                e.Graphics.DrawRectangle(forePen, rectangle);
            }

            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;

                using (Brush brush = new SolidBrush(ColorHelper.SELDAVIK_DARK_BLUE))
                {
                    e.Graphics.DrawString(HeaderText, Font, brush, rectangle, format);
                }
            }
        }

        private void tsmiRenameHeader_Click(object sender, EventArgs e)
        {
            using (Perception.Controls.RenameForm f = new Perception.Controls.RenameForm(Properties.Resources.IDS_HEADER_TEXT_CAPTION))
            {
                // The dialog starts with the current text. Only OK writes it back, and Invalidate
                // is needed because the HeaderText setter does not repaint.
                string oldName = HeaderText;
                f.RenameText = oldName;
                if(f.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    HeaderText = f.RenameText;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the header text of this meter.
        /// </summary>
        public string HeaderText
        {
            // The text lives in the data provider's Properties, not in the control. Without a data
            // source, provider or properties the getter returns null and the setter does nothing.
            get => DataSource?.DataProvider?.Properties?.Text;
            set
            {
                var properties = DataSource?.DataProvider?.Properties;
                if (properties is null)
                    return;
                properties.Text = value;
            }
        }

        /// <summary>
        /// true enables the rename menu item; false disables it.
        /// </summary>
        public void SetReadOnly(bool isReadWrite)
        {
            tsmiRenameHeader.Enabled = isReadWrite;
        }

        #region Component Designer generated code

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderPowerWizardMeter));
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiRenameHeader = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiRenameHeader});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // tsmiRenameHeader
            // 
            this.tsmiRenameHeader.Name = "tsmiRenameHeader";
            resources.ApplyResources(this.tsmiRenameHeader, "tsmiRenameHeader");
            // 
            // HeaderPowerWizardMeter
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Name = "HeaderPowerWizardMeter";
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
