/*
 * Draws a three-phase-plus-neutral connection diagram and hosts six channel combo boxes on it:
 * three current combos right-aligned on the phase lines and three voltage combos set in a
 * staircase between the phase lines, each with a downward arrow to neutral. The constructor builds
 * the designer controls, binds the measurement method, fills the combos from its config setup,
 * lays them out, then hooks their events; the Disposed handler unhooks them. PositionLabels and
 * DrawMeasurementMethod each compute the same four line rectangles, and painting reads the combo
 * positions that layout set, so the two must change together. GetPhaseFromControl and
 * GetTypeFromControl let the base class turn a combo into a phase number and a channel type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.Properties;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	internal partial class AC3Phase_Phase2NeutralMM_UserControl : CustomChannelSelection<ConfigSetups.ElectricalConfigurationSetupRequirements>
	{
		public AC3Phase_Phase2NeutralMM_UserControl(IPWMeasurementMethod measurementMethod)
		{
			InitializeComponent();

			// for better graphics
			this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			// Automatic redraw on resize is turned off; OnSizeChanged does the relayout and
			// Invalidate itself.
			this.SetStyle(ControlStyles.ResizeRedraw, false);

			DiagramHelper.InitControls(lbl_i_1, cmb_i_1_Channel);
			DiagramHelper.InitControls(lbl_i_2, cmb_i_2_Channel);
			DiagramHelper.InitControls(lbl_i_3, cmb_i_3_Channel);

			DiagramHelper.InitControls(lbl_u_1, cmb_u_1_Channel);
			DiagramHelper.InitControls(lbl_u_2, cmb_u_2_Channel);
			DiagramHelper.InitControls(lbl_u_3, cmb_u_3_Channel);

			// Must run before the next line, which reads _measurementMethod; a null method or
			// setup passes null on to SetConfigSetup.
			SetMeasurementMethod(measurementMethod);

			SetConfigSetup(_measurementMethod?.ConfigSetup);

			// Layout runs after the combos are filled, so the width calculations work from the
			// controls in their filled state.
			PositionLabels();

			HookUI();

			// Pairs with HookUI so the six combo subscriptions are released when the control is
			// disposed.
			this.Disposed += OnDisposed;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Layout comes before Invalidate so the repaint draws arrows and probe connections at
			// the new combo positions.
			PositionLabels();
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Drawn after the base paint so the diagram lies on top of the background.
			DrawMeasurementMethod(e.Graphics);
		}

		protected override void PositionLabels()
		{
			this.InvokeOnUI(() =>
			{
				// divide the back area in 4 bands, every band will hold a connection graphic
				// PHI1  = height/8
				// PHI2  = (height*3)/8 
				// PHI3  = (height*5)/8
				// NEUTRAL = (height*7)/8

				int bandWidth = this.Height / 4;
				// Lines sit at the centre of each quarter band; for Height 200, bandWidth is 50
				// and the centres are 25, 75, 125 and 175. Integer division can leave a spare
				// pixel: for Height 202 the neutral centre moves to 177 while the phase centres
				// stay the same.
				int phiOffset = bandWidth / 2;
				Rectangle phi1Rect = new Rectangle(0, phiOffset - (DiagramHelper.LINE_HEIGHT / 2), this.Width, DiagramHelper.LINE_HEIGHT);
				Rectangle phi2Rect = new Rectangle(0, phi1Rect.Top + bandWidth, this.Width, DiagramHelper.LINE_HEIGHT);
				Rectangle phi3Rect = new Rectangle(0, phi2Rect.Top + bandWidth, this.Width, DiagramHelper.LINE_HEIGHT);
				Rectangle neutralRect = new Rectangle(0, this.Height - phiOffset - (DiagramHelper.LINE_HEIGHT / 2), this.Width, DiagramHelper.LINE_HEIGHT);

				// voltage labels
				lbl_u_1.Width = lbl_u_2.Width = lbl_u_3.Width = DiagramHelper.GetMaxWidthFromControls(lbl_u_1.MinimumSize.Width, lbl_u_1, lbl_u_2, lbl_u_3);
				// All three voltage combos get one shared width: the widest of them, and at least
				// the first combo's MinimumSize width. The labels above get the same treatment.
				cmb_u_1_Channel.Width = cmb_u_2_Channel.Width = cmb_u_3_Channel.Width = DiagramHelper.GetMaxWidthFromControls(cmb_u_1_Channel.MinimumSize.Width, cmb_u_1_Channel, cmb_u_2_Channel, cmb_u_3_Channel);

				// voltage labels + combo box
				lbl_u_1.Top = phi1Rect.Bottom + (phi2Rect.Top - phi1Rect.Bottom - lbl_u_1.Height - cmb_u_1_Channel.Height) / 2;
				cmb_u_1_Channel.Top = lbl_u_1.Top + lbl_u_1.Height;
				// Leaves room on the left for a margin, an arrow and a second margin.
				// DrawMeasurementMethod draws the first arrow in that space.
				lbl_u_1.Left = cmb_u_1_Channel.Left = DiagramHelper.ARROW_MARGIN + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;

				lbl_u_2.Top = phi2Rect.Bottom + (phi3Rect.Top - phi2Rect.Bottom - lbl_u_2.Height - cmb_u_2_Channel.Height) / 2;
				cmb_u_2_Channel.Top = lbl_u_2.Top + lbl_u_2.Height;
				// Each voltage column steps right by one arrow width plus one margin. The next
				// arrow therefore starts at the previous label's left edge.
				lbl_u_2.Left = cmb_u_2_Channel.Left = lbl_u_1.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;

				lbl_u_3.Top = phi3Rect.Bottom + (neutralRect.Top - phi3Rect.Bottom - lbl_u_3.Height - cmb_u_3_Channel.Height) / 2;
				cmb_u_3_Channel.Top = lbl_u_3.Top + lbl_u_3.Height;
				lbl_u_3.Left = cmb_u_3_Channel.Left = lbl_u_2.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;
							   
				// Assure that the probe configuration controls are right aligned
				lbl_i_1.Width = lbl_i_2.Width = lbl_i_3.Width = cmb_i_1_Channel.Width = cmb_i_2_Channel.Width = cmb_i_3_Channel.Width = DiagramHelper.GetMaxWidthFromControls(lbl_i_1.MinimumSize.Width, lbl_i_1, lbl_i_2, lbl_i_3, cmb_i_1_Channel, cmb_i_2_Channel, cmb_i_3_Channel);

				// Each current label sits just above its phase line and its combo just below, with
				// ARROW_MARGIN between each and the line.
				lbl_i_1.Top = phi1Rect.Top - lbl_i_1.Height - DiagramHelper.ARROW_MARGIN;
				cmb_i_1_Channel.Top = phi1Rect.Bottom + DiagramHelper.ARROW_MARGIN;

				lbl_i_2.Top = phi2Rect.Top - lbl_i_2.Height - DiagramHelper.ARROW_MARGIN;
				cmb_i_2_Channel.Top = phi2Rect.Bottom + DiagramHelper.ARROW_MARGIN;

				lbl_i_3.Top = phi3Rect.Top - lbl_i_3.Height - DiagramHelper.ARROW_MARGIN;
				cmb_i_3_Channel.Top = phi3Rect.Bottom + DiagramHelper.ARROW_MARGIN;

				lbl_i_1.Left = this.Width - lbl_i_1.Width - DiagramHelper.ARROW_MARGIN;
				cmb_i_1_Channel.Left = this.Width - cmb_i_1_Channel.Width - DiagramHelper.ARROW_MARGIN;

				lbl_i_2.Left = this.Width - lbl_i_2.Width - DiagramHelper.ARROW_MARGIN;
				cmb_i_2_Channel.Left = this.Width - cmb_i_2_Channel.Width - DiagramHelper.ARROW_MARGIN;

				lbl_i_3.Left = this.Width - lbl_i_3.Width - DiagramHelper.ARROW_MARGIN;
				cmb_i_3_Channel.Left = this.Width - cmb_i_3_Channel.Width - DiagramHelper.ARROW_MARGIN;

				// Tooltips are set again on every layout pass, including each resize.
				toolTip1.SetToolTip(cmb_i_1_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
				toolTip1.SetToolTip(cmb_i_2_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
				toolTip1.SetToolTip(cmb_i_3_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
				toolTip1.SetToolTip(cmb_u_1_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
				toolTip1.SetToolTip(cmb_u_2_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
				toolTip1.SetToolTip(cmb_u_3_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
			});
		}

		protected override void SetConfigSetup(IPWConfigSetup configSetup)
		{
			this.InvokeOnUI(() =>
			{
				// The index picks the phase slot, 0 to 2, and the type picks current or voltage,
				// so each phase has one combo of each kind.
				FillChannelCombo(configSetup, cmb_i_1_Channel, 0, PWChannelType.Current);
				FillChannelCombo(configSetup, cmb_i_2_Channel, 1, PWChannelType.Current);
				FillChannelCombo(configSetup, cmb_i_3_Channel, 2, PWChannelType.Current);

				FillChannelCombo(configSetup, cmb_u_1_Channel, 0, PWChannelType.Voltage);
				FillChannelCombo(configSetup, cmb_u_2_Channel, 1, PWChannelType.Voltage);
				FillChannelCombo(configSetup, cmb_u_3_Channel, 2, PWChannelType.Voltage);
			});
		}

		protected override int GetPhaseFromControl(object callingControl)
		{
			if (callingControl == cmb_i_1_Channel || callingControl == cmb_u_1_Channel)
			{
				return 1;
			}
			if (callingControl == cmb_i_2_Channel || callingControl == cmb_u_2_Channel)
			{
				return 2;
			}
			// Any control other than the phase 1 and phase 2 combos counts as phase 3, including a
			// control from outside this diagram.
			return 3;

		}

		protected override PWChannelType GetTypeFromControl(object control)
		{
			if (control == cmb_i_1_Channel || control == cmb_i_2_Channel || control == cmb_i_3_Channel)
			{
				return PWChannelType.Current;
			}
			// Anything that isn't a current combo is treated as a voltage channel.
			return PWChannelType.Voltage;
		}

		private void DrawMeasurementMethod(Graphics graphics)
		{
			// divide the back area in 4 bands, every band will hold a connection graphic

			// PHI1  = height/8
			// PHI2  = (height*3)/8 
			// PHI3  = (height*5)/8
			// NEUTRAL = (height*7)/8

			int bandWidth = this.Height / 4;
			int phiOffset  = bandWidth / 2;
			Rectangle phi1Rect = new Rectangle(0, phiOffset - (DiagramHelper.LINE_HEIGHT / 2), this.Width, DiagramHelper.LINE_HEIGHT);
			Rectangle phi2Rect = new Rectangle(0, phi1Rect.Top + bandWidth, this.Width, DiagramHelper.LINE_HEIGHT);
			Rectangle phi3Rect = new Rectangle(0, phi2Rect.Top + bandWidth, this.Width, DiagramHelper.LINE_HEIGHT);
			// Must match the rectangles in PositionLabels, or the lines will drift away from the
			// combos placed beside them.
			Rectangle neutralRect = new Rectangle(0, this.Height - phiOffset - (DiagramHelper.LINE_HEIGHT / 2), this.Width, DiagramHelper.LINE_HEIGHT);


			DiagramHelper.DrawHorizontalPhaseLine(graphics, phi1Rect, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
			DiagramHelper.DrawHorizontalPhaseLine(graphics, phi2Rect, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
			DiagramHelper.DrawHorizontalPhaseLine(graphics, phi3Rect, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
			DiagramHelper.DrawHorizontalNeutralLine(graphics, neutralRect, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);


			// The probe graphic starts one arrow width left of the current combo and runs to the
			// combo's right edge. It is raised 3 pixels above the phase line's top, so it depends
			// on positions set by PositionLabels.
			Point p1 = new Point(cmb_i_1_Channel.Left - DiagramHelper.ARROW_WIDTH, phi1Rect.Top + (-3));
			Size z1 = new Size(cmb_i_1_Channel.Right - p1.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
			Rectangle r1 = new Rectangle(p1, z1);
			DiagramHelper.DrawProbeConnectionAndArrow(graphics, r1, Color.Red);

			Point p2 = new Point(cmb_i_2_Channel.Left - DiagramHelper.ARROW_WIDTH, phi2Rect.Top + (-3));
			Size z2 = new Size(cmb_i_2_Channel.Right - p2.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
			Rectangle r2 = new Rectangle(p2, z2);
			DiagramHelper.DrawProbeConnectionAndArrow(graphics, r2, Color.Red);

			Point p3 = new Point(cmb_i_3_Channel.Left - DiagramHelper.ARROW_WIDTH, phi3Rect.Top + (-3));
			Size z3 = new Size(cmb_i_3_Channel.Right - p3.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
			Rectangle r3 = new Rectangle(p3, z3);
			DiagramHelper.DrawProbeConnectionAndArrow(graphics, r3, Color.Red);

			// draw connecting arrows
			Rectangle arrowRect = new Rectangle(lbl_u_1.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, phi1Rect.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH, neutralRect.Top - phi1Rect.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
			DiagramHelper.DrawArrowDown(graphics, arrowRect, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);

			arrowRect = new Rectangle(lbl_u_2.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, phi2Rect.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH, neutralRect.Top - phi2Rect.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
			DiagramHelper.DrawArrowDown(graphics, arrowRect, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);

			arrowRect = new Rectangle(lbl_u_3.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, phi3Rect.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH, neutralRect.Top - phi3Rect.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
			DiagramHelper.DrawArrowDown(graphics, arrowRect, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);
		}

		private void HookUI()
		{
			// The combo list here must match UnhookUI, or a subscription may stay in place after
			// disposal.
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

		private void OnChannelSelection(object sender, EventArgs e)
		{
			// Passes the sender through unchanged, so the base handler gets the actual combo the
			// event came from.
			ChannelSelectionHandler(sender, e);
		}

		private void OnDisposed(object sender, System.EventArgs e)
		{
			UnhookUI();
		}

	}
}
