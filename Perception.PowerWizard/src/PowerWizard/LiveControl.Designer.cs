using System.ComponentModel;
using System.Windows.Forms;
using Perception.Controls;

namespace Perception.PowerWizard
{
    internal partial class LiveControl
    {
        private IContainer components;

        private ToolTip toolTip;

        private DoubleBufferedCollapsableSplitContainer splitContainer1;

        private PowerWizardDisplayControl display;

        private DoubleBufferedCollapsableSplitContainer splitContainer2;

        private PowerWizardMeterControl meter;

        private PowerWizardSpectralDisplayControl spectralDisplay;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(LiveControl));
            toolTip = new ToolTip(components);
            splitContainer1 = new DoubleBufferedCollapsableSplitContainer();
            splitContainer2 = new DoubleBufferedCollapsableSplitContainer();
            spectralDisplay = new PowerWizardSpectralDisplayControl();
            display = new PowerWizardDisplayControl();
            meter = new PowerWizardMeterControl();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.Collapsable = false;
            resources.ApplyResources(splitContainer1, "splitContainer1");
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(display);
            splitContainer1.Panel2.Controls.Add(splitContainer2);
            // 
            // splitContainer2
            // 
            splitContainer2.Collapsable = false;
            resources.ApplyResources(splitContainer2, "splitContainer2");
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Panel1.Controls.Add(spectralDisplay);
            splitContainer2.Panel2.Controls.Add(meter);
            // 
            // spectralDisplay
            // 
            resources.ApplyResources(spectralDisplay, "spectralDisplay");
            spectralDisplay.Name = "spectralDisplay";
            // 
            // display
            // 
            resources.ApplyResources(display, "display");
            display.Name = "display";
            // 
            // meter
            // 
            resources.ApplyResources(meter, "meter");
            meter.Name = "meter";
            // 
            // LiveControl
            // 
            AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            Controls.Add(splitContainer1);
            Name = "LiveControlBase";
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
