/*
 * Draws a three-phase connection diagram with each phase measured against ground, and lets the
 * user pick an acquisition channel for each phase's current and voltage through six combo boxes.
 * The constructor builds the controls, fills the combos from the measurement method's
 * configuration setup, lays them out and hooks their events. A resize repeats the layout and
 * triggers a repaint. PositionLabels and DrawMeasurementMethod each derive the same four
 * horizontal bands from the control's height, and painting reads the control positions that layout
 * set, so layout must run before drawing. The base class maps a combo back to its phase and
 * channel type through GetPhaseFromControl and GetTypeFromControl.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using Perception.Controls;
using Perception.Controls.Extended_Controls;
using Perception.Core.ExtensionMethods;

using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    /// <summary>
    /// Control for the phase-to-ground measurement method, built on CustomChannelSelection with
    /// electrical setup requirements.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class AC3Phase_Phase2GroundMM_UserControl 
        : CustomChannelSelection<ElectricalConfigurationSetupRequirements>
    {
        /// <summary>
        /// Container that owns toolTip1; Dispose releases it.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Combos named cmb_i_n select the current channel for phase n, and cmb_u_n select the
        /// voltage channel; each sits with a matching lbl_ field.
        /// </summary>
        private ComboBox_AutoDropDownWidth cmb_i_1_Channel;
        private ComboBox_AutoDropDownWidth cmb_u_1_Channel;
        private ComboBox_AutoDropDownWidth cmb_i_2_Channel;
        private ComboBox_AutoDropDownWidth cmb_i_3_Channel;
        private ComboBox_AutoDropDownWidth cmb_u_2_Channel;
        private ComboBox_AutoDropDownWidth cmb_u_3_Channel;
        /// <summary>
        /// Shows the same custom-setup hint on all six combos; PositionLabels sets it.
        /// </summary>
        private ToolTip toolTip1;
        /// <summary>
        /// Captions drawn above each combo; their widths are equalised per group during layout.
        /// </summary>
        private Label lbl_i_1;
        private Label lbl_u_1;
        private Label lbl_i_2;
        private Label lbl_i_3;
        private Label lbl_u_2;
        private Label lbl_u_3;

        public AC3Phase_Phase2GroundMM_UserControl
        (IPWMeasurementMethod measurementMethod)
        {
            // Must run first, because every later step uses the controls that InitializeComponent
            // creates.
            InitializeComponent();
            SetStyle(ControlStyles.SupportsTransparentBackColor | 
                     ControlStyles.AllPaintingInWmPaint | 
                     ControlStyles.OptimizedDoubleBuffer, true);
            // Automatic redraw on resize is turned off because OnSizeChanged repositions the
            // controls and then calls Invalidate itself.
            SetStyle(ControlStyles.ResizeRedraw, false);

            DiagramHelper.InitControls(lbl_i_1, cmb_i_1_Channel);
            DiagramHelper.InitControls(lbl_i_2, cmb_i_2_Channel);
            DiagramHelper.InitControls(lbl_i_3, cmb_i_3_Channel);
            DiagramHelper.InitControls(lbl_u_1, cmb_u_1_Channel);
            DiagramHelper.InitControls(lbl_u_2, cmb_u_2_Channel);
            DiagramHelper.InitControls(lbl_u_3, cmb_u_3_Channel);

            // The setup is read from _measurementMethod after this call; if that field is null,
            // the null-conditional passes null as the setup.
            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);
            // Positions controls before the first paint, since DrawMeasurementMethod places arrows
            // relative to the combos and labels.
            PositionLabels();

            HookUI();
            // Combo handlers are removed when the control is disposed, pairing with HookUI.
            Disposed += OnDisposed;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Layout comes before Invalidate so the repaint reads the new control positions.
            PositionLabels();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawMeasurementMethod(e.Graphics);
        }

        /// <summary>
        /// Splits the height into four equal bands: three phase lines and a ground line, each
        /// centred in its band. For example, with Height 400, sectionH is 100 and halfSectionH is
        /// 50, so the lines are centred at y 50, 150, 250 and 350. Integer division drops
        /// remainders, so with Height 401 the bands are still 100.
        /// </summary>
        protected override void PositionLabels()
        {
            this.InvokeOnUI(() =>
            {
                var sectionH = Height / 4;
                var halfSectionH = sectionH / 2;
                var maxWidth = 0;

                var rec_Ph1 = new Rectangle(0, halfSectionH - DiagramHelper.LINE_HEIGHT / 2, Width,
                    DiagramHelper.LINE_HEIGHT);
                var rec_Ph2 = new Rectangle(0, rec_Ph1.Top + sectionH, Width, DiagramHelper.LINE_HEIGHT);
                var rec_Ph3 = new Rectangle(0, rec_Ph2.Top + sectionH, Width, DiagramHelper.LINE_HEIGHT);
                var rec_Ground = new Rectangle(0, Height - halfSectionH - DiagramHelper.LINE_HEIGHT / 2, Width,
                    DiagramHelper.LINE_HEIGHT);

                // All three voltage labels share the widest width, with lbl_u_1's minimum width as
                // the floor; the voltage combos get the same treatment next.
                maxWidth = DiagramHelper.GetMaxWidthFromControls(lbl_u_1.MinimumSize.Width, lbl_u_1, lbl_u_2, lbl_u_3);
                lbl_u_1.Width = maxWidth;
                lbl_u_2.Width = maxWidth;
                lbl_u_3.Width = maxWidth;

                maxWidth = DiagramHelper.GetMaxWidthFromControls(cmb_u_1_Channel.MinimumSize.Width, cmb_u_1_Channel, cmb_u_2_Channel, cmb_u_3_Channel);
                cmb_u_1_Channel.Width = maxWidth;
                cmb_u_2_Channel.Width = maxWidth;
                cmb_u_3_Channel.Width = maxWidth;

                // Centres the label and combo pair in the gap between phase 1 and phase 2. This
                // stacks the pair next to the voltage arrow that runs from phase 1 down to ground.
                lbl_u_1.Top = rec_Ph1.Bottom + (rec_Ph2.Top - rec_Ph1.Bottom - lbl_u_1.Height -cmb_u_1_Channel.Height) / 2;
                cmb_u_1_Channel.Top = lbl_u_1.Top + lbl_u_1.Height;
                // Each later voltage pair moves right by one arrow width plus margin, so the three
                // phase-to-ground arrows stand side by side without overlapping.
                lbl_u_1.Left = cmb_u_1_Channel.Left = DiagramHelper.ARROW_MARGIN + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;

                lbl_u_2.Top = rec_Ph2.Bottom + (rec_Ph3.Top - rec_Ph2.Bottom - lbl_u_2.Height - cmb_u_2_Channel.Height) / 2;
                cmb_u_2_Channel.Top = lbl_u_2.Top + lbl_u_2.Height;
                lbl_u_2.Left = cmb_u_2_Channel.Left = lbl_u_1.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;

                lbl_u_3.Top = rec_Ph3.Bottom + (rec_Ground.Top - rec_Ph3.Bottom - lbl_u_3.Height - cmb_u_3_Channel.Height) / 2;
                cmb_u_3_Channel.Top = lbl_u_3.Top + lbl_u_3.Height;
                lbl_u_3.Left = cmb_u_3_Channel.Left = lbl_u_2.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;

                // Current labels and combos share one width, so the right-aligned column lines up.
                maxWidth = DiagramHelper.GetMaxWidthFromControls(lbl_i_1.MinimumSize.Width, lbl_i_1, lbl_i_2, lbl_i_3, cmb_i_1_Channel, cmb_i_2_Channel, cmb_i_3_Channel);
                lbl_i_1.Width = maxWidth;
                lbl_i_2.Width = maxWidth;
                lbl_i_3.Width = maxWidth;
                cmb_i_1_Channel.Width = maxWidth;
                cmb_i_2_Channel.Width = maxWidth;
                cmb_i_3_Channel.Width = maxWidth;

                // For each phase the current label sits just above the line and its combo just
                // below it, both ARROW_MARGIN away from the line.
                lbl_i_1.Top = rec_Ph1.Top - lbl_i_1.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_1_Channel.Top = rec_Ph1.Bottom + DiagramHelper.ARROW_MARGIN;
                lbl_i_2.Top = rec_Ph2.Top - lbl_i_2.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_2_Channel.Top = rec_Ph2.Bottom + DiagramHelper.ARROW_MARGIN;
                lbl_i_3.Top = rec_Ph3.Top - lbl_i_3.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_3_Channel.Top = rec_Ph3.Bottom + DiagramHelper.ARROW_MARGIN;

                // Right-aligns the current controls with ARROW_MARGIN to spare; the probe arrows
                // in DrawMeasurementMethod are placed from these Left and Right values.
                lbl_i_1.Left = Width - lbl_i_1.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_1_Channel.Left = Width - cmb_i_1_Channel.Width - DiagramHelper.ARROW_MARGIN;
                lbl_i_2.Left = Width - lbl_i_2.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_2_Channel.Left = Width - cmb_i_2_Channel.Width - DiagramHelper.ARROW_MARGIN;
                lbl_i_3.Left = Width - lbl_i_3.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_3_Channel.Left = Width - cmb_i_3_Channel.Width - DiagramHelper.ARROW_MARGIN;

                toolTip1.SetToolTip(cmb_i_1_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_i_2_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_i_3_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_u_1_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_u_2_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_u_3_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            });
        }

        /// <summary>
        /// Any control that is not a phase 1 or phase 2 combo counts as phase 3, including an
        /// unrelated sender. The result is 1-based, whereas SetConfigSetup passes 0-based indices.
        /// </summary>
        protected override int GetPhaseFromControl(object callingControl)
        {
            if (callingControl == cmb_i_1_Channel || callingControl == cmb_u_1_Channel)
                return 1;
            if (callingControl == cmb_i_2_Channel || callingControl == cmb_u_2_Channel)
                return 2;
            return 3;
        }

        /// <summary>
        /// Only the three current combos yield Current; any other object, including a non-combo,
        /// yields Voltage.
        /// </summary>
        protected override PWChannelType GetTypeFromControl(object control)
        {
            if (control == cmb_i_1_Channel || control == cmb_i_2_Channel || control == cmb_i_3_Channel)
                return PWChannelType.Current;
            return PWChannelType.Voltage;
        }

        /// <summary>
        /// Recomputes the same band rectangles as PositionLabels; changing the geometry in only one
        /// of the two misaligns the drawn lines with the controls.
        /// </summary>
        private void DrawMeasurementMethod(Graphics graphics)
        {
            var sectionH = Height / 4;
            var halfSectionH = sectionH / 2;

            var rec_Ph1 = new Rectangle(0, halfSectionH - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);
            var rec_Ph2 = new Rectangle(0, rec_Ph1.Top + sectionH, Width, DiagramHelper.LINE_HEIGHT);
            var rec_Ph3 = new Rectangle(0, rec_Ph2.Top + sectionH, Width, DiagramHelper.LINE_HEIGHT);
            var ground_Y = Height - halfSectionH - DiagramHelper.LINE_HEIGHT / 2;
            var rec_Ground = new Rectangle(0, ground_Y, Width, DiagramHelper.LINE_HEIGHT);
            // Ground symbol: a vertical stub LINE_HEIGHT_GROUND wide and 10 px tall, centred on
            // the width and starting at the ground line. Below it are three bars 26, 18 and 10 px
            // wide, 2 px apart. Each bar starts lower by LINE_HEIGHT_GROUND plus 2.
            var rec_GroundLine = new Rectangle(Width / 2 - DiagramHelper.LINE_HEIGHT_GROUND / 2, ground_Y, DiagramHelper.LINE_HEIGHT_GROUND, 10);
            var groundWidth = 26;
            var groundWidthMiddle = groundWidth - 8;
            var groundWidthBottom = groundWidthMiddle - 8;
            var rec_GroundLine2Margin = 2;
            var rec_GroundLine2 = new Rectangle(Width / 2 - groundWidth / 2, 
                ground_Y + 10, groundWidth, DiagramHelper.LINE_HEIGHT_GROUND);
            var rec_GroundLine3 = new Rectangle(Width / 2 - groundWidthMiddle / 2,
                ground_Y + 10 + rec_GroundLine2Margin + DiagramHelper.LINE_HEIGHT_GROUND,
                groundWidthMiddle, DiagramHelper.LINE_HEIGHT_GROUND);
            var rec_GroundLine4 = new Rectangle(Width / 2 - groundWidthBottom / 2,
                ground_Y + 10 + rec_GroundLine2Margin * 2 + DiagramHelper.LINE_HEIGHT_GROUND * 2,
                groundWidthBottom, DiagramHelper.LINE_HEIGHT_GROUND);

            DiagramHelper.DrawHorizontalPhaseLine(graphics, rec_Ph1, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
            DiagramHelper.DrawHorizontalPhaseLine(graphics, rec_Ph2, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
            DiagramHelper.DrawHorizontalPhaseLine(graphics, rec_Ph3, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
            DiagramHelper.DrawLine(graphics, rec_Ground, DiagramHelper.GROUND);
            DiagramHelper.DrawLine(graphics, rec_GroundLine, DiagramHelper.GROUND);
            DiagramHelper.DrawLine(graphics, rec_GroundLine2, DiagramHelper.GROUND);
            DiagramHelper.DrawLine(graphics, rec_GroundLine3, DiagramHelper.GROUND);
            DiagramHelper.DrawLine(graphics, rec_GroundLine4, DiagramHelper.GROUND);


            // Each current probe starts ARROW_WIDTH left of its combo, 3 px above the phase line,
            // and spans to the combo's right edge. It therefore follows wherever PositionLabels
            // put the combo.
            var probeArrowPoint = new Point(cmb_i_1_Channel.Left - DiagramHelper.ARROW_WIDTH, rec_Ph1.Top - 3);
            var probeArrowSize = new Size(cmb_i_1_Channel.Right - probeArrowPoint.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            var probeArrowRect = new Rectangle(probeArrowPoint, probeArrowSize);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, probeArrowRect, Color.Red);

            probeArrowPoint = new Point(cmb_i_2_Channel.Left - DiagramHelper.ARROW_WIDTH, rec_Ph2.Top - 3);
            probeArrowSize = new Size(cmb_i_2_Channel.Right - probeArrowPoint.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            probeArrowRect = new Rectangle(probeArrowPoint, probeArrowSize);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, probeArrowRect, Color.Red);

            probeArrowPoint = new Point(cmb_i_3_Channel.Left - DiagramHelper.ARROW_WIDTH, rec_Ph3.Top - 3);
            probeArrowSize = new Size(cmb_i_3_Channel.Right - probeArrowPoint.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            probeArrowRect = new Rectangle(probeArrowPoint, probeArrowSize);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, probeArrowRect, Color.Red);

            // Voltage arrow for phase 1: it sits ARROW_MARGIN plus ARROW_WIDTH left of its label.
            // For lbl_u_1 that puts its left edge at ARROW_MARGIN. Its height runs from
            // ARROW_MARGIN below the phase line to ARROW_MARGIN above the ground line.
            var rec_u = new Rectangle(lbl_u_1.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH,
                rec_Ph1.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH,
                rec_Ground.Top - rec_Ph1.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
            DiagramHelper.DrawArrowDown(graphics, rec_u, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);

            // Arrows for phases 2 and 3 start lower but end at the same ground line, so each is
            // one band shorter than the previous one.
            rec_u = new Rectangle(lbl_u_2.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH,
                rec_Ph2.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH,
                rec_Ground.Top - rec_Ph2.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
            DiagramHelper.DrawArrowDown(graphics, rec_u, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);

            rec_u = new Rectangle(lbl_u_3.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH,
                rec_Ph3.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH,
                rec_Ground.Top - rec_Ph3.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
            DiagramHelper.DrawArrowDown(graphics, rec_u, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);
        }

        protected override void SetConfigSetup(IPWConfigSetup configSetup)
        {
            this.InvokeOnUI(() =>
            {
                // The third argument is the 0-based phase index: 0, 1 and 2 for phases 1, 2 and 3,
                // filled once for current and once for voltage.
                FillChannelCombo(configSetup, cmb_i_1_Channel, 0, PWChannelType.Current);
                FillChannelCombo(configSetup, cmb_i_2_Channel, 1, PWChannelType.Current);
                FillChannelCombo(configSetup, cmb_i_3_Channel, 2, PWChannelType.Current);
                FillChannelCombo(configSetup, cmb_u_1_Channel, 0, PWChannelType.Voltage);
                FillChannelCombo(configSetup, cmb_u_2_Channel, 1, PWChannelType.Voltage);
                FillChannelCombo(configSetup, cmb_u_3_Channel, 2, PWChannelType.Voltage);
            });
        }

        /// <summary>
        /// Attaches the base class's combo handling to all six combos; UnhookUI removes it from the
        /// same six.
        /// </summary>
        private void HookUI()
        {
            HookComboBox(cmb_i_1_Channel);
            HookComboBox(cmb_i_2_Channel);
            HookComboBox(cmb_i_3_Channel);
            HookComboBox(cmb_u_1_Channel);
            HookComboBox(cmb_u_2_Channel);
            HookComboBox(cmb_u_3_Channel);
        }

        private void UnhookUI()
        {
            UnhookComboBox(cmb_i_1_Channel);
            UnhookComboBox(cmb_i_2_Channel);
            UnhookComboBox(cmb_i_3_Channel);
            UnhookComboBox(cmb_u_1_Channel);
            UnhookComboBox(cmb_u_2_Channel);
            UnhookComboBox(cmb_u_3_Channel);
        }

        /// <summary>
        /// Forwards a combo selection event to the base ChannelSelectionHandler without changes.
        /// </summary>
        private void OnChannelSelection(object sender, EventArgs e)
        {
            ChannelSelectionHandler(sender, e);
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookUI();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the container and with it toolTip1; the child controls are released by
            // base.Dispose.
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the six combos, six labels and the tooltip, and applies their localized layout
        /// from the resource file. AutoScaleMode None keeps those resource sizes unscaled. Layout
        /// stays suspended while the controls are added to Controls, and ResumeLayout(false) skips
        /// an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(AC3Phase_Phase2GroundMM_UserControl));
            cmb_u_3_Channel = new ComboBox_AutoDropDownWidth();
            lbl_u_3 = new Label();
            cmb_u_2_Channel = new ComboBox_AutoDropDownWidth();
            lbl_u_2 = new Label();
            cmb_i_3_Channel = new ComboBox_AutoDropDownWidth();
            lbl_i_3 = new Label();
            cmb_i_2_Channel = new ComboBox_AutoDropDownWidth();
            lbl_i_2 = new Label();
            cmb_i_1_Channel = new ComboBox_AutoDropDownWidth();
            lbl_i_1 = new Label();
            cmb_u_1_Channel = new ComboBox_AutoDropDownWidth();
            lbl_u_1 = new Label();
            toolTip1 = new ToolTip(components);
            SuspendLayout();

            resources.ApplyResources(cmb_u_3_Channel, "cmb_u_3_Channel");
            cmb_u_3_Channel.Name = "cmb_u_3_Channel";

            resources.ApplyResources(lbl_u_3, "lbl_u_3");
            lbl_u_3.ForeColor = Color.FromArgb(91, 104, 113);
            lbl_u_3.Name = "lbl_u_3";

            resources.ApplyResources(cmb_u_2_Channel, "cmb_u_2_Channel");
            cmb_u_2_Channel.Name = "cmb_u_2_Channel";

            resources.ApplyResources(lbl_u_2, "lbl_u_2");
            lbl_u_2.ForeColor = Color.FromArgb(91, 104, 113);
            lbl_u_2.Name = "lbl_u_2";

            resources.ApplyResources(cmb_i_3_Channel, "cmb_i_3_Channel");
            cmb_i_3_Channel.Name = "cmb_i_3_Channel";

            resources.ApplyResources(lbl_i_3, "lbl_i_3");
            lbl_i_3.ForeColor = Color.FromArgb(91, 104, 113);
            lbl_i_3.Name = "lbl_i_3";

            resources.ApplyResources(cmb_i_2_Channel, "cmb_i_2_Channel");
            cmb_i_2_Channel.Name = "cmb_i_2_Channel";

            resources.ApplyResources(lbl_i_2, "lbl_i_2");
            lbl_i_2.ForeColor = Color.FromArgb(91, 104, 113);
            lbl_i_2.Name = "lbl_i_2";

            resources.ApplyResources(cmb_i_1_Channel, "cmb_i_1_Channel");
            cmb_i_1_Channel.Name = "cmb_i_1_Channel";

            resources.ApplyResources(lbl_i_1, "lbl_i_1");
            lbl_i_1.ForeColor = Color.FromArgb(91, 104, 113);
            lbl_i_1.Name = "lbl_i_1";

            resources.ApplyResources(cmb_u_1_Channel, "cmb_u_1_Channel");
            cmb_u_1_Channel.Name = "cmb_u_1_Channel";

            resources.ApplyResources(lbl_u_1, "lbl_u_1");
            lbl_u_1.ForeColor = Color.FromArgb(91, 104, 113);
            lbl_u_1.Name = "lbl_u_1";

            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(cmb_u_3_Channel);
            Controls.Add(lbl_u_3);
            Controls.Add(cmb_u_2_Channel);
            Controls.Add(lbl_u_2);
            Controls.Add(cmb_i_3_Channel);
            Controls.Add(lbl_i_3);
            Controls.Add(cmb_i_2_Channel);
            Controls.Add(lbl_i_2);
            Controls.Add(cmb_i_1_Channel);
            Controls.Add(lbl_i_1);
            Controls.Add(cmb_u_1_Channel);
            Controls.Add(lbl_u_1);
            Name = "AC3Phase_Phase2GroundMM_UserControl";
            ResumeLayout(false);
        }
    }
}
