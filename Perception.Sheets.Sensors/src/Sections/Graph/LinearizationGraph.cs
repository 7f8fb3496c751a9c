using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.MathSupport;
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Properties;
using Perception.Sheets.Sensors.Sections.Linearization;
using Perception.Sheets.Sensors.Sections.Transducersettings;
using Perception.Win32;
using PerceptionCommon;

namespace Perception.Sheets.Sensors.Sections.Graph
{

/// <summary>
/// Draws the current sensor's curve as electrical against technical value, with table or end points
/// as dots, and reports whether the curve is monotonic.
/// </summary>
internal class LinearizationGraph : UserControl
{
  /// <summary>Constant practically added to top of plot area</summary>
  private const int TOPSPACING = 10;
  /// <summary>Constant practically added to right of plot area</summary>
  private const int RIGHTSPACING = 20;
  /// <summary>How wide to make Y unit labels.</summary>
  private const int YANNOUNITWIDTH = 22;
  /// <summary>How tall to make X unit labels.</summary>
  private const int XANNOUNITHEIGHT = 22;
  /// <summary>How many X divisions to have in the graph.</summary>
  private const int XDIVISIONS = 10;
  /// <summary>How many Y divisions to have in the graph.</summary>
  private const int YDIVISIONS = 10;
  private ISensor m_itfSensor;
  /// <summary>Relative, entire range of technical range</summary>
  private double m_dTechnicalRangeMax = double.NaN;
  /// <summary>Relative, entire range of technical range</summary>
  private double m_dTechnicalRangeMin = double.NaN;
  /// <summary>Relative, calculated, entire range of electrical range</summary>
  private double m_dElectricalRangeMax = double.NaN;
  /// <summary>Relative, calculated, entire range of electrical range</summary>
  private double m_dElectricalRangeMin = double.NaN;
  /// <summary>Left axis label</summary>
  private string m_strTechnicalUnits = string.Empty;
  /// <summary>Bottom axis label</summary>
  private string m_strElectricalUnits = string.Empty;
  /// <summary>List of (Electrical,Technical) points to be drawn on the bottom &amp; left axis</summary>
  private List<PointD> m_lstPoints = new List<PointD>();
  /// <summary>List of (Electrical,Technical) points to be drawn on the bottom &amp; left axis</summary>
  private List<PointD> m_lstLinePoints = new List<PointD>();
  /// <summary>
  /// When set, table points are only drawn as dots and the line comes from a fitted polynomial of
  /// m_nPolynomialTabularOrder.
  /// </summary>
  private bool m_bPolynomialTabular;
  private int m_nPolynomialTabularOrder = 1;
  private Excitation_settings m_Excitation_settings;
  private bool m_bSensorLinearizationValid;
  /// <summary>Required designer variable.</summary>
  private IContainer components;
  private PictureBox pictureBox1;
  private PictureBox pictureBox2;
  private PictureBox pbInvalid;
  private Label lblConflict;
  private SensorLinConversionType m_LinConversionType = SensorLinConversionType.slctStandard;

  internal event BoolEventHandler SensorLinearizationValidtyChanged;

  public LinearizationGraph()
  {
    this.InitializeComponent();
    // Layout depends on the control size, so the whole control is repainted on resize; double
    // buffering avoids flicker.
    this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    this.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
    this.ForeColor = ColorHelper.SELDAVIK_LIGHT_BLUE;
    this.lblConflict.ForeColor = ColorHelper.SELDAVIK_LIGHT_BLUE;
  }

  internal void SetCurrentSensor(ISensor itfSensor) => this.m_itfSensor = itfSensor;

  private string getElectricalUnits(bool useExcitation, string strElectricalUnits)
  {
    // With excitation scaling the axis is always labelled mV, whatever unit is passed.
    return useExcitation ? "mV" : strElectricalUnits;
  }

  /// <summary>
  /// Setup datapoints &amp; ranges in graph, milivolt (electrical) and mil/meter (technical) dimensions.
  /// </summary>
  internal void SetLinearizationSettings(
    SensorLinearizationType sensorLinearizationType,
    List<double> lstValues,
    SensorLinConversionType sensorLinConversionType,
    double dTechnicalRangeMin,
    double dTechnicalRangeMax,
    double dElectricalRangeMin,
    double dElectricalRangeMax,
    string strElectricalUnits)
  {
    // Everything is reset first, so an early return leaves NaN ranges and OnPaint draws nothing.
    this.m_lstPoints.Clear();
    this.m_lstLinePoints.Clear();
    this.m_dTechnicalRangeMax = double.NaN;
    this.m_dTechnicalRangeMin = double.NaN;
    this.m_dElectricalRangeMax = double.NaN;
    this.m_dElectricalRangeMin = double.NaN;
    this.m_strElectricalUnits = string.Empty;
    // Stored before the sensor check because OnPaint reads it to decide on deviation mode.
    this.m_LinConversionType = sensorLinConversionType;
    if (this.m_itfSensor == null)
      return;
    this.m_strElectricalUnits = this.getElectricalUnits(this.UseExcitation, strElectricalUnits);
    this.m_dElectricalRangeMin = dElectricalRangeMin;
    this.m_dElectricalRangeMax = dElectricalRangeMax;
    this.m_dTechnicalRangeMax = dTechnicalRangeMax;
    this.m_dTechnicalRangeMin = dTechnicalRangeMin;
    switch (this.m_LinConversionType)
    {
      case SensorLinConversionType.slctMultiLinearSegment:
        this.SetupMultiLinearSegment(lstValues);
        break;
      case SensorLinConversionType.slctPolynomial:
        this.SetupPolynomial(lstValues, false);
        break;
      case SensorLinConversionType.slctStandard:
        this.SetupStandard(lstValues);
        break;
      // Undefined is plotted like a segment table, and a bridge like a standard linear sensor.
      case SensorLinConversionType.slctUndefined:
        this.SetupMultiLinearSegment(lstValues);
        break;
      case SensorLinConversionType.slctBridge:
        this.SetupStandard(lstValues);
        break;
    }
    this.Invalidate();
  }

  /// <summary>
  /// Scales by the excitation value only when its units match the volt unit. Missing, NaN or
  /// non-positive excitation uses a factor of 1. Example: 2 at 5 V gives 10.
  /// </summary>
  private double ReCalculateElectricalValue(double dElectricalValue)
  {
    double num = dElectricalValue;
    if (this.UseExcitation)
    {
      double? nullable = new double?();
      if (this.m_Excitation_settings != null && string.Compare(this.m_Excitation_settings.ExcitationUnits, Resources.EXCITATION_VOLT_UNIT) == 0)
        nullable = new double?(this.m_Excitation_settings.ExcitationValue);
      if (!nullable.HasValue || double.IsNaN(nullable.Value) || nullable.Value <= 0.0)
        nullable = new double?(1.0);
      num *= nullable.Value;
    }
    return num;
  }

  /// <summary>
  /// Samples the polynomial at 100 evenly spaced electrical values (99 steps across the range). The
  /// technical range is replaced by the smallest and largest sampled value.
  /// </summary>
  private void SetupPolynomial(List<double> lstValues, bool bAppendPoints)
  {
    if (lstValues == null || lstValues.Count < 2)
      return;
    int num1 = 100;
    double num2 = (this.m_dElectricalRangeMax - this.m_dElectricalRangeMin) / (double) (num1 - 1);
    this.m_dTechnicalRangeMin = double.MaxValue;
    this.m_dTechnicalRangeMax = double.MinValue;
    for (int index = 0; index < num1; ++index)
    {
      double xVal = this.m_dElectricalRangeMin + (double) index * num2;
      double val = this.CalculatePolynomialYVal(xVal, lstValues);
      if (!double.IsNaN(xVal) && !double.IsNaN(val))
      {
        double num3 = this.ReCalculateElectricalValue(xVal);
        this.m_lstLinePoints.Add(new PointD(num3, val));
      }
      // NaN samples do not move the limits, since comparisons with NaN are false.
      if (val < this.m_dTechnicalRangeMin)
        this.m_dTechnicalRangeMin = val;
      if (val > this.m_dTechnicalRangeMax)
        this.m_dTechnicalRangeMax = val;
    }
    // When appending to a fitted table, the table points are already the markers. Otherwise the
    // curve's two ends become the markers.
    if (this.m_lstLinePoints.Count < 2 || bAppendPoints)
      return;
    this.m_lstPoints.Add(this.m_lstLinePoints[0]);
    this.m_lstPoints.Add(this.m_lstLinePoints[this.m_lstLinePoints.Count - 1]);
  }

  /// <summary>
  /// False without an Owner.
  /// </summary>
  internal bool RelativeDeviation => this.Owner != null && this.Owner.RelativeDeviation;

  internal bool UseExcitation => this.Owner != null && this.Owner.UseExcitation;

  private void SetupStandard(List<double> lstValues)
  {
    this.m_dElectricalRangeMin = double.NaN;
    this.m_dElectricalRangeMax = double.NaN;
    if (lstValues == null || lstValues.Count != 2 || double.IsNaN(this.m_dTechnicalRangeMin) || double.IsNaN(this.m_dTechnicalRangeMax))
      return;
    double num1 = lstValues[0];
    double num2 = lstValues[1];
    if (double.IsNaN(num1) || double.IsNaN(num2))
      return;
    // lstValues is [offset, gain] with technical = offset + gain * electrical, solved here for the
    // electrical ends. Offset 0, gain 2 and technical 0..100 give 0..50. This overwrites the
    // electrical range passed in.
    this.m_dElectricalRangeMin = (this.m_dTechnicalRangeMin - num1) / num2;
    this.m_dElectricalRangeMax = (this.m_dTechnicalRangeMax - num1) / num2;
    this.m_dElectricalRangeMin = this.ReCalculateElectricalValue(this.m_dElectricalRangeMin);
    this.m_dElectricalRangeMax = this.ReCalculateElectricalValue(this.m_dElectricalRangeMax);
    this.m_lstLinePoints.Add(new PointD(this.m_dElectricalRangeMin, this.m_dTechnicalRangeMin));
    this.m_lstLinePoints.Add(new PointD(this.m_dElectricalRangeMax, this.m_dTechnicalRangeMax));
  }

  private void SetupMultiLinearSegment(List<double> lstValues)
  {
    this.m_dElectricalRangeMin = double.NaN;
    this.m_dElectricalRangeMax = double.NaN;
    // At least two pairs and a whole number of pairs are required.
    if (lstValues == null || lstValues.Count < 4 || lstValues.Count % 2 != 0 || double.IsNaN(this.m_dTechnicalRangeMin) || double.IsNaN(this.m_dTechnicalRangeMax))
      return;
    int count = lstValues.Count;
    List<PointD> lstRawPoints = new List<PointD>();
    // lstValues holds interleaved X,Y pairs. The index++ inside the body plus the loop's own step
    // advance by one pair.
    for (int index = 0; index < count; ++index)
    {
      double x = lstValues[index++];
      double y = lstValues[index];
      if (!double.IsNaN(x) && !double.IsNaN(y))
      {
        double x1 = this.ReCalculateElectricalValue(x);
        lstRawPoints.Add(new PointD(x, y));
        this.m_lstPoints.Add(new PointD(x1, y));
        // In tabular mode the table points are only markers, and the line comes from the
        // polynomial fitted below.
        if (!this.m_bPolynomialTabular)
          this.m_lstLinePoints.Add(new PointD(x1, y));
      }
    }
    // The electrical range becomes the widest span of X where the segment line crosses the
    // technical minimum or maximum, taken before the excitation factor below.
    foreach (double num in LinearizationGraph.GetXValuesAtY(lstRawPoints, this.m_dTechnicalRangeMin))
    {
      if (double.IsNaN(this.m_dElectricalRangeMin) || num < this.m_dElectricalRangeMin)
        this.m_dElectricalRangeMin = num;
      if (double.IsNaN(this.m_dElectricalRangeMax) || num > this.m_dElectricalRangeMax)
        this.m_dElectricalRangeMax = num;
    }
    foreach (double num in LinearizationGraph.GetXValuesAtY(lstRawPoints, this.m_dTechnicalRangeMax))
    {
      if (double.IsNaN(this.m_dElectricalRangeMin) || num < this.m_dElectricalRangeMin)
        this.m_dElectricalRangeMin = num;
      if (double.IsNaN(this.m_dElectricalRangeMax) || num > this.m_dElectricalRangeMax)
        this.m_dElectricalRangeMax = num;
    }
    // When no segment crosses either limit, fall back to -10..10 before the excitation factor
    // below.
    if (double.IsNaN(this.m_dElectricalRangeMin) && double.IsNaN(this.m_dElectricalRangeMax))
    {
      this.m_dElectricalRangeMin = -10.0;
      this.m_dElectricalRangeMax = 10.0;
    }
    if (this.m_bPolynomialTabular)
    {
      Cursor current = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      // Blocks the UI thread, with a wait cursor, until the fit on an MTA task has filled the line
      // points.
      TaskExtension.StartInMtaAndWait(Task.Factory, (Action) (() => this.FitCurveOnPointsMTA(lstValues)));
      Cursor.Current = current;
    }
    this.m_dElectricalRangeMin = this.ReCalculateElectricalValue(this.m_dElectricalRangeMin);
    this.m_dElectricalRangeMax = this.ReCalculateElectricalValue(this.m_dElectricalRangeMax);
  }

  /// <summary>
  /// Returns every X where the polyline reaches dYValue. The first segment may be extended to the
  /// left and the last to the right; inner segments only count crossings within their own X span.
  /// Example: (0,0),(1,10),(2,20) at Y 30 gives only 3, from the last segment.
  /// </summary>
  private static List<double> GetXValuesAtY(List<PointD> lstPoints, double dYValue)
  {
    List<double> xvaluesAtY = new List<double>();
    for (int index = 0; index + 1 < lstPoints.Count; ++index)
    {
      double x = LinearizationGraph.GetXValueAtY(lstPoints[index], lstPoints[index + 1], dYValue);
      // A NaN X passes this test, since comparisons with NaN are false, and is dropped below.
      if (index > 0 && x < lstPoints[index].X || index + 2 < lstPoints.Count && x > lstPoints[index + 1].X)
        continue;
      if (!double.IsNaN(x))
        xvaluesAtY.Add(x);
    }
    return xvaluesAtY;
  }

  private static double GetXValueAtY(PointD pt1, PointD pt2, double dYValue)
  {
    if (double.IsNaN(dYValue))
      return double.NaN;
    if (pt2.X - pt1.X == 0.0)
      return pt1.X;
    double num = (pt2.Y - pt1.Y) / (pt2.X - pt1.X);
    // A flat segment never reaches another Y, so it gives NaN and no crossing.
    return double.IsNaN(num) || num == 0.0 ? double.NaN : pt1.X + (dYValue - pt1.Y) / num;
  }

  private static double GetYValueAtX(PointD pt1, PointD pt2, double dXValue)
  {
    if (double.IsNaN(dXValue))
      return double.NaN;
    if (pt2.X - pt1.X == 0.0)
      return double.NaN;
    double num = (pt2.Y - pt1.Y) / (pt2.X - pt1.X);
    return double.IsNaN(num) || num == 0.0 ? double.NaN : num * dXValue + pt1.Y;
  }

  private void FitCurveOnPointsMTA(List<double> lstValues)
  {
    List<double> points = LinearizationBase.FitCurveOnPoints(this.m_nPolynomialTabularOrder, lstValues);
    this.SetupPolynomial(points, true);
  }

  /// <summary>
  /// Coefficients are in ascending powers: [1, 2, 3] at x = 2 gives 1 + 4 + 12 = 17. At least one
  /// coefficient is needed.
  /// </summary>
  private double CalculatePolynomialYVal(double xVal, List<double> lstValues)
  {
    int num1 = lstValues.Count - 1;
    double yVal = lstValues[0];
    for (int index = 1; index <= num1; ++index)
      yVal += lstValues[index] * Math.Pow(xVal, (double) index);
    return yVal;
  }

  protected override void OnPaint(PaintEventArgs e)
  {
    base.OnPaint(e);
    // Nothing is drawn until all four ranges are known.
    if (double.IsNaN(this.m_dTechnicalRangeMin) || double.IsNaN(this.m_dTechnicalRangeMax) || double.IsNaN(this.m_dElectricalRangeMin) || double.IsNaN(this.m_dElectricalRangeMax))
      return;
    SolidBrush solidBrush = new SolidBrush(this.ForeColor);
    Pen pen1 = new Pen(ColorHelper.SELDAVIK_MACHINE_BLUE);
    Pen pen2 = new Pen(this.ForeColor);
    StringFormat format = new StringFormat(StringFormat.GenericTypographic);
    double dElectricalRangeMin = this.m_dElectricalRangeMin;
    double dElectricalRangeMax = this.m_dElectricalRangeMax;
    double num1 = this.m_dTechnicalRangeMin;
    double num2 = this.m_dTechnicalRangeMax;
    double num3 = double.NaN;
    double num4 = double.NaN;
    // Deviation mode subtracts the straight line through the first and last line points (slope
    // num3, intercept num4), so the Y axis shows how far the curve bends. A non-NaN num3 marks
    // this mode for the code below.
    if (this.RelativeDeviation && (this.m_LinConversionType == SensorLinConversionType.slctMultiLinearSegment || this.m_LinConversionType == SensorLinConversionType.slctPolynomial) && this.m_lstLinePoints.Count >= 2)
    {
      num3 = (this.m_lstLinePoints[0].Y - this.m_lstLinePoints[this.m_lstLinePoints.Count - 1].Y) / (this.m_lstLinePoints[0].X - this.m_lstLinePoints[this.m_lstLinePoints.Count - 1].X);
      double num5 = this.m_lstLinePoints[0].X * num3;
      num4 = -(num5 - this.m_lstLinePoints[0].Y);
      num1 = double.MaxValue;
      num2 = double.MinValue;
      foreach (PointD lstLinePoint in this.m_lstLinePoints)
      {
        double num6 = lstLinePoint.Y - lstLinePoint.X * num3 - num4;
        if (num6 < num1)
          num1 = num6;
        if (num6 > num2)
          num2 = num6;
      }
      // A spread under 0.1% of the technical range is treated as a straight line. Collapsing it to
      // zero lets RoundLinearScale build a -5..5 scale instead of magnifying rounding noise.
      if ((num2 - num1) / (this.m_dTechnicalRangeMax - this.m_dTechnicalRangeMin) < 0.001)
        num2 = num1 = 0.0;
      this.RoundLinearScale(ref num1, ref num2, 10);
    }
    int b1 = 0;
    double num7 = (dElectricalRangeMax - dElectricalRangeMin) / 10.0;
    // The tallest X label and widest Y label size the label row and column. These strings must
    // match the ones drawn below.
    for (int index = 0; index <= 10; ++index)
    {
      double num8 = dElectricalRangeMin + (double) index * num7;
      string str = FloatingPoint.ConvertDoubleToStringTrimmed(num8, 4, this.m_strElectricalUnits).Trim();
      int b2 = (int) Math.Ceiling((double) e.Graphics.MeasureString(str, this.Font, this.Width, format).Height);
      if (b2 > b1)
        b1 = b2;
    }
    int b3 = 0;
    double num9 = (num2 - num1) / 10.0;
    for (int index = 0; index <= 10; ++index)
    {
      double num10 = num1 + (double) index * num9;
      string str = FloatingPoint.ConvertDoubleToStringTrimmed(num10, 4, this.m_strTechnicalUnits).Trim();
      int b4 = (int) Math.Ceiling((double) e.Graphics.MeasureString(str, this.Font, this.Width, format).Width);
      if (b4 > b3)
        b3 = b4;
    }
    // Half an X label height separates the label column, the label row and the plot.
    int num11 = b1 / 2;
    // rectangle1 is the Y label column, rectangle2 the X label row and rectangle3 the plot. 22 and
    // 10 leave room for the rotated unit label and the top margin.
    Rectangle rectangle1 = new Rectangle(22, 10, b3, this.Height - num11 - 10 - 22 - b1);
    Rectangle rectangle2 = new Rectangle(rectangle1.Right + num11, rectangle1.Bottom + num11, this.Width - rectangle1.Right - num11 - 20, b1);
    Rectangle rectangle3 = new Rectangle(rectangle2.Left, rectangle1.Top, rectangle2.Width, rectangle1.Height);
    Rectangle rectangle4 = new Rectangle(0, this.pictureBox2.Top, this.pictureBox2.Left - 1, this.pictureBox2.Height);
    Rectangle rectangle5 = new Rectangle(this.pictureBox1.Left, this.pictureBox1.Bottom, this.pictureBox1.Width, this.Height - this.pictureBox1.Bottom);
    format.Alignment = StringAlignment.Far;
    format.LineAlignment = StringAlignment.Center;
    e.Graphics.DrawString(this.m_strElectricalUnits, this.Font, (Brush) solidBrush, (RectangleF) rectangle4, format);
    format.Alignment = StringAlignment.Near;
    format.LineAlignment = StringAlignment.Center;
    string s = this.m_strTechnicalUnits;
    if (!double.IsNaN(num3))
      s = string.Format(Resources.IDS_RELATIVE_DEVIATION, (object) this.m_strTechnicalUnits);
    SizeF sizeF = e.Graphics.MeasureString(s, this.Font, rectangle5.Height, format);
    // The text is rotated to read upward, starting its own length below pictureBox1, so it ends
    // just under the arrow.
    e.Graphics.TranslateTransform((float) (rectangle5.X + rectangle5.Width / 2), (float) this.pictureBox1.Bottom + sizeF.Width);
    e.Graphics.RotateTransform(270f);
    e.Graphics.DrawString(s, this.Font, (Brush) solidBrush, 0.0f, 0.0f, format);
    e.Graphics.ResetTransform();
    e.Graphics.DrawRectangle(pen1, rectangle3);
    int num12 = int.MinValue;
    format.Alignment = StringAlignment.Center;
    format.LineAlignment = StringAlignment.Near;
    double num13 = (double) rectangle2.Width / 10.0;
    double num14 = (dElectricalRangeMax - dElectricalRangeMin) / 10.0;
    for (int index = 0; index <= 10; ++index)
    {
      double num15 = dElectricalRangeMin + (double) index * num14;
      string str = FloatingPoint.ConvertDoubleToStringTrimmed(num15, 4, this.m_strElectricalUnits).Trim();
      int b5 = (int) Math.Ceiling((double) e.Graphics.MeasureString(str, this.Font, this.Width, format).Width);
      int num16 = (int) ((double) rectangle2.Left + (double) index * num13);
      Rectangle rectangle6 = new Rectangle(num16 - b5 / 2, rectangle2.Top, b5, rectangle2.Height);
      // A label that would overlap the previous one is skipped; its grid line is still drawn.
      if (rectangle6.Left > num12)
      {
        e.Graphics.DrawString(str, this.Font, (Brush) solidBrush, (RectangleF) rectangle6, format);
        num12 = rectangle6.Right;
      }
      e.Graphics.DrawLine(pen1, num16, rectangle3.Top, num16, rectangle3.Bottom);
      e.Graphics.DrawLine(pen2, num16, rectangle3.Bottom - 2, num16, rectangle3.Bottom + 2);
    }
    format.Alignment = StringAlignment.Far;
    format.LineAlignment = StringAlignment.Center;
    double num17 = (double) rectangle1.Height / 10.0;
    double num18 = (num2 - num1) / 10.0;
    for (int index = 0; index <= 10; ++index)
    {
      double num19 = num1 + (double) index * num18;
      string str = FloatingPoint.ConvertDoubleToStringTrimmed(num19, 4, this.m_strTechnicalUnits).Trim();
      int b6 = (int) Math.Ceiling((double) e.Graphics.MeasureString(str, this.Font, this.Width, format).Height);
      int num20 = (int) ((double) rectangle1.Bottom - (double) index * num17);
      Rectangle rectangle7 = new Rectangle(rectangle1.Left, num20 - b6 / 2, rectangle1.Width, b6);
      e.Graphics.DrawString(str, this.Font, (Brush) solidBrush, (RectangleF) rectangle7, format);
      e.Graphics.DrawLine(pen1, rectangle3.Left, num20, rectangle3.Right, num20);
      e.Graphics.DrawLine(pen2, rectangle3.Left - 2, num20, rectangle3.Left + 2, num20);
    }
    double num21 = (num2 - num1) / (double) Math.Max(1, rectangle3.Height);
    double num22 = (dElectricalRangeMax - dElectricalRangeMin) / (double) Math.Max(1, rectangle3.Width);
    int num23 = (int) (num1 / num21);
    int num24 = (int) (dElectricalRangeMin / num22);
    bool flag1 = true;
    // Null until the first two points are seen, then true for a rising curve and false for a
    // falling one.
    bool? nullable1 = new bool?();
    List<System.Drawing.Point> pointList1 = new List<System.Drawing.Point>();
    foreach (PointD pointD in this.m_lstLinePoints)
    {
      System.Drawing.Point point = default (System.Drawing.Point);
      // Same mapping for X, pixel column = left + (value - minimum) / units per pixel. Each term
      // is truncated separately.
      point.X = rectangle3.Left - num24 + (int) (pointD.X / num22);
      double num25 = pointD.Y;
      if (!double.IsNaN(num3))
      {
        double num26 = pointD.Y - pointD.X * num3 - num4;
        num25 = num26;
      }
      // Maps a technical value to a pixel row, with the high end at the top. With a range of
      // 0..100 over 200 pixels, one pixel is 0.5, so 50 lands 100 pixels above the bottom. num23
      // shifts by the range minimum: with -50..50 it is -100, so -50 lands on the bottom edge.
      point.Y = rectangle3.Top + num23 + rectangle3.Height - (int) (num25 / num21);
      pointList1.Add(point);
      // This runs before nullable1 is set for the current pair, so the first comparison happens at
      // the third point. The curve stays valid only while every later step keeps the direction of
      // the first step. An equal Y value also breaks it.
      if (flag1 && nullable1.HasValue)
        flag1 = nullable1.Value ? (double) this.m_lstLinePoints[pointList1.Count - 2].Y < (double) this.m_lstLinePoints[pointList1.Count - 1].Y : (double) this.m_lstLinePoints[pointList1.Count - 2].Y > (double) this.m_lstLinePoints[pointList1.Count - 1].Y;
      // The direction of the first step is fixed from the first two points. With exactly two
      // points, only a flat line counts as invalid.
      if (pointList1.Count == 2)
      {
        nullable1 = new bool?((double) this.m_lstLinePoints[0].Y < (double) this.m_lstLinePoints[1].Y);
        if (this.m_lstLinePoints.Count == 2)
          flag1 = (double) this.m_lstLinePoints[pointList1.Count - 2].Y != (double) this.m_lstLinePoints[pointList1.Count - 1].Y;
      }
    }
    if (pointList1.Count >= 2 && this.m_lstLinePoints.Count == pointList1.Count)
    {
      if (!this.m_bPolynomialTabular)
      {
        // Unless the table points are only markers, the first point moves to where the first
        // segment, extended, meets the technical limit. That limit is the minimum if the segment
        // rises and the maximum if it falls, so the line spans the whole technical range. This
        // happens when the point lies outside the plot or strictly inside the technical range.
        if (!rectangle3.Contains(pointList1[0]) || this.m_lstLinePoints[0].Y > this.m_dTechnicalRangeMin && this.m_lstLinePoints[0].Y < this.m_dTechnicalRangeMax)
        {
          PointD pt1 = this.m_lstLinePoints[0];
          PointD pt2 = this.m_lstLinePoints[1];
          double num27 = this.m_dTechnicalRangeMin;
          if (pt2.Y < pt1.Y)
            num27 = this.m_dTechnicalRangeMax;
          double xvalueAtY1 = LinearizationGraph.GetXValueAtY(pt1, pt2, num27);
          if (!double.IsNaN(num3))
          {
            // In deviation mode the new endpoint's Y must be converted like every other point.
            double num28 = num27 - xvalueAtY1 * num3 - num4;
            num27 = num28;
          }
          if (!double.IsNaN(xvalueAtY1))
          {
            System.Drawing.Point point = default (System.Drawing.Point);
            point.X = rectangle3.Left - num24 + (int) (xvalueAtY1 / num22);
            point.Y = rectangle3.Top + num23 + rectangle3.Height - (int) (num27 / num21);
            // Keeps the extended endpoint within the 16-bit range that the marker points below are
            // also limited to.
            point.X = Math.Min(32767, point.X);
            point.X = Math.Max((int) short.MinValue, point.X);
            point.Y = Math.Min(32767, point.Y);
            point.Y = Math.Max((int) short.MinValue, point.Y);
            pointList1[0] = point;
          }
        }
        // Same extension at the last segment, towards the maximum if it rises and the minimum if
        // it falls.
        if (!rectangle3.Contains(pointList1[pointList1.Count - 1]) || this.m_lstLinePoints[this.m_lstLinePoints.Count - 1].Y > this.m_dTechnicalRangeMin && this.m_lstLinePoints[this.m_lstLinePoints.Count - 1].Y < this.m_dTechnicalRangeMax)
        {
          PointD pt1 = this.m_lstLinePoints[this.m_lstLinePoints.Count - 2];
          PointD pt2 = this.m_lstLinePoints[this.m_lstLinePoints.Count - 1];
          double num29 = this.m_dTechnicalRangeMax;
          if (pt2.Y < pt1.Y)
            num29 = this.m_dTechnicalRangeMin;
          double xvalueAtY2 = LinearizationGraph.GetXValueAtY(pt1, pt2, num29);
          if (!double.IsNaN(num3))
          {
            double num30 = num29 - xvalueAtY2 * num3 - num4;
            num29 = num30;
          }
          if (!double.IsNaN(xvalueAtY2))
          {
            System.Drawing.Point point = default (System.Drawing.Point);
            point.X = rectangle3.Left - num24 + (int) (xvalueAtY2 / num22);
            point.Y = rectangle3.Top + num23 + rectangle3.Height - (int) (num29 / num21);
            point.X = Math.Min(32767, point.X);
            point.X = Math.Max((int) short.MinValue, point.X);
            point.Y = Math.Min(32767, point.Y);
            point.Y = Math.Max((int) short.MinValue, point.Y);
            pointList1[pointList1.Count - 1] = point;
          }
        }
      }
      Pen pen3;
      if (flag1)
        pen3 = new Pen(ColorHelper.SELDAVIK_LIGHT_BLUE, 1f);
      else
        pen3 = new Pen(Color.Red, 1f);
      Rectangle rect = rectangle3;
      rect.Inflate(1, 1);
      e.Graphics.SetClip(rect);
      e.Graphics.DrawLines(pen3, pointList1.ToArray());
      e.Graphics.ResetClip();
      pen3.Dispose();
    }
    else
      flag1 = false;
    // Validity is only re-evaluated here, during paint. A paint that returns early above keeps the
    // previous state.
    this.SensorLinearizationValid = flag1;
    List<System.Drawing.Point> pointList2 = new List<System.Drawing.Point>();
    foreach (PointD lstPoint in this.m_lstPoints)
    {
      System.Drawing.Point point = default (System.Drawing.Point);
      point.X = rectangle3.Left - num24 + (int) (lstPoint.X / num22);
      double num31 = lstPoint.Y;
      if (!double.IsNaN(num3))
      {
        double num32 = lstPoint.Y - lstPoint.X * num3 - num4;
        num31 = num32;
      }
      point.Y = rectangle3.Top + num23 + rectangle3.Height - (int) (num31 / num21);
      // Markers outside the 16-bit coordinate range are dropped.
      if (point.X <= (int) short.MaxValue && point.X >= (int) short.MinValue && point.Y <= (int) short.MaxValue && point.Y >= (int) short.MinValue)
        pointList2.Add(point);
    }
    Rectangle rect1 = rectangle3;
    // The clip is 5 pixels wider than the plot, so a dot centered on the edge is not cut off.
    rect1.Inflate(5, 5);
    e.Graphics.SetClip(rect1);
    foreach (System.Drawing.Point ptPoint in pointList2)
      this.DrawPoint(e.Graphics, ptPoint);
    e.Graphics.ResetClip();
  }

  private void DrawPoint(Graphics graphics, System.Drawing.Point ptPoint)
  {
    Image image = (Image) Resources.balletje_9x9;
    // The 4-pixel offset centers a 9-pixel dot on the point.
    Rectangle destRect = new Rectangle(ptPoint.X - 4, ptPoint.Y - 4, image.Width, image.Height);
    graphics.DrawImageUnscaledAndClipped(image, destRect);
  }

  internal void SetUnits(string strTU)
  {
    // Null becomes empty, so drawing and measuring always get a string.
    if (strTU == null)
      strTU = string.Empty;
    this.m_strTechnicalUnits = strTU;
    this.Invalidate();
  }

  /// <summary>Expand a linear scale so that it starts and ends</summary>
  /// <param name="dStart">[in,out] Starting value of scale</param>
  /// <param name="dEnd">[in,out] Ending value of scale</param>
  /// <param name="nDiv">Number of divisions</param>
  public void RoundLinearScale(ref double dStart, ref double dEnd, int nDiv)
  {
    int num1 = 5;
    double num2 = 0.0;
    double num3 = 0.0;
    double num4 = 0.0;
    if (nDiv < 2)
      return;
    double num5 = dEnd - dStart;
    // An empty or reversed range becomes nDiv wide, ending half of nDiv above dEnd: 0..0 with 10
    // divisions gives -5..5.
    if (num5 <= 0.0)
    {
      dEnd += (double) (nDiv / 2);
      dStart = dEnd - (double) nDiv;
      num5 = dEnd - dStart;
    }
    if (double.IsInfinity(num5))
    {
      dStart = 0.0;
      dEnd = (double) nDiv;
      num5 = dEnd - dStart;
    }
    // The step is a whole number times a power of ten, tried up to 5 times. The whole number grows
    // by 1 (by 10 above 9.5) until nDiv steps from the rounded start reach dEnd. Example: 0.3..9.2
    // over 10 divisions tries 0.9 (reaching only 9.0), then 1.0, giving 0..10.
    double num7 = num5 / (double) nDiv;
    if (num7 <= 0.0)
      return;
    double a = Math.Floor(Math.Log10(num7));
    double num8 = Math.Pow(10.0, a);
    double num9 = Math.Ceiling(num7 / num8);
    double num10 = 0.0;
    double num11 = 1.0 * (double) nDiv;
    int index;
    for (index = 0; index < num1; ++index)
    {
      num2 = num8 * num9;
      long num12 = (long) Math.Floor((dStart - num2 * num10) / num2);
      num3 = (double) num12 * num2 + num10 * num2;
      num4 = num3 + (num11 - num10) * num2;
      a = num4 - dEnd;
      if (a >= 0.0)
        break;
      num9 += num9 > 9.5 ? 10.0 : 1.0;
    }
    if (index < num1)
    {
      // Shifts down by whole steps to roughly center the spare room.
      double num13 = num2 * Math.Floor(a / (2.0 * num2));
      dStart = num3 - num13;
      dEnd = num4 - num13;
    }
    else
    {
      // No try reached dEnd, so both ends are padded evenly to nDiv of the first step.
      num9 = Math.Ceiling(num7 / num8);
      num2 = num8 * num9;
      a = (num11 - num10) * num2 - (dEnd - dStart);
      dStart -= a / 2.0;
      dEnd += a / 2.0;
    }
  }

  /// <summary>
  /// Takes effect at the next SetLinearizationSettings; nothing is redrawn here.
  /// </summary>
  internal void UsePolynomialTabular(bool UsePolynomial, int Order)
  {
    this.m_bPolynomialTabular = UsePolynomial;
    this.m_nPolynomialTabularOrder = Order;
  }

  internal bool SensorLinearizationValid
  {
    get => this.m_bSensorLinearizationValid;
    set
    {
      // The icon and label are updated on every set, even when the value is unchanged, so they
      // match the default false on the first paint. The event fires only on a change.
      this.pbInvalid.Visible = !value;
      this.lblConflict.Visible = !value;
      if (this.m_bSensorLinearizationValid == value)
        return;
      this.m_bSensorLinearizationValid = value;
      if (this.SensorLinearizationValidtyChanged == null)
        return;
      this.SensorLinearizationValidtyChanged(this.m_bSensorLinearizationValid);
    }
  }

  internal LinearizationBase Owner { get; set; }

  internal Excitation_settings ExcitationSetting
  {
    set
    {
      // The handler is removed from the old settings first, so they stop reaching this graph.
      if (this.m_Excitation_settings != null)
        this.m_Excitation_settings.ExcititationVoltageChanged -= new EventHandler(this.m_Excitation_settings_ExcititationVoltageChanged);
      this.m_Excitation_settings = value;
      if (this.m_Excitation_settings == null)
        return;
      this.m_Excitation_settings.ExcititationVoltageChanged += new EventHandler(this.m_Excitation_settings_ExcititationVoltageChanged);
    }
  }

  /// <summary>
  /// The excitation factor is baked into the stored points at setup, not applied in OnPaint, so a
  /// repaint alone would not show a voltage change.
  /// </summary>
  private void m_Excitation_settings_ExcititationVoltageChanged(object sender, EventArgs e)
  {
    if (this.Owner == null)
      return;
    this.Owner.UpdateGraph();
  }

  /// <summary> 
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  /// <summary> 
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (LinearizationGraph));
    this.pictureBox1 = new PictureBox();
    this.pictureBox2 = new PictureBox();
    this.pbInvalid = new PictureBox();
    this.lblConflict = new Label();
    ((ISupportInitialize) this.pictureBox1).BeginInit();
    ((ISupportInitialize) this.pictureBox2).BeginInit();
    ((ISupportInitialize) this.pbInvalid).BeginInit();
    this.SuspendLayout();
    this.pictureBox1.Image = (Image) Resources.arrow_small_up_16x32;
    componentResourceManager.ApplyResources((object) this.pictureBox1, "pictureBox1");
    this.pictureBox1.Name = "pictureBox1";
    this.pictureBox1.TabStop = false;
    componentResourceManager.ApplyResources((object) this.pictureBox2, "pictureBox2");
    this.pictureBox2.Image = (Image) Resources.arrow_small_right_32x16;
    this.pictureBox2.Name = "pictureBox2";
    this.pictureBox2.TabStop = false;
    componentResourceManager.ApplyResources((object) this.pbInvalid, "pbInvalid");
    this.pbInvalid.Image = (Image) Resources.InvalidWarning_icon_16x16;
    this.pbInvalid.Name = "pbInvalid";
    this.pbInvalid.TabStop = false;
    componentResourceManager.ApplyResources((object) this.lblConflict, "lblConflict");
    this.lblConflict.Name = "lblConflict";
    this.AutoScaleMode = AutoScaleMode.None;
    this.Controls.Add((Control) this.lblConflict);
    this.Controls.Add((Control) this.pbInvalid);
    this.Controls.Add((Control) this.pictureBox2);
    this.Controls.Add((Control) this.pictureBox1);
    componentResourceManager.ApplyResources((object) this, "$this");
    this.Name = nameof (LinearizationGraph);
    ((ISupportInitialize) this.pictureBox1).EndInit();
    ((ISupportInitialize) this.pictureBox2).EndInit();
    ((ISupportInitialize) this.pbInvalid).EndInit();
    this.ResumeLayout(false);
    this.PerformLayout();
  }
}
}
