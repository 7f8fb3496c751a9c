using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Controls.DigitalMeter;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Power Wizard meter that doesn't display anything since it doesn't have a data provider attached.
    /// </summary>
    internal class BlankPowerWizardMeter : PowerWizardMeterBase
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Creates a new instance of the <see cref="BlankPowerWizardMeter"/> class.
        /// </summary>
        public BlankPowerWizardMeter(PowerWizardMeterContainer powerWizardMeterContainer, IPWDataProvidersSetup dataProvidersSetup, DataConsumerMeterDataSource dataSource, PWMeterStyles meterStyle)
            : base(powerWizardMeterContainer, dataProvidersSetup, dataSource, meterStyle)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised when the control size changes.
        /// </summary>
        /// <param name="e">Event args that contains the data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Until the handle exists, size changes are ignored; OnHandleCreated does the first
            // fit.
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

        /// <summary>
        /// Keeps the tile at the digital meter's aspect ratio inside the padding. Bit 0 of
        /// MeterStyle chooses which ratio is requested. With GrowHeight the height follows the
        /// width; otherwise the width follows the height. Example: Width 210, horizontal and
        /// vertical padding 10, ratio 0.5 gives Height 10 + 200 * 0.5 = 110. The resulting
        /// OnSizeChanged recomputes the same size, so the recursion stops.
        /// </summary>
        private void Resized()
        {
            double ratio = Perception.Controls.DigitalMeter.DigitalMeter.GetAspectRatio(((int)MeterStyle & 1) != 1);
            if (AutoSizeBehaviour == DigitalMeter.AutoSizeBehaviourStyle.GrowHeight)
            {
                Height = Padding.Vertical + (int)((Width - Padding.Horizontal) * ratio);
            }
            else
            {
                Width = Padding.Horizontal + (int)((Height - Padding.Vertical) / ratio);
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
            Rectangle rectangle = DisplayRectangle;
            // A one-pixel pen draws one pixel beyond Width and Height, so the rectangle is shrunk
            // to keep the right and bottom edges visible.
            rectangle.Width -= 1;
            rectangle.Height -= 1;

            // Draw the outline of the meter
            using (Pen forePen = new Pen(ColorHelper.SELDAVIK_DARK_BLUE, 1))
            {
                e.Graphics.DrawRectangle(forePen, rectangle);
            }
        }

        /// <summary>
        /// Gets or sets the autosizing behaviour.
        /// </summary>
        public override DigitalMeter.AutoSizeBehaviourStyle AutoSizeBehaviour
        {
            get
            {
                return base.AutoSizeBehaviour;
            }
            internal set
            {
                base.AutoSizeBehaviour = value;

                // Re-fits at once when the handle exists; otherwise OnHandleCreated applies the
                // new behaviour.
                if (this.IsHandleCreated)
                {
                    Resized();
                }
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlankPowerWizardMeter));
            this.SuspendLayout();
            // 
            // BlankPowerWizardMeter
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BlankPowerWizardMeter";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
