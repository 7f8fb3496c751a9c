using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Perception.Controls;
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using Conv = Perception.Core.Conversion.FloatingPoint;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
  /// <summary>
  /// A user control displaying the connection diagram for a 3-phase measurement with 3 current probes and 3 voltage probes,
  /// using an artificial star point.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public partial class AC3Phase_Phase2ArtificialStarMM_UserControl : UserControl
  {
    #region Private fields

    /// <summary>
    /// The measurement method connected to this connection diagram.
    /// </summary>
    private IPWMeasurementMethod _measurementMethod;

    #endregion

    #region Construction

    /// <summary>
    /// Builds an instance of this user control.
    /// </summary>
    /// <param name="measurementMethod">The measurement method to visualize.</param>
    public AC3Phase_Phase2ArtificialStarMM_UserControl(IPWMeasurementMethod measurementMethod)
    {
      InitializeComponent();
      SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
               ControlStyles.OptimizedDoubleBuffer, true);
      // With ResizeRedraw off, a size change does not invalidate the whole surface by itself.
      // OnSizeChanged moves the labels and then invalidates the whole surface.
      SetStyle(ControlStyles.ResizeRedraw, false);
      DiagramHelper.InitLabels(lbl_i_1, cmb_i_1_Channel);
      DiagramHelper.InitLabels(lbl_i_2, cmb_i_2_Channel);
      DiagramHelper.InitLabels(lbl_i_3, cmb_i_3_Channel);
      DiagramHelper.InitLabels(lbl_u_1, cmb_u_1_Channel);
      DiagramHelper.InitLabels(lbl_u_2, cmb_u_2_Channel);
      DiagramHelper.InitLabels(lbl_u_3, cmb_u_3_Channel);
      // The order matters. SetConfigSetup reads _measurementMethod, so the method is stored first.
      // PositionLabels runs after the channel names are filled in, because the label widths are
      // taken from the controls.
      SetMeasurementMethod(measurementMethod);
      SetConfigSetup(_measurementMethod?.ConfigSetup);
      PositionLabels();
      Disposed += OnDisposed;
    }

    /// <summary>
    /// Gets called when the underlying control is disposed.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">ignored.</param>
    private void OnDisposed(object sender, EventArgs e)
    {
      // Passing null unhooks the PropertyChanged handler, so the measurement method no longer
      // calls into a disposed control.
      SetMeasurementMethod(null);
    }

    #endregion

    #region OnPaint

    /// <inheritdoc />
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      PositionLabels();
      Invalidate();
    }

    /// <inheritdoc />
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Drawing reads the label positions, so it relies on PositionLabels having run for the
      // current size.
      DrawMeasurementMethod(e.Graphics);
    }

    /// <summary>
    /// While the user control is resized, this method is called to position all labels accordingly.
    /// </summary>
    private void PositionLabels()
    {
      // The layout touches child controls, so it runs through InvokeOnUI. It is also reached from
      // the PropertyChanged handler.
      this.InvokeOnUI(() =>
      {
        // The height of a phase (or neutral) line, plus the connection lines, should occupy 1/4 of the height of the user control
        int charlieBravo = Height / 4;
        // The vertical center of a phase line (without connection lines)
        int pHeight = charlieBravo / 2;
        // I calculate all the (horizontal) boundary rectangles
        Rectangle rPhase = new Rectangle(0, pHeight - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);
        Rectangle rPhase2 = new Rectangle(0, rPhase.Top + charlieBravo, Width, DiagramHelper.LINE_HEIGHT);
        Rectangle rPhase3 = new Rectangle(0, rPhase2.Top + charlieBravo, Width, DiagramHelper.LINE_HEIGHT);
        // The neutral line is measured from the bottom, not stepped from rPhase3. With Height 402
        // and LINE_HEIGHT 10, charlieBravo is 100 and pHeight is 50. The phase tops are then 45,
        // 145 and 245, and the neutral top is 347, so integer division can make the last gap
        // differ from the phase pitch.
        Rectangle rNeutral = new Rectangle(0, Height - pHeight - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);

        // All voltage labels share one width so they line up. The same is then done for their
        // channel boxes.
        int maxWidth = DiagramHelper.GetMaxWidthFromControls(lbl_u_1.MinimumSize.Width, lbl_u_1, lbl_u_2, lbl_u_3);
        lbl_u_1.Width = maxWidth;
        lbl_u_2.Width = maxWidth;
        lbl_u_3.Width = maxWidth;
        maxWidth = DiagramHelper.GetMaxWidthFromControls(cmb_u_1_Channel.MinimumSize.Width, cmb_u_1_Channel, cmb_u_2_Channel, cmb_u_3_Channel);
        cmb_u_1_Channel.Width = maxWidth;
        cmb_u_2_Channel.Width = maxWidth;
        cmb_u_3_Channel.Width = maxWidth;

        // I position the labels of U1, U2 and U3
        lbl_u_1.Top = rPhase.Bottom + (rPhase2.Top - rPhase.Bottom - lbl_u_1.Height) / 2;
        cmb_u_1_Channel.Top = rPhase.Bottom + (rPhase2.Top - rPhase.Bottom - cmb_u_1_Channel.Height) / 2;
        // This leaves room for the first voltage arrow left of lbl_u_1. The arrow rectangle in
        // DrawMeasurementMethod starts at Left - ARROW_MARGIN - ARROW_WIDTH, which comes back to
        // ARROW_MARGIN.
        lbl_u_1.Left = DiagramHelper.ARROW_MARGIN + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;
        // This depends on the width set above, because Right is Left + Width.
        cmb_u_1_Channel.Left = lbl_u_1.Right;

        lbl_u_2.Top = rPhase2.Bottom + (rPhase3.Top - rPhase2.Bottom - lbl_u_2.Height) / 2;
        cmb_u_2_Channel.Top = rPhase2.Bottom + (rPhase3.Top - rPhase2.Bottom - cmb_u_2_Channel.Height) / 2;
        // Each voltage label moves one arrow slot further right, so that its arrow, drawn just
        // left of it, does not overlap the previous arrow.
        lbl_u_2.Left = lbl_u_1.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;
        cmb_u_2_Channel.Left = lbl_u_2.Right;

        lbl_u_3.Top = rPhase3.Bottom + (rNeutral.Top - rPhase3.Bottom - lbl_u_3.Height) / 2;
        cmb_u_3_Channel.Top = rPhase3.Bottom + (rNeutral.Top - rPhase3.Bottom - cmb_u_3_Channel.Height) / 2;
        lbl_u_3.Left = lbl_u_2.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;
        cmb_u_3_Channel.Left = lbl_u_3.Right;

        // I position the labels of I1, I2 and I3
        maxWidth = DiagramHelper.GetMaxWidthFromControls(lbl_i_1.MinimumSize.Width, lbl_i_1, lbl_i_2, lbl_i_3, cmb_i_1_Channel, cmb_i_2_Channel, cmb_i_3_Channel);
        lbl_i_1.Width = maxWidth;
        lbl_i_2.Width = maxWidth;
        lbl_i_3.Width = maxWidth;
        cmb_i_1_Channel.Width = maxWidth;
        cmb_i_2_Channel.Width = maxWidth;
        cmb_i_3_Channel.Width = maxWidth;

        // The current label sits above its phase line and the channel box below it, each one
        // ARROW_MARGIN away from the line.
        lbl_i_1.Top = rPhase.Top - lbl_i_1.Height - DiagramHelper.ARROW_MARGIN;
        cmb_i_1_Channel.Top = rPhase.Bottom + DiagramHelper.ARROW_MARGIN;
        lbl_i_2.Top = rPhase2.Top - lbl_i_2.Height - DiagramHelper.ARROW_MARGIN;
        cmb_i_2_Channel.Top = rPhase2.Bottom + DiagramHelper.ARROW_MARGIN;
        lbl_i_3.Top = rPhase3.Top - lbl_i_3.Height - DiagramHelper.ARROW_MARGIN;
        cmb_i_3_Channel.Top = rPhase3.Bottom + DiagramHelper.ARROW_MARGIN;
        lbl_i_1.Left = Width - lbl_i_1.Width - DiagramHelper.ARROW_MARGIN;
        cmb_i_1_Channel.Left = Width - cmb_i_1_Channel.Width - DiagramHelper.ARROW_MARGIN;
        lbl_i_2.Left = Width - lbl_i_2.Width - DiagramHelper.ARROW_MARGIN;
        cmb_i_2_Channel.Left = Width - cmb_i_2_Channel.Width - DiagramHelper.ARROW_MARGIN;
        lbl_i_3.Left = Width - lbl_i_3.Width - DiagramHelper.ARROW_MARGIN;
        cmb_i_3_Channel.Left = Width - cmb_i_3_Channel.Width - DiagramHelper.ARROW_MARGIN;

        toolTip1.SetToolTip(cmb_i_1_Channel, Properties.Resources.IDS_NO_CUSTOM_SELECTION);
        toolTip1.SetToolTip(cmb_i_2_Channel, Properties.Resources.IDS_NO_CUSTOM_SELECTION);
        toolTip1.SetToolTip(cmb_i_3_Channel, Properties.Resources.IDS_NO_CUSTOM_SELECTION);
        toolTip1.SetToolTip(cmb_u_1_Channel, Properties.Resources.IDS_NO_CUSTOM_SELECTION);
        toolTip1.SetToolTip(cmb_u_2_Channel, Properties.Resources.IDS_NO_CUSTOM_SELECTION);
        toolTip1.SetToolTip(cmb_u_3_Channel, Properties.Resources.IDS_NO_CUSTOM_SELECTION);
      });
    }

    #endregion

    #region MeasurementMethod

    /// <summary>
    /// Draws the <see cref="IPWMeasurementMethod"/> which is an AC 3 Phase (Star) with 6 probes:
    /// 3 current and 3 voltage.
    /// </summary>
    /// <param name="graphics">The graphics</param>
    private void DrawMeasurementMethod(Graphics graphics)
    {
      #region Drawing the lines

      // The height of a phase (or neutral) line, plus the connection lines, should occupy 1/4 of the height of the user control
      int charlieBravo = Height / 4;
      // The vertical center of a phase line (without connection lines)
      int pHeight = charlieBravo / 2;
      // I calculate all the (horizontal) boundary rectangles
      Rectangle rPhase = new Rectangle(0, pHeight - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);
      // These rectangles must match the ones in PositionLabels. The arrows are drawn against label
      // positions computed there.
      Rectangle rPhase2 = new Rectangle(0, rPhase.Top + charlieBravo, Width, DiagramHelper.LINE_HEIGHT);
      Rectangle rPhase3 = new Rectangle(0, rPhase2.Top + charlieBravo, Width, DiagramHelper.LINE_HEIGHT);
      Rectangle rNeutral = new Rectangle(0, Height - pHeight - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);
      // I draw all the lines at their respective vertical position
      DiagramHelper.DrawHorizontalPhaseLine(graphics, rPhase, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
      DiagramHelper.DrawHorizontalPhaseLine(graphics, rPhase2, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
      DiagramHelper.DrawHorizontalPhaseLine(graphics, rPhase3, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
      DiagramHelper.DrawHorizontalNeutralLine(graphics, rNeutral, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);

      #endregion

      #region Drawing the probe-to-channel connections

      // See? this is where it always gets complicated when there is an arrow involved... I need to draw an arrow between the probe line and the
      // channel, but ALSO a vertical line because the arrow points UP.
      // Therefore, we define a location starting at the LEFT BORDER of the channel - arrow width
      Point vPoint = new Point(cmb_i_1_Channel.Left - DiagramHelper.ARROW_WIDTH, rPhase.Top - 3);
      // ...with a size spanning UP TO THE RIGHT BORDER OF THE CHANNEL, plus some height to reach into the phase lines.
      Size vSize = new Size(cmb_i_1_Channel.Right - vPoint.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
      Rectangle vRectangle = new Rectangle(vPoint, vSize);
      // The rectangle reaches from ARROW_WIDTH left of the channel box to its right edge, so the
      // arrow ends at the box.
      DiagramHelper.DrawProbeConnectionAndArrow(graphics, vRectangle, Color.Red);

      vPoint = new Point(cmb_i_2_Channel.Left - DiagramHelper.ARROW_WIDTH, rPhase2.Top - 3);
      vSize = new Size(cmb_i_2_Channel.Right - vPoint.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
      vRectangle = new Rectangle(vPoint, vSize);
      DiagramHelper.DrawProbeConnectionAndArrow(graphics, vRectangle, Color.Red);

      vPoint = new Point(cmb_i_3_Channel.Left - DiagramHelper.ARROW_WIDTH, rPhase3.Top - 3);
      vSize = new Size(cmb_i_3_Channel.Right - vPoint.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
      vRectangle = new Rectangle(vPoint, vSize);
      DiagramHelper.DrawProbeConnectionAndArrow(graphics, vRectangle, Color.Red);

      #endregion

      #region Drawing the voltage probes to neutral connections

      //Voltage 1
      Rectangle arrowRectangle = new Rectangle(lbl_u_1.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, rPhase.Bottom + DiagramHelper.ARROW_MARGIN,
        DiagramHelper.ARROW_WIDTH, rNeutral.Top - rPhase.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
      DiagramHelper.DrawArrowDown(graphics, arrowRectangle, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);

      //Voltage 2
      arrowRectangle = new Rectangle(lbl_u_2.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, rPhase2.Bottom + DiagramHelper.ARROW_MARGIN,
        DiagramHelper.ARROW_WIDTH, rNeutral.Top - rPhase2.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
      DiagramHelper.DrawArrowDown(graphics, arrowRectangle, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);

      //Voltage 3
      arrowRectangle = new Rectangle(lbl_u_3.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, rPhase3.Bottom + DiagramHelper.ARROW_MARGIN,
        DiagramHelper.ARROW_WIDTH, rNeutral.Top - rPhase3.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
      DiagramHelper.DrawArrowDown(graphics, arrowRectangle, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);

      #endregion
    }

    #endregion

    #region Data Event Handling

    /// <summary>
    /// Sets a new measurement method.
    /// </summary>
    /// <param name="measurementMethod">The measurement method, either new or <c>null</c>.</param>
    private void SetMeasurementMethod(IPWMeasurementMethod measurementMethod)
    {
      // The old method is unhooked before it is replaced, so the handler is never subscribed
      // twice. A null old or new method is skipped by the INotifyPropertyChanged cast.
      UnhookMeasurementMethod(_measurementMethod);
      _measurementMethod = measurementMethod;
      HookMeasurementMethod(_measurementMethod);
    }

    /// <summary>
    /// Sets a new config setup.
    /// </summary>
    /// <param name="configSetup">The new config setup, or <c>null</c>.</param>
    private void SetConfigSetup(IPWConfigSetup configSetup)
    {
      this.InvokeOnUI(() =>
      {
        // Every channel is reset first, so a null setup or a wrong channel count never leaves
        // names from the previous setup on screen.
        cmb_i_1_Channel.Text = Conv.InvalidValue;
        cmb_i_2_Channel.Text = Conv.InvalidValue;
        cmb_i_3_Channel.Text = Conv.InvalidValue;
        cmb_u_1_Channel.Text = Conv.InvalidValue;
        cmb_u_2_Channel.Text = Conv.InvalidValue;
        cmb_u_3_Channel.Text = Conv.InvalidValue;
        if (configSetup == null) return;
        var currentChannels = configSetup.GetChannels(PWChannelType.Current);
        // Names are shown only for exactly three channels. A null list or any other count leaves
        // all three on InvalidValue. Index 0 to 2 maps to probe 1 to 3.
        if (currentChannels is { Count: 3 })
        {
          cmb_i_1_Channel.Text = currentChannels[0].Name;
          cmb_i_2_Channel.Text = currentChannels[1].Name;
          cmb_i_3_Channel.Text = currentChannels[2].Name;
        }

        var voltageChannels = configSetup.GetChannels(PWChannelType.Voltage);
        if (voltageChannels is { Count: 3 })
        {
          cmb_u_1_Channel.Text = voltageChannels[0].Name;
          cmb_u_2_Channel.Text = voltageChannels[1].Name;
          cmb_u_3_Channel.Text = voltageChannels[2].Name;
        }
      });
    }

    /// <summary>
    /// Hooks up the measurement method, if an event is provided.
    /// </summary>
    /// <param name="measurementMethod">The optional measurement method.</param>
    private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
    {
      var notifyPropertyChanged = measurementMethod as INotifyPropertyChanged;
      if (notifyPropertyChanged != null)
      {
        notifyPropertyChanged.PropertyChanged += NotifyMeasurementMethodProperty_PropertyChanged;
      }
    }

    /// <summary>
    /// Unhooks the measurement method, if an event is provided.
    /// </summary>
    /// <param name="measurementMethod">The optional measurement method.</param>
    private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
    {
      var notifyPropertyChanged = measurementMethod as INotifyPropertyChanged;
      if (notifyPropertyChanged != null)
      {
        notifyPropertyChanged.PropertyChanged -= NotifyMeasurementMethodProperty_PropertyChanged;
      }
    }

    /// <summary>
    /// Gets called when any of the <see cref="IPWMeasurementMethod"/> properties changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event arguments.</param>
    private void NotifyMeasurementMethodProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only ConfigSetup changes affect the diagram. All other property names are ignored.
      switch (e.PropertyName)
      {
        case nameof(IPWMeasurementMethod.ConfigSetup):
          // The order matters. New texts change the widths, the layout uses those widths, and
          // Invalidate redraws the arrows at the new positions.
          SetConfigSetup(_measurementMethod?.ConfigSetup);
          PositionLabels();
          Invalidate();
          break;
      }
    }
    #endregion
  }
}
